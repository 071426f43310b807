/*
 * Tests the prize drop engines with fixed seeds. The show engine draws one prize per standard roll
 * list, choosing a category and then either a commodity from the table for the puzzle type or a
 * collectible governed by the rare pity counter in its RollHistory. Other tests cover collectible
 * selection under ownership caps, the legacy engine that reads rarity from metadata, seeded loot
 * draws from ShowLootConfigDto, and a default ShowEndResponse's XP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Shows.Prizes;
using MeldeVex.Common.Services.Prizes;
using TorneVik.Common.PrizeBoxes;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class PrizeEngineTests
    {
        /// <summary>
        /// Registers the shared IRandom before each test, since the tests build Prize values.
        /// </summary>
        public PrizeEngineTests()
        {
            SharedRandom.Register();
        }

        // Rare odds are (rolls - 0) / (2 - 0): certain at 2 rolls or more, nil at 0.
        private static readonly CollectibleDropConfiguration PityAfterTwo = new CollectibleDropConfiguration
        {
            MinRollsBetweenRares = 0, MaxRollsBetweenRares = 2, RarityRollExponent = 1,
            MaxCountCommon = 3, MaxCountRare = 1, SelectionExponentCommon = 1, SelectionExponentRare = 1,
        };

        /// <summary>
        /// Crown is the only rare, so any rare drawn from this list must be Crown.
        /// </summary>
        private static readonly List<WheelCommodityDto> Collectibles = new List<WheelCommodityDto>
        {
            new WheelCommodityDto { Key = "Crown", Rarity = Rarity.Rare },
            new WheelCommodityDto { Key = "Shell", Rarity = Rarity.Common },
            new WheelCommodityDto { Key = "Stamp", Rarity = Rarity.Common },
        };

        private static List<WeightedPrizeDropCategory> Only(PrizeDropCategory category)
        {
            // A single entry with weight 1 means the category roll always gives this category.
            return new List<WeightedPrizeDropCategory> { new WeightedPrizeDropCategory { Category = category, Weight = 1 } };
        }

        /// <summary>
        /// Each list in standardRolls becomes one roll of a standard round, rollsSinceLastRare
        /// seeds the pity counter, and no collectibles start out owned.
        /// </summary>
        private static ShowPrizeDropEngine NewShowEngine(int seed, int rollsSinceLastRare, params List<WeightedPrizeDropCategory>[] standardRolls)
        {
            // Commodity rolls can draw only from this standard-round table; there is no table for
            // bonus rounds.
            var commodities = new Dictionary<PuzzleType, List<WeightedPrizeDrop>>
            {
                { PuzzleType.StandardRound, new List<WeightedPrizeDrop>
                    {
                        new WeightedPrizeDrop { Prize = new Prize("Coins", 500), Weight = 3 },
                        new WeightedPrizeDrop { Prize = new Prize("Hints", 1), Weight = 1 },
                    } },
            };
            // Only the GoldEnvelope slice has a category list, and it is a single commodity roll.
            var bonus = new Dictionary<SliceType, List<List<WeightedPrizeDropCategory>>>
            {
                { SliceType.GoldEnvelope, new List<List<WeightedPrizeDropCategory>> { Only(PrizeDropCategory.UnknownCommodity) } },
            };
            return new ShowPrizeDropEngine(seed, PityAfterTwo, commodities, standardRolls.ToList(), bonus,
                new RollHistory { RollsSinceLastRare = rollsSinceLastRare }, new Dictionary<string, int>(), Collectibles);
        }

        [Fact]
        public void SameSeedGivesTheSameShowPrizes()
        {
            var rolls = new[] { Only(PrizeDropCategory.UnknownCommodity), Only(PrizeDropCategory.UnknownCollectible), Only(PrizeDropCategory.UnknownCommodity) };

            // Two separate engines with seed 42 and a pity count of 1 draw from the same inputs.
            var first = NewShowEngine(42, 1, rolls).GetNextStandardRoundPrize(new List<Prize>());
            var second = NewShowEngine(42, 1, rolls).GetNextStandardRoundPrize(new List<Prize>());

            Assert.Equal(3, first.Count);
            // The lists hold separate Prize objects, so this equality depends on how Prize
            // compares its values.
            Assert.Equal(first, second);
            Assert.Contains(first[0].CommodityKey, new[] { "Coins", "Hints" });
            // The second roll is the collectible one, so its prize comes from the three
            // collectibles.
            Assert.Contains(first[1].CommodityKey, new[] { "Crown", "Shell", "Stamp" });
        }

        [Fact]
        public void RarePityFiresThenResetsWithinOneShow()
        {
            // With 2 rolls since the last rare, the configuration makes the first collectible roll
            // certain to be rare.
            var engine = NewShowEngine(7, 2, Only(PrizeDropCategory.UnknownCollectible), Only(PrizeDropCategory.UnknownCollectible));

            var prizes = engine.GetNextStandardRoundPrize(new List<Prize>());

            // Two rolls since the last rare force a rare; winning it resets the count to 0.
            Assert.Equal("Crown", prizes[0].CommodityKey);
            // After the reset the count is 0, so the rare odds are 0 / 2 and the second roll gives
            // a common.
            Assert.NotEqual("Crown", prizes[1].CommodityKey);
        }

        [Fact]
        public void MissingDistributionsThrow()
        {
            // No standard rolls are given; only the bonus paths are exercised.
            var engine = NewShowEngine(1, 0);

            // No category list for the slice, and no bonus-round commodity table for a commodity roll.
            Assert.Throws<InvalidOperationException>(() => engine.GetNextBonusRoundPrize(SliceType.SilverEnvelope, new List<Prize>()));
            // The GoldEnvelope category roll succeeds, but the commodity it asks for has no
            // bonus-round table, so the throw comes at the second step.
            Assert.Throws<InvalidOperationException>(() => engine.GetNextBonusRoundPrize(SliceType.GoldEnvelope, new List<Prize>()));
        }

        [Fact]
        public void CollectibleSelectionAvoidsCappedItems()
        {
            var engine = new CollectiblePrizeDropEngine(new Random(3), PityAfterTwo);

            // Shell is at MaxCountCommon (3), so for ten seeded draws the only eligible common is
            // Stamp.
            var owned = new Dictionary<string, int> { { "Shell", 3 } };
            for (var i = 0; i < 10; i++)
                Assert.Equal("Stamp", engine.MakeSelectionRoll(Rarity.Common, owned, Collectibles).CommodityKey);

            // With every common at its cap the plain weight scales still give one.
            owned["Stamp"] = 3;
            // Once both commons are capped, a selection is still returned, taken from the capped
            // pair.
            Assert.Contains(engine.MakeSelectionRoll(Rarity.Common, owned, Collectibles).CommodityKey, new[] { "Shell", "Stamp" });
            // With an empty collectible list, the next collectible prize is 10 Diamonds.
            Assert.Equal(new Prize("Diamonds", 10), engine.GetNextCollectiblePrize(new RollHistory(), owned, new List<WheelCommodityDto>()));
        }

        [Fact]
        public void LegacyShowEngineReadsRarityFromMetadata()
        {
            // Crown's metadata marks it rare; Shell has no Rarity entry and is treated as a common
            // here.
            var collectibles = new List<LegacyCollectible>
            {
                new LegacyCollectible { CommodityKey = "Crown", Metadata = new Dictionary<string, string> { { "Rarity", "Rare" } } },
                new LegacyCollectible { CommodityKey = "Shell", Metadata = new Dictionary<string, string>() },
            };
            // Starting from a pity count of 2, the first roll is certain to be a rare, and the
            // reset after it rules out a rare on the second roll.
            var engine = new LegacyShowPrizeDropEngine(5, PityAfterTwo, new Dictionary<PuzzleType, List<WeightedPrizeDrop>>(),
                new List<List<WeightedPrizeDropCategory>> { Only(PrizeDropCategory.UnknownCollectible), Only(PrizeDropCategory.UnknownCollectible) },
                new Dictionary<SliceType, List<List<WeightedPrizeDropCategory>>>(),
                new RollHistory { RollsSinceLastRare = 2 }, new List<LegacyCollectible>(), collectibles);

            var prizes = engine.GetNextStandardRoundPrize(new List<Prize>());

            Assert.Equal(new[] { "Crown", "Shell" }, prizes.Select(p => p.CommodityKey));
        }

        [Fact]
        public void ShowLootDrawsRepeatFromTheSeed()
        {
            // The factory builds two identical configurations with seed 9, so two independent draw
            // sequences can be compared step by step.
            Func<ShowLootConfigDto> newLoot = () => new ShowLootConfigDto
            {
                Seed = 9,
                StandardLootConfig = new PrizeBoxTypeDto { Loot = new List<PrizeBoxLootDto>
                {
                    new PrizeBoxLootDto { CommodityKey = "Coins", Min = 100, Max = 200, Chance = 70 },
                    new PrizeBoxLootDto { CommodityKey = "Hints", Min = 1, Max = 3, Chance = 30 },
                    new PrizeBoxLootDto { CommodityKey = "Never", Min = 1, Max = 2, Chance = 0 },
                } },
            };
            var loot = newLoot();
            var again = newLoot();

            for (var i = 0; i < 20; i++)
            {
                var prize = loot.GetStandardRandomPrize();
                var replay = again.GetStandardRandomPrize();
                Assert.Equal(replay.CommodityKey, prize.CommodityKey);
                Assert.Equal(replay.Quantity, prize.Quantity);
                // The Never entry has a Chance of 0, so it must not appear in any of the twenty
                // draws.
                Assert.NotEqual("Never", prize.CommodityKey);
                // The drawn quantity has to lie inside the entry's Min and Max, both ends
                // included.
                Assert.InRange(prize.Quantity, prize.CommodityKey == "Coins" ? 100 : 1, prize.CommodityKey == "Coins" ? 200 : 3);
            }
            // The bonus draw falls back to the standard table.
            Assert.NotNull(loot.GetBonusRandomPrize());
        }

        [Fact]
        public void ShowLootCanDrawItsMaximumQuantity()
        {
            // This configuration has one entry with Chance 100 and sets no seed.
            var loot = new ShowLootConfigDto { StandardLootConfig = new PrizeBoxTypeDto { Loot = new List<PrizeBoxLootDto>
                { new PrizeBoxLootDto { CommodityKey = "Hints", Min = 1, Max = 2, Chance = 100 } } } };

            var quantities = Enumerable.Range(0, 20).Select(i => loot.GetStandardRandomPrize().Quantity).ToList();

            // Twenty draws must include 2, which shows Max is reachable and not an exclusive
            // bound.
            Assert.Contains(2, quantities);
            Assert.All(quantities, q => Assert.InRange(q, 1, 2));
        }

        [Fact]
        public void NoPrizesWonGainsNoXp()
        {
            // A response built with no prizes reports 0 XP gained.
            Assert.Equal(0, new MeldeVex.Common.Models.Shows.ShowEndResponse().XpGained);
        }
    }
}
