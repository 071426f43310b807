/*
 * Keeps one location's roll history, owned collectibles and catalog, and derives an updated
 * history and a key-to-quantity count dictionary after a list of prizes won. The catalog is
 * exposed to derived engines. The owned list is only read, through ToDictionary, and the history
 * only through its clone, so neither stored field is reassigned.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Shows.Prizes;

namespace MeldeVex.Common.Services.Prizes
{
    public abstract class LegacyBasePrizeDropEngine
    {
        private readonly RollHistory _rollHistory;
        private readonly IList<LegacyCollectible> _ownedCollectiblesForLocation;
        protected readonly IList<LegacyCollectible> AllCollectiblesForLocation;

        protected LegacyBasePrizeDropEngine(RollHistory rollHistory, IList<LegacyCollectible> ownedCollectiblesForLocation, IList<LegacyCollectible> allCollectiblesForLocation)
        {
            _rollHistory = rollHistory;
            _ownedCollectiblesForLocation = ownedCollectiblesForLocation;
            AllCollectiblesForLocation = allCollectiblesForLocation;
        }

        /// <summary>
        /// Walks the prizes in order on the clone: each rare resets the counter to 0 and each other
        /// catalog item adds 1, so 2 followed by rare, common, common gives 2.
        /// </summary>
        protected RollHistory UpdatedRollHistory(IList<Prize> prizesWonSoFar)
        {
            var newRollHistory = (RollHistory) _rollHistory.Clone();

            foreach (var prize in prizesWonSoFar)
            {
                // The first catalog entry with the key decides rarity; a key not in the catalog
                // leaves the counter as it is.
                var commodity = AllCollectiblesForLocation.FirstOrDefault(c => c.CommodityKey == prize.CommodityKey);
                if (commodity != null)
                {
                    if (commodity.IsRare())
                    {
                        newRollHistory.RollsSinceLastRare = 0;
                    }
                    else
                    {
                        newRollHistory.RollsSinceLastRare++;
                    }
                }
            }
            return newRollHistory;
        }

        protected IDictionary<string, int> UpdatedOwnedCollectibles(IList<Prize> prizesWonSoFar)
        {
            // ToDictionary throws if two owned entries share a CommodityKey, so the owned list
            // must hold each key once.
            var newOwnedCollectibles = _ownedCollectiblesForLocation.ToDictionary(c => c.CommodityKey, c => c.Quantity);
            // Each prize adds one to its key's quantity, or inserts 1 for a key not yet owned.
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
