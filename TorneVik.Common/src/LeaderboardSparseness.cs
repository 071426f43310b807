/*
 * Protobuf enum with explicit values 0 to 4; None is zero and Default is 1, so an unset field
 * reads as None, not Default.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public enum LeaderboardSparseness
    {
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        Default = 1, // Standard top rank and bottom rank
        [ProtoEnum]
        Top = 2,
        [ProtoEnum]
        Bottom = 3,
        [ProtoEnum]
        TopBottom = 4,
    }
}
