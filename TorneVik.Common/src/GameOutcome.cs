/*
 * Protobuf enum of game results numbered 1 to 8 with no zero member, so a default value is 0, not
 * Unknown at 7; EnumPassthru keeps unmatched numbers.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract(EnumPassthru=true)]
    public enum GameOutcome
    {
        [ProtoEnum]
        Won = 1,
        [ProtoEnum]
        Lost = 2,
        [ProtoEnum]
        Tied = 3,
        [ProtoEnum]
        Resigned = 4,
        [ProtoEnum]
        OpponentResigned = 5,
        [ProtoEnum]
        Rejected = 6,
        [ProtoEnum]
        Unknown = 7,
        [ProtoEnum]
        Expired = 8,
    }
}
