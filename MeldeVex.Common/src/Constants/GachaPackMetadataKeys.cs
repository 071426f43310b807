/*
 * String keys for gacha pack metadata: a description, a category, and high and low closed icon
 * names.
 */
namespace MeldeVex.Common.Constants
{
    public static class GachaPackMetadataKeys
    {
        public const string Description = "GachaPackDescription";

        public const string Category = "GachaPackCategory";
        public const string ClosedIconHigh = "GachaClosedIconHigh";
        public const string ClosedIconLow = "GachaClosedIconLow";
    }
}
