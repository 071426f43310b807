/*
 * Generates standard-round and bonus-round prizes from weighted tables for the current collectible
 * model. Here owned collectibles are counts keyed by string, and the location's collectibles are
 * WheelCommodityDto entries. Both public methods route into one private loop, which draws a
 * category per distribution and produces a collectible or commodity prize. The category, commodity
 * and collectible engines share a single seeded Random, so results depend on the seed and on call
 * order.
 */
using System;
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
    public class ShowPrizeDropEngine : BasePrizeDropEngine
    {
        private readonly CollectiblePrizeDropEngine _collectibleEngine;
        private readonly CommodityPrizeDropEngine _commodityEngine;
        private readonly PrizeDropCategoryEngine _categoryEngine;


        private readonly IDictionary<PuzzleType, List<WeightedPrizeDrop>> _commodityPrizeDropDistributions;
        private readonly IList<List<WeightedPrizeDropCategory>> _standardRoundPrizeCategoryDistribution;
        private readonly IDictionary<SliceType, List<List<WeightedPrizeDropCategory>>> _bonusRoundPrizeCategoryDistributions;

        public ShowPrizeDropEngine(int seed, CollectibleDropConfiguration collectibleDropConfiguration,
            Dictionary<PuzzleType, List<WeightedPrizeDrop>> commodityPrizeDropDistributions,
            List<List<WeightedPrizeDropCategory>> standardRoundPrizeCategoryDistribution,
            Dictionary<SliceType, List<List<WeightedPrizeDropCategory>>> bonusRoundPrizeCategoryDistributions,
            RollHistory rollHistory,
            IDictionary<string, int> ownedCollectiblesForLocation, IList<WheelCommodityDto> allCollectiblesForLocation, ILogger logger = null)
            : base(rollHistory, ownedCollectiblesForLocation, allCollectiblesForLocation)
        {
            // Shared Random: any added or reordered draw shifts every later prize for the same
            // seed.
            var random = new System.Random(seed);
            _commodityPrizeDropDistributions = commodityPrizeDropDistributions;
            _standardRoundPrizeCategoryDistribution = standardRoundPrizeCategoryDistribution;
            _bonusRoundPrizeCategoryDistributions = bonusRoundPrizeCategoryDistributions;
            _categoryEngine = new PrizeDropCategoryEngine(random);
            _commodityEngine = new CommodityPrizeDropEngine(random);
            _collectibleEngine = new CollectiblePrizeDropEngine(random, collectibleDropConfiguration, logger);
        }

        public List<Prize> GetNextStandardRoundPrize(IList<Prize> prizesWonSoFar)
        {
            // No key check is needed up front. GetNextPrizes checks the StandardRound commodity
            // entry only when a commodity is drawn.
            return GetNextPrizes(PuzzleType.StandardRound, _standardRoundPrizeCategoryDistribution, prizesWonSoFar);
        }

        public List<Prize> GetNextBonusRoundPrize(SliceType sliceType, IList<Prize> prizesWonSoFar)
        {
            // Fails before any draw if the slice type has no distributions.
            if (!_bonusRoundPrizeCategoryDistributions.ContainsKey(sliceType))
                throw new System.InvalidOperationException("BonusRoundPrizeCategoryDistributions has no entry for " + sliceType);

            return GetNextPrizes(PuzzleType.BonusRound, _bonusRoundPrizeCategoryDistributions[sliceType], prizesWonSoFar);
        }

        /// <summary>
        /// type selects the commodity table, and distributions yields one prize per inner list, in
        /// order.
        /// </summary>
        private List<Prize> GetNextPrizes(PuzzleType type, IList<List<WeightedPrizeDropCategory>> distributions, IList<Prize> prizesWonSoFar)
        {
            var newPrizesWon = new List<Prize>();
            foreach (var categoryDistribution in distributions)
            {
                var category = _categoryEngine.GetNextPrizeDropCategory(categoryDistribution);
                // Rebuilt on each pass so collectibles won earlier in this call reach the next
                // collectible draw through UpdatedRollHistory and UpdatedOwnedCollectibles.
                var prizesWon = prizesWonSoFar.Concat(newPrizesWon).ToList();
                if (category == PrizeDropCategory.UnknownCollectible)
                {
                    var collectiblePrize = _collectibleEngine.GetNextCollectiblePrize(UpdatedRollHistory(prizesWon), UpdatedOwnedCollectibles(prizesWon), AllCollectiblesForLocation);
                    newPrizesWon.Add(collectiblePrize);
                }
                else
                {
                    // A null result from Get is reported as a missing entry for this puzzle type.
                    var dist = _commodityPrizeDropDistributions.Get(type);
                    if (dist == null)
                        throw new System.InvalidOperationException("CommodityPrizeDropDistributions has no entry for " + type);

                    var commodityPrize = _commodityEngine.GetNextCommodityPrize(dist);
                    newPrizesWon.Add(commodityPrize);
                }
            }

            // Example: two inner distributions that draw a collectible and then a commodity return
            // those two prizes in that order.
            return newPrizesWon;
        }
    }
}
