using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// The user's holdings by commodity key, kept in the disk cache.
    /// </summary>
    [ProtoContract]
    public class Inventory
    {
        [ProtoMember(1)]
        public Dictionary<string, InventoryItem> Items { get; set; } = new Dictionary<string, InventoryItem>();

        public Inventory()
        {
        }

        /// <summary>
        /// From the inventory lines of an adjust reply.
        /// </summary>
        public Inventory(IList<InventoryInfo> items)
        {
            foreach (var item in items)
            {
                Items[item.CommodityKey] = new InventoryItem { CommodityKey = item.CommodityKey, Quantity = item.Quantity };
            }
        }

        /// <summary>
        /// From the owned items of an inventory reply.
        /// </summary>
        public Inventory(InventoryResponse response)
        {
            foreach (var item in response.OwnedItems)
            {
                Items[item.Key] = new InventoryItem { CommodityKey = item.Key, Quantity = item.Value.Count };
            }
        }

        /// <summary>
        /// The held item itself (changes to it change this inventory), or null.
        /// </summary>
        public InventoryItem Get(string commodityKey)
        {
            InventoryItem item;
            return Items.TryGetValue(commodityKey, out item) ? item : null;
        }

        public Dictionary<string, InventoryItem> ToDictionary()
        {
            return new Dictionary<string, InventoryItem>(Items);
        }
    }

    [ProtoContract]
    public class InventoryItem
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Quantity { get; set; }
    }
}
