/*
 * Tells whether a commodity is a currency or an inventory item.
 */
namespace TorneVik.Common
{
    public enum CommodityType
    {
        Currency = 0,
        InventoryItem = 1
    }
}
