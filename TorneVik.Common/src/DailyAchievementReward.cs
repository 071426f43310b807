/*
 * Single commodity key and quantity pair; unlike AchievementReward, Quantity here is not nullable
 * and defaults to 0.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class DailyAchievementReward
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Quantity { get; set; }
    }
}
