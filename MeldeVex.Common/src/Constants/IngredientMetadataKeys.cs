/*
 * Two ingredient metadata keys, one for a tooltip and one for a rarity.
 */
namespace MeldeVex.Common.Constants
{
    public static class IngredientMetadataKeys
    {
        public const string Tooltip = "IngredientTooltip";
        public const string IngredientRarity = "IngredientRarity";
    }
}
