/*
 * Protobuf enum choosing fixed or percentage ranking; Fixed is the zero default.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum LeaderboardRankMethod
    {
        [ProtoEnum]
        Fixed,
        [ProtoEnum]
        Percentage
    }
}
