/*
 * Domain event carrying a received WheelNotification, set once in the constructor and read-only
 * from outside.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Notifications
{
    public class DidReceiveNotificationEvent : IDomainEvent
    {
        public WheelNotification Notification { get; private set; }

        public DidReceiveNotificationEvent(WheelNotification notification)
        {
            Notification = notification;
        }
    }
}
