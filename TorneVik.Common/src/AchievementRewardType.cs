/*
 * Protobuf enum of reward kinds with no zero member, so a default value of 0 names neither.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum AchievementRewardType
    {
        [ProtoEnum]
        Star = 1,

        [ProtoEnum]
        Commodity = 2,
    }
}
