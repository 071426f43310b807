/*
 * One inventory metadata key, "Icon", the same string as CommodityKeys.Icon.
 */
namespace MeldeVex.Common.Constants
{
    public static class InventoryMetadataKeys
    {
        public const string Icon = "Icon";
    }
}
