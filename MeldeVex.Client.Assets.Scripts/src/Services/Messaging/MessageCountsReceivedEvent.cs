/*
 * Domain event that carries a dictionary of integer keys to integer counts. The reference is
 * stored as passed and is readable but not settable from outside.
 */
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Messaging
{
    public class MessageCountsReceivedEvent : IDomainEvent
    {
        public MessageCountsReceivedEvent(Dictionary<int, int> messageCounts)
        {
            MessageCounts = messageCounts;
        }

        public Dictionary<int, int> MessageCounts { get; private set; }
    }
}
