/*
 * Domain event, marked ServerEventData, that records a progress change as the old and new integer
 * values.
 */
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    [ServerEventData]
    public class RecurringChallengeProgressEvent : IDomainEvent
    {
        [ProtoMember(1)]
        public int OldProgress { get; set; }
        
        [ProtoMember(2)]
        public int NewProgress { get; set; }
    }
}
