/*
 * Protobuf reward line: commodity key, quantity and category keys, buildable from any
 * ICommodityCredit.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class SitAndGoReward
    {
        /// <summary>
        /// Parameterless constructor for deserialization and object initializers.
        /// </summary>
        public SitAndGoReward(){ }

        /// <summary>
        /// Copies the prize's CategoryKey into both CategoryKey and CommodityCategoryKey, so the
        /// two match for rewards built this way.
        /// </summary>
        public SitAndGoReward(ICommodityCredit prize)
        {
            CommodityKey          = prize.CommodityKey;
            CategoryKey           = prize.CategoryKey;
            CommodityCategoryKey  = prize.CategoryKey;
            Quantity              = prize.Quantity;
        }

        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Quantity { get; set; }

        [ProtoMember(3)]
        public string CategoryKey { get; set; }

        [ProtoMember(4)]
        public string CommodityCategoryKey { get; set; }
    }
}
