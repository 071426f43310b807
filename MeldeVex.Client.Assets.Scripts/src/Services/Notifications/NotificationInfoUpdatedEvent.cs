/*
 * Domain event with no data; its constructor does nothing.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Notifications
{
    public class NotificationInfoUpdatedEvent : IDomainEvent
    {
        public NotificationInfoUpdatedEvent()
        {
        }
    }
}
