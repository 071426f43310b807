/*
 * Protobuf enum choosing Increment or Set, with Increment as the zero default.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum AchievementIncrementMode
    {
        [ProtoEnum]
        Increment = 0,
        [ProtoEnum]
        Set = 1
    }
}
