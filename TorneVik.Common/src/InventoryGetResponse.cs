/*
 * Answers inventory queries over Items by testing each entry's commodity fields and quantity with
 * a predicate. The id, enum and key lookups all build a predicate and pass it to one of the two
 * predicate overloads.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class InventoryGetResponse
    {
        /// <summary>
        /// Only Items is initialized here; Gifts stays null unless it is assigned or deserialized.
        /// </summary>
        public InventoryGetResponse()
        {
            Items = new List<InventoryInfo>();
        }

        [ProtoMember(1)]
        public IList<InventoryInfo> Gifts { get; set; }

        [ProtoMember(2)]
        public IList<InventoryInfo> Items { get; set; }

        public bool HasItem(int commodityId)
        {
            return HasItem(item => item.CommodityId == commodityId);
        }

        public bool HasEnumMappedTo(Enum value)
        {
            return HasItem(item => item.CommodityMappedValue == Convert.ToInt32(value));
        }

        public bool HasCommodityKey(string key)
        {
            return HasItem(item => item.CommodityKey == key);
        }

        public bool HasItem(Func<BasicCommodityInfo,bool> predicate)
        {
            // A matching entry counts only if its quantity is positive, so a match that holds 0 or
            // less returns false.
            return Items.Any(i => predicate(i) && i.Quantity > 0);
        }

        public bool HasItemAndQuantity(int commodityId, int quantity)
        {
            return HasItemAndQuantity(item => item.CommodityId == commodityId, quantity);
        }

        public bool HasItemAndQuantity(Func<BasicCommodityInfo, bool> predicate, int quantity)
        {
            // Uses >= rather than the > 0 test in HasItem, so with a quantity of 0 a matching
            // entry that holds zero still returns true.
            return Items.Any(i => predicate(i) && i.Quantity >= quantity);
        }
    }
}
