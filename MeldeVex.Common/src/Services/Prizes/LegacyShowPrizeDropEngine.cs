/*
 * Generates the prizes for one standard-round or bonus-round result from weighted tables, using
 * the legacy collectible model. The constructor seeds one System.Random and hands it to the
 * category, commodity and collectible engines. A given seed and call sequence therefore repeats
 * the same prizes, and each call advances the shared sequence for later calls. Each call walks a
 * list of category distributions, draws one category per distribution and turns it into one
 * collectible or one commodity prize.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Shows.Prizes;
using TorneVik.Common;

namespace MeldeVex.Common.Services.Prizes
{
    /// <summary>
    /// This is the engine responsible for generating prizes and collectible rolls for a show
    /// </summary>
    public class LegacyShowPrizeDropEngine : LegacyBasePrizeDropEngine
    {
        private readonly LegacyCollectiblePrizeDropEngine _collectibleEngine;
        private readonly CommodityPrizeDropEngine _commodityEngine;
        private readonly PrizeDropCategoryEngine _categoryEngine;


        /// <summary>
        /// Commodity prize weights keyed by puzzle type. Only the StandardRound and BonusRound
        /// entries are read, and only when a non-collectible category is drawn.
        /// </summary>
        private readonly IDictionary<PuzzleType, List<WeightedPrizeDrop>> _commodityPrizeDropDistributions;
        /// <summary>
        /// Each inner list is one weighted draw, so a standard round yields as many prizes as there
        /// are inner lists.
        /// </summary>
        private readonly IList<List<WeightedPrizeDropCategory>> _standardRoundPrizeCategoryDistribution;
        /// <summary>
        /// Bonus-round draws per slice type, shaped like the standard-round list.
        /// </summary>
        private readonly IDictionary<SliceType, List<List<WeightedPrizeDropCategory>>> _bonusRoundPrizeCategoryDistributions;

        public LegacyShowPrizeDropEngine(int seed, CollectibleDropConfiguration collectibleDropConfiguration,
            Dictionary<PuzzleType, List<WeightedPrizeDrop>> commodityPrizeDropDistributions,
            List<List<WeightedPrizeDropCategory>> standardRoundPrizeCategoryDistribution,
            Dictionary<SliceType, List<List<WeightedPrizeDropCategory>>> bonusRoundPrizeCategoryDistributions,
            RollHistory rollHistory,
            IList<LegacyCollectible> ownedCollectiblesForLocation, IList<LegacyCollectible> allCollectiblesForLocation, ILogger logger = null)
            : base(rollHistory, ownedCollectiblesForLocation, allCollectiblesForLocation)
        {
            // All three engines share this one Random, so their draws interleave in call order.
            // Reordering the draws below changes which prizes a seed produces.
            var random = new System.Random(seed);
            _commodityPrizeDropDistributions = commodityPrizeDropDistributions;
            _standardRoundPrizeCategoryDistribution = standardRoundPrizeCategoryDistribution;
            _bonusRoundPrizeCategoryDistributions = bonusRoundPrizeCategoryDistributions;
            _categoryEngine = new PrizeDropCategoryEngine(random);
            _commodityEngine = new CommodityPrizeDropEngine(random);
            _collectibleEngine = new LegacyCollectiblePrizeDropEngine(random, collectibleDropConfiguration, logger);
        }

        public List<Prize> GetNextStandardRoundPrize(IList<Prize> prizesWonSoFar)
        {
            var newPrizesWon = new List<Prize>();
            // Example: three inner distributions give three prizes. An empty outer list returns an
            // empty list and draws nothing.
            foreach (var categoryDistribution in _standardRoundPrizeCategoryDistribution)
            {
                var category = _categoryEngine.GetNextPrizeDropCategory(categoryDistribution);
                // Rebuilt on each pass so a collectible won earlier in this call reaches the next
                // collectible draw.
                var prizesWon = prizesWonSoFar.Concat(newPrizesWon).ToList();
                if (category == PrizeDropCategory.UnknownCollectible)
                {
                    // The base class's UpdatedRollHistory and UpdatedOwnedCollectibles receive the
                    // combined prizes, alongside every collectible for the location.
                    var collectiblePrize = _collectibleEngine.GetNextCollectiblePrize(UpdatedRollHistory(prizesWon), UpdatedOwnedCollectibles(prizesWon), AllCollectiblesForLocation);
                    newPrizesWon.Add(collectiblePrize);
                }
                else
                {
                    // Checked only when a commodity category is drawn, so a missing StandardRound
                    // entry goes unnoticed until such a draw happens.
                    if (!_commodityPrizeDropDistributions.ContainsKey(PuzzleType.StandardRound))
                        throw new System.InvalidOperationException("CommodityPrizeDropDistributions has no entry for StandardRound");

                    var commodityPrize = _commodityEngine.GetNextCommodityPrize(_commodityPrizeDropDistributions[PuzzleType.StandardRound]);
                    newPrizesWon.Add(commodityPrize);
                }
            }

            return newPrizesWon;
        }

        public List<Prize> GetNextBonusRoundPrize(SliceType sliceType, IList<Prize> prizesWonSoFar)
        {
            // Checked before any draw, so an unknown slice type throws without consuming random
            // numbers.
            if (!_bonusRoundPrizeCategoryDistributions.ContainsKey(sliceType))
                throw new System.InvalidOperationException("BonusRoundPrizeCategoryDistributions has no entry for " + sliceType);

            var newPrizesWon = new List<Prize>();
            foreach (var categoryDistribution in _bonusRoundPrizeCategoryDistributions[sliceType])
            {
                var category = _categoryEngine.GetNextPrizeDropCategory(categoryDistribution);
                var prizesWon = prizesWonSoFar.Concat(newPrizesWon).ToList();
                if (category == PrizeDropCategory.UnknownCollectible)
                {
                    var collectiblePrize = _collectibleEngine.GetNextCollectiblePrize(UpdatedRollHistory(prizesWon), UpdatedOwnedCollectibles(prizesWon), AllCollectiblesForLocation);
                    newPrizesWon.Add(collectiblePrize);
                }
                else
                {
                    // The same lazy check as the standard round, made against the BonusRound
                    // entry.
                    if (!_commodityPrizeDropDistributions.ContainsKey(PuzzleType.BonusRound))
                        throw new System.InvalidOperationException("CommodityPrizeDropDistributions has no entry for BonusRound");

                    var commodityPrize = _commodityEngine.GetNextCommodityPrize(_commodityPrizeDropDistributions[PuzzleType.BonusRound]);
                    newPrizesWon.Add(commodityPrize);
                }
            }

            return newPrizesWon;
        }
    }
}
