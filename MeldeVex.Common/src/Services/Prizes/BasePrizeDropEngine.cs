/*
 * Keeps one location's roll history, owned-collectible counts and collectible catalog, and derives
 * updated copies of the history and counts after a list of prizes won, without reassigning the
 * stored fields. The catalog is exposed to derived engines. The history and counts are reachable
 * only through the two update methods, which are independent of each other and can be called in
 * any order.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Shows.Prizes;

namespace MeldeVex.Common.Services.Prizes
{
    public abstract class BasePrizeDropEngine
    {
        private readonly RollHistory _rollHistory;
        private readonly IDictionary<string, int> _ownedCollectiblesForLocation;
        protected readonly IList<WheelCommodityDto> AllCollectiblesForLocation;

        protected BasePrizeDropEngine(RollHistory rollHistory, IDictionary<string, int> ownedCollectiblesForLocation, IList<WheelCommodityDto> allCollectiblesForLocation)
        {
            _rollHistory = rollHistory;
            _ownedCollectiblesForLocation = ownedCollectiblesForLocation;
            AllCollectiblesForLocation = allCollectiblesForLocation;
        }

        /// <summary>
        /// Replays the prizes in order on the clone: a rare resets the counter to 0 and anything
        /// else adds 1, so starting at 3 with common, rare, common ends at 1. Prizes whose key is
        /// not in the catalog are skipped and leave the counter unchanged.
        /// </summary>
        protected RollHistory UpdatedRollHistory(IList<Prize> prizesWonSoFar)
        {
            var newRollHistory = (RollHistory) _rollHistory.Clone();

            foreach (var prize in prizesWonSoFar)
            {
                var commodity = AllCollectiblesForLocation.FirstOrDefault(c => c.Key == prize.CommodityKey);
                if (commodity == null) continue;
                if (commodity.Rarity == Rarity.Rare)
                {
                    newRollHistory.RollsSinceLastRare = 0;
                }
                else
                {
                    newRollHistory.RollsSinceLastRare++;
                }
            }

            return newRollHistory;
        }

        protected IDictionary<string, int> UpdatedOwnedCollectibles(IList<Prize> prizesWonSoFar)
        {
            // The copy constructor gives a new dictionary, so the stored counts are not modified.
            var newOwnedCollectibles = new Dictionary<string, int>(_ownedCollectiblesForLocation);
            // Each prize adds exactly one, so a key won twice gains 2 and an unseen key starts at
            // 1.
            foreach (var prize in prizesWonSoFar)
            {
                if (newOwnedCollectibles.ContainsKey(prize.CommodityKey))
                {
                    newOwnedCollectibles[prize.CommodityKey]++;
                }
                else
                {
                    newOwnedCollectibles.Add(prize.CommodityKey, 1);
                }
            }

            return newOwnedCollectibles;
        }
    }
}
