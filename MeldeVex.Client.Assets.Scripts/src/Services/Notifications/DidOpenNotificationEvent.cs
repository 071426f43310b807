/*
 * Domain event carrying the opened WheelNotification, set once in the constructor.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Notifications
{
    public class DidOpenNotificationEvent : IDomainEvent
    {
        public WheelNotification Notification { get; private set; }

        public DidOpenNotificationEvent(WheelNotification notification)
        {
            Notification = notification;
        }
    }
}
