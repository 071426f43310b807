/*
 * Picks one prize from a weighted distribution: each WeightedPrizeDrop is paired with its own
 * Weight, PickRandomWeighted draws one pair using the held Random, and that drop's Prize is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Shows.Prizes;
using TorneVik.Common;

namespace MeldeVex.Common.Services.Prizes
{
    public class CommodityPrizeDropEngine
    {
        private readonly Random _random;

        public CommodityPrizeDropEngine(Random random)
        {
            _random = random;
        }

        public Prize GetNextCommodityPrize(IList<WeightedPrizeDrop> prizeDistribution)
        {
            return
                prizeDistribution.Select(prize => new TorneVik.Common.Tuple<WeightedPrizeDrop, double>(prize, prize.Weight))
                    .PickRandomWeighted(_random).Prize;
        }
    }
}
