/*
 * Commodity model for the "Letters" category that exposes an ingredient rarity and tooltip, each
 * with a fallback for a missing DTO value: Uncommon rarity and an empty tooltip, so Tooltip never
 * returns null.
 */
using System;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Ingredient : WheelCommodity
    {
        public Ingredient(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Letters")
            {
                throw new ArgumentException(
                    String.Format("Ingredient commodity key ({0}) must be of category Letters",
                        commodityDto.Key));
            }
        }

        public IngredientRarity Rarity
        {
            get { return _commodityDto.IngredientRarity ?? IngredientRarity.Uncommon; }
        }

        public string Tooltip
        {
            get { return _commodityDto.Tooltip ?? string.Empty; }
        }
    }
}
