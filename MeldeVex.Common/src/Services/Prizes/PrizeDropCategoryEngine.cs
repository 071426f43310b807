/*
 * Picks one prize category from a weighted list with a Random supplied by the caller, so engines
 * that share one Random draw from a single sequence.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Shows.Prizes;
using TorneVik.Common;

namespace MeldeVex.Common.Services.Prizes
{
    public class PrizeDropCategoryEngine
    {
        private readonly System.Random _random;

        public PrizeDropCategoryEngine(System.Random random)
        {
            _random = random;
        }
        public PrizeDropCategory GetNextPrizeDropCategory(IList<WeightedPrizeDropCategory> prizeCategoryDistribution)
        {
            // Each entry is paired with its Weight, converted to double, as its pick weight.
            return prizeCategoryDistribution.Select(p => new Tuple<WeightedPrizeDropCategory, double>(p, p.Weight)).PickRandomWeighted(_random).Category;
        }
    }
}
