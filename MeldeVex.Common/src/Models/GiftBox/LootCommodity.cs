/*
 * Describes one loot table entry: id, owning category by name, commodity key, multiplier, minimum
 * and maximum drop, and a weight scale.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.GiftBox
{
    [ProtoContract]
    public class LootCommodity
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        /// <summary>
        /// The category is repeated as a string, so an entry still names its category when read
        /// apart from a LootCategory.
        /// </summary>
        [ProtoMember(2)]
        public string LootCategoryName { get; set; }

        [ProtoMember(3)]
        public string CommodityKey { get; set; }

        [ProtoMember(4)]
        public int Multiplier { get; set; }

        [ProtoMember(5)]
        public int MaximumDrop { get; set; }

        [ProtoMember(6)]
        public int MinimumDrop { get; set; }

        [ProtoMember(7)]
        public int WeightScale { get; set; }
    }
}
