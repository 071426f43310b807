/*
 * Domain event that carries the integer user id it was constructed with, readable but not settable
 * from outside.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Messaging
{
    public class MarkMessagesAsReadEvent : IDomainEvent
    {
        public MarkMessagesAsReadEvent(int userId)
        {
            UserId = userId;
        }

        public int UserId { get; private set; }
    }
}
