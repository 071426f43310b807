/*
 * Builds LocationInfo wrappers and collectible collections from the location and inventory data
 * held by the LocationService and InventoryService singletons. Every level-based query goes
 * through GetAvailableLocations, which orders locations by the start of their level range. Each
 * level lookup scans that ordered list and falls back to its last entry when no range matches. The
 * single-location overloads fetch one location and wrap it, yielding null when none is found.
 * GetCollectibleCollection pairs a location's possible collectibles with its rewards, resolving
 * each reward's commodity key.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.CollectiblePrizes;
using MeldeVex.Common.Models.Commodity;
using MeldeVex.Common.Models.Locations;
using System;
using System.Collections.Generic;
using TorneVik.Common;
using System.Linq;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class InventoryManager : Singleton<InventoryManager>
    {
        /// <summary>
        /// Passing true to Obsolete makes any direct construction a compile error, so callers have
        /// to go through the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public InventoryManager()
        { }

        public List<LocationInfo> GetAvailableLocations(bool includeTutorial = false)
        {
            var allLocationInfos = new List<LocationInfo>();
            var locations = LocationService.Instance.GetLocations();
            // Ascending LevelRangeStart order puts locations in level order, which the level
            // lookups and the "next location" step rely on.
            locations.Sort((a, b) => a.LevelRangeStart.CompareTo(b.LevelRangeStart));
            foreach (var location in locations)
            {
                // The tutorial is dropped unless requested; the level lookups pass true so the
                // tutorial's range can still match.
                if (!includeTutorial && location.Key == LocationKey.Tutorial) continue;
                allLocationInfos.Add(GetLocationInfo(location));
            }
            return allLocationInfos;
        }

        public LocationInfo GetLocationForLevel(int level)
        {
            var locationInfos = GetAvailableLocations(true);
            for (int i = 0; i < locationInfos.Count; i++)
            {
                var locInfo = locationInfos[i];
                // Both bounds are inclusive, so with ranges 1-10 and 11-20, level 10 matches the
                // first and level 11 the second.
                if (locInfo.Location.LevelRangeStart <= level && level <= locInfo.Location.LevelRangeEnd) return locInfo;
            }
            // A level outside every range, such as 25 in the example above, gets the last
            // location; an empty list gives null.
            return locationInfos.LastOrDefault();
        }

        public LocationInfo GetNextLocationForLevel(int level)
        {
            var locationInfos = GetAvailableLocations(true);
            for (int i = 0; i < locationInfos.Count; i++)
            {
                var locInfo = locationInfos[i];
                if (locInfo.Location.LevelRangeStart <= level && level <= locInfo.Location.LevelRangeEnd)
                {
                    int nextNdx = i + 1;
                    // When the matched location is last, the same location is returned rather than
                    // null, which GetNextLocationForLocationOrNullIfLast depends on.
                    return nextNdx >= locationInfos.Count ? locationInfos.LastOrDefault() : locationInfos[nextNdx];
                }
            }
            return locationInfos.LastOrDefault();
        }

        public LocationInfo GetNextLocationForLocation(Location location)
        {
            // The location's own range start is used as the level, so the match is this location
            // and the result is the entry after it.
            return GetNextLocationForLevel(location.LevelRangeStart);
        }

        public LocationInfo GetNextLocationForLocationOrNullIfLast(Location location)
        {
            var locInfo = GetNextLocationForLocation(location);
            // A "next" location with the same Id means the input was already last, so null is
            // returned instead.
            return locInfo != null && locInfo.Location.Id != location.Id ? locInfo : null;
        }

        public LocationInfo GetLocationInfo(int locationId)
        {
            LocationService locationService = LocationService.Instance;
            Location location = locationService.GetLocation(locationId);
            return GetLocationInfo(location);
        }

        public LocationInfo GetLocationInfo(LocationKey locationKey)
        {
            LocationService locationService = LocationService.Instance;
            Location location = locationService.GetLocation(locationKey);
            return GetLocationInfo(location);
        }

        private static LocationInfo GetLocationInfo(Location location)
        {
            if (location == null)
                return null;

            return new LocationInfo(location);
        }

        public CollectibleCollection GetCollectibleCollection(LocationKey locationKey)
        {
            var inventoryService = InventoryService.Instance;
            var commodities = inventoryService.GetAllPossibleCollectibles(locationKey);
            var locationRewards = inventoryService.GetRewardCollectionForLocation(locationKey);
            var rewards = new List<Reward>();
            var location = LocationService.Instance.GetLocation(locationKey);
            // A location with no reward collection still yields a collection, with an empty reward
            // list.
            if (locationRewards != null)
            {

                foreach (var reward in locationRewards.Rewards)
                {
                    var commodity = inventoryService.FindCommodity(reward.CommodityKey);
                    // Rewards whose commodity key resolves to no commodity are skipped rather than
                    // added with a null commodity.
                    if (commodity == null) continue;
                    rewards.Add(new Reward(commodity, reward.Quantity));
                }
            }
            return new CollectibleCollection(location.Name, locationKey, commodities, rewards);
        }
    }
}
