/*
 * Protobuf enum of achievement kinds numbered 1 to 4; EnumPassthru lets protobuf-net pass through
 * numbers that match no member.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract(EnumPassthru = true)]
    public enum AchievementType
    {
        [ProtoEnum]
        Goal = 1,

        [ProtoEnum]
        MetaAchievement = 2,

        [ProtoEnum]
        CymetecAchievement = 3,

        [ProtoEnum]
        Level = 4
    }
}
