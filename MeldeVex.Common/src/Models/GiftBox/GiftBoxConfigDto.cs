/*
 * Describes one gift box setup: its commodity key, a minimum and maximum collectible quantity, a
 * streak level, a loot category referenced by name string, and a free-form metadata string.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.GiftBox
{
    [ProtoContract]
    public class GiftBoxConfigDto
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
        
        [ProtoMember(2)]
        public int MinCollectibleQuantity { get; set; }

        [ProtoMember(3)]
        public int MaxCollectibleQuantity { get; set; }

        [ProtoMember(4)]
        public int StreakLevel { get; set; }
        
        [ProtoMember(5)]
        public string LootCategoryName { get; set; }

        [ProtoMember(6)]
        public string Metadata { get; set; }
    }
}
