// Stand-in for the game's server: the crafting content it hands every player, as plain data: the letter ingredients
// (commodities of the category Letters, each a letter with its rarity), the letter pack (a gacha of the category
// Gachas), the letters one pack holds and the packs a new account starts with, the prize plans with their recipes (the
// letters each needs and the prizes it gives; the first is the plan the crafting tutorial grants, with the letters it
// grants for it) and the configuration values crafting reads.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Common;

namespace GameServer
{
    internal static class CraftingContent
    {
        /// <summary>Each letter ingredient's rarity: the common letters of puzzles are common, the rare ones rare.</summary>
        private static readonly Dictionary<char, IngredientRarity> Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToDictionary(l => l,
            l => "RSTLNE".IndexOf(l) >= 0 ? IngredientRarity.Common : "JQXZ".IndexOf(l) >= 0 ? IngredientRarity.Rare : IngredientRarity.Uncommon);

        public static string Letter(char letter) => CommodityKeys.Letter + letter;

        public const string LetterPackCategory = "LetterGachaPack";
        public static readonly string LetterPack = CommodityKeys.Gacha + "LetterPack";

        /// <summary>
        /// How many letters a letter pack holds: the first plan's letters (so a first pack crafts it), the rest drawn at
        /// random, common letters likelier.
        /// </summary>
        public const int LettersPerPack = 6;

        /// <summary>The letter packs a new account holds.</summary>
        public const int StartingPacks = 3;

        public static readonly WheelCommodityDto[] Commodities = Letters.Select(l => new WheelCommodityDto
        {
            Key = Letter(l.Key), CategoryKey = CommodityKeys.CategoryKeys.Letters, Name = l.Key.ToString(), IngredientRarity = l.Value, Tooltip = "Letter " + l.Key
        }).Append(new WheelCommodityDto
        {
            Key = LetterPack, CategoryKey = CommodityKeys.CategoryKeys.Gachas, Name = "Letter pack", GachaPackCategory = LetterPackCategory,
            GachaPackDescription = LettersPerPack + " letters"
        }).ToArray();

        /// <summary>How likely each letter is in a pack, by rarity.</summary>
        public static int PackWeight(IngredientRarity rarity) => rarity == IngredientRarity.Common ? 6 : rarity == IngredientRarity.Uncommon ? 3 : 1;

        public static IEnumerable<KeyValuePair<string, IngredientRarity>> LetterRarities => Letters.Select(l => new KeyValuePair<string, IngredientRarity>(Letter(l.Key), l.Value));

        /// <summary>The prize plans: the first is the tutorial's, spelled from the letters the tutorial grants.</summary>
        public static readonly List<PrizePlanDto> PrizePlans = new List<PrizePlanDto>
        {
            Plan("plan-star", PrizePlanType.GamePlay, "STAR", "Spell STAR for coins", (CommodityKeys.Dollars, 1000), (LetterPack, 1)),
            Plan("plan-wheel", PrizePlanType.GamePlay, "WHEEL", "Spell WHEEL for diamonds", (CommodityKeys.Diamonds, 10)),
            Plan("plan-puzzle", PrizePlanType.GamePlay, "PUZZLE", "Spell PUZZLE for hints", (CommodityKeys.Hint, 3), (CommodityKeys.Dollars, 2000)),
            Plan("plan-art", PrizePlanType.GamePlay, "ART", "Spell ART for 10 more seconds a turn", (BuffContent.ExtraTime, 1))
        };

        public static PrizePlanDto TutorialPlan => PrizePlans[0];

        /// <summary>The letters the crafting tutorial grants: those its plan needs.</summary>
        public static IEnumerable<LineItemAdjustmentDto> TutorialIngredients => TutorialPlan.Recipe.Ingredients.Adjustments.Select(a => new LineItemAdjustmentDto { CommodityKey = a.CommodityKey, Quantity = a.Quantity });

        private static PrizePlanDto Plan(string id, PrizePlanType type, string word, string title, params (string Key, int Quantity)[] rewards) => new PrizePlanDto
        {
            Id = id,
            Type = type,
            Permanent = true,
            Recipe = new RecipeDto
            {
                Id = id + "-" + word.ToLowerInvariant(),
                Title = title,
                Description = title,
                Ingredients = new InventoryAdjustmentDto
                {
                    Adjustments = word.GroupBy(l => l).Select(g => new LineItemAdjustmentDto { CommodityKey = Letter(g.Key), Quantity = g.Count() }).ToList()
                },
                Rewards = new InventoryAdjustmentDto
                {
                    Adjustments = rewards.Select(r => new LineItemAdjustmentDto { CommodityKey = r.Key, Quantity = r.Quantity }).ToList()
                }
            }
        };

        /// <summary>Configuration values crafting reads: its unlock level (the level the pre-show tutorial reaches) and the tutorial's plan.</summary>
        public static readonly Dictionary<string, string> Configuration = new Dictionary<string, string>
        {
            ["GameConfigurations.Crafting.UnlockLevel"] = "2",
            ["ftue-prizeplan-id"] = TutorialPlan.Id
        };
    }
}
