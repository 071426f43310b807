/*
 * String keys for two inventory metadata entries, a title and an icon.
 */
namespace TorneVik.Common.Models
{
    public static class InventoryMetadataKeys
    {
        public const string Title = "Title";
        public const string Icon = "Icon";
    }
}
