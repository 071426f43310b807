/*
 * Maps ingredient rarities to Unity colors. GetRarityColor returns the mapped color, or the Common
 * color when the rarity has no entry.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants
{
	using System.Collections.Generic;

	using UnityEngine;

	using MeldeVex.Common.Enums;

	public static class IngredientsSettings
	{
        /// <summary>
        /// Common must stay in this map, because GetRarityColor falls back to it and would throw
        /// without it.
        /// </summary>
        private static readonly Dictionary<IngredientRarity, Color> RarityColors = new Dictionary<IngredientRarity, Color>()
        {
            { IngredientRarity.Common, Color.clear },
            { IngredientRarity.Uncommon, new Color(0.3647059f, 0.9411765f, 0f) },
            { IngredientRarity.Rare, Color.blue },
            { IngredientRarity.Epic, Color.magenta },
            { IngredientRarity.Legendary, Color.yellow },
            { IngredientRarity.Exotic, Color.red },
        };
        
        public static Color GetRarityColor(IngredientRarity rarity)
        {
            // ContainsKey guards the indexer, which throws KeyNotFoundException on a missing key.
            // A rarity without an entry therefore gets Color.clear, which is fully transparent.
            if (RarityColors.ContainsKey(rarity))
            {
                return RarityColors[rarity];
            }

            return RarityColors[IngredientRarity.Common];
        }
	}
}
