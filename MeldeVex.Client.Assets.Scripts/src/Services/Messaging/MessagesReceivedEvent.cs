/*
 * Domain event that carries the integer user id it was built with, exposed as a read-only
 * property.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Messaging
{
    public class MessagesReceivedEvent : IDomainEvent
    {
        public MessagesReceivedEvent(int userId)
        {
            UserId = userId;
        }

        public int UserId { get; private set; }
    }
}
