/*
 * Wraps one location's list of collectibles with a display name, location key and reward list.
 * Progress comes from each item's owned count measured against its needed quantity. The enumerator
 * and indexer read the list in its given order, which CollectibleCollectionCell relies on to pair
 * buttons with items. WouldCollectionBeCompletedBy tests completion against hypothetical prizes
 * without changing ownership.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
	public class CollectibleCollection : IEnumerable<Collectible>
	{
        public LocationKey LocationKey { get; private set; }
        public string Name { get; private set; }
        IList<Collectible> AllCollectibles { get; set; }
        public IList<Reward> Rewards { get; set; }

        public CollectibleCollection(string name, LocationKey locationKey, IList<Collectible> allCollectibles, IList<Reward> rewards)
        {
            Name = name;
            LocationKey = locationKey;
            AllCollectibles = allCollectibles;
            Rewards = rewards;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count {
            get { return AllCollectibles.Count; }
        }

        /// <summary>
        /// Counts items with at least one copy, not the copies themselves.
        /// </summary>
        public int GetOwnedCount() {
            return AllCollectibles.Count(c => c.IsOwned());
        }

        /// <summary>
        /// Sum of the needed quantities: items needing 3 and 2 give 5.
        /// </summary>
        public int GetTotalQuantityCount() {
            int count = 0;
            for (int i = 0; i < AllCollectibles.Count; i++) {
                count += AllCollectibles[i].GetQuantityNeededForCollection();
            }
            return count;
        }

        /// <summary>
        /// Each item contributes at most its needed quantity, so surplus copies do not raise
        /// progress. Owning 5 of 3 and 1 of 2 gives 3 + 1 = 4.
        /// </summary>
        public int GetOwnedCountTowardsProgress() {
            int count = 0;
            for (int i = 0; i < AllCollectibles.Count; i++) {
                count += UnityEngine.Mathf.Min(AllCollectibles[i].OwnedCount(), AllCollectibles[i].GetQuantityNeededForCollection());
            }
            return count;
        }

        /// <summary>
        /// A new set is built on every read.
        /// </summary>
        public HashSet<string> UnownedCollectibleCommodityKeys {
        	get {
		        var setOfKeysOfCommoditiesWeHaventEarnedYet = new HashSet<string>();
		        foreach (var collectible in AllCollectibles) {
			        if (!collectible.IsOwned()) {
				        setOfKeysOfCommoditiesWeHaventEarnedYet.Add(collectible.Key);
			        }
		        }

		        return setOfKeysOfCommoditiesWeHaventEarnedYet;
		    }
        }

        public bool IsComplete {
            get {
                // An empty collection counts as complete.
                foreach (var collectible in AllCollectibles) {
                    if (!IsCollectibleComplete(collectible)) {
                        return false;
                    }
                }

                return true;
            }
        }

        public Collectible this[int index] {
            get { return AllCollectibles[index]; }
        }

        /// <summary> Determines whether this collection WOULD be completed IF a list of prizes were gained
        /// </summary> <param name="prizes">The prizes to add up to the totals</param>
        public bool WouldCollectionBeCompletedBy(List<Prize> prizes) {
            // Prize quantities are tallied per commodity key. The check below ignores prizes whose
            // keys match no collectible.
            var ownedCommodities = new DictionaryCounter<string>();
            foreach (var prize in prizes) {
                ownedCommodities.Increment(prize.CommodityKey, prize.Quantity);
            }

            foreach (var collectible in AllCollectibles) {
                // Owned copies are added to any prize amount for the same key. Needing 3, owning 1
                // and winning 2 gives a total of 3, which passes.
                ownedCommodities.Increment(collectible.Key, collectible.OwnedCount());
                int countNeeded = collectible.GetQuantityNeededForCollection();
                if (ownedCommodities[collectible.Key] < countNeeded) {
                    // Fails on the first item that is still short.
                    return false;
                }
            }
            return true;
        }

        public IEnumerator<Collectible> GetEnumerator() {
            return AllCollectibles.GetEnumerator();
        }

        private bool IsCollectibleComplete(Collectible collectible) {
            var countNeeded = collectible.GetQuantityNeededForCollection();
            return collectible.OwnedCount() >= countNeeded;
        }
	}
}
