/*
 * Converts an InventoryItemType to a CommodityItemType: Own becomes Inventory and Giftable becomes
 * Giftable, while any other value throws NotImplementedException.
 */
using System;

namespace TorneVik.Common
{
    public static class InventoryItemTypeExtensions
    {
        public static CommodityItemType ToCommodityItemType(this InventoryItemType type)
        {
            switch (type)
            {
                case InventoryItemType.Own:
                    return CommodityItemType.Inventory;
                case InventoryItemType.Giftable:
                    return CommodityItemType.Giftable;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
