/*
 * Groups loot commodities under a name, with RollCount carried as a plain integer beside the list.
 */
using System.Collections.Generic;
using ProtoBuf;
namespace MeldeVex.Common.Models.GiftBox
{
    [ProtoContract]
    public class LootCategory
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public int RollCount { get; set; }

        [ProtoMember(3)]
        public List<LootCommodity> LootCommodities { get; set; }
    }
}
