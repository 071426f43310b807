/*
 * Numbers achievement scopes from 1 to 4 for protobuf, passing through any unlisted number
 * unchanged.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract(EnumPassthru = true)]
    public enum AchievementScope
    {
        [ProtoEnum]
        Default = 1,

        [ProtoEnum]
        Daily = 2,

        [ProtoEnum]
        Seasonal = 3,

        [ProtoEnum]
        MISSION = 4,
    }
}
