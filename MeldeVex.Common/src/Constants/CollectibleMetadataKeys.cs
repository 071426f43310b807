/*
 * String keys for collectible metadata. Description is stored as "Desc", the only key whose string
 * differs from its constant name.
 */
namespace MeldeVex.Common.Constants
{
    public static class CollectibleMetadataKeys
    {
        public const string Rarity = "Rarity";
        public const string Description = "Desc";
        public const string Index = "Index";
        public const string WeightScale = "WeightScale";
        public const string CollectibleQuantity = "CollectibleQuantity";
    }
}
