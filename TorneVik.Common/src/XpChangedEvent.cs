/*
 * Domain event carrying the current XP value as a 64-bit number.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ServerEventData]
    public class XpChangedEvent : IDomainEvent
    {
        [ProtoMember(1)]
        public long CurrentXP { get; set; }
    }
}
