/*
 * Domain event carrying one achievement, serialized by protobuf-net as field 1.
 */
using ProtoBuf;
using TorneVik.Common;

namespace TorneVik.Dice.Common
{
    [ProtoContract]
    [ServerEventData]
    public class AchievementReadyEvent : IDomainEvent
    {
        [ProtoMember(1)]
        public AchievementDto Achievement { get; set; }
    }
}
