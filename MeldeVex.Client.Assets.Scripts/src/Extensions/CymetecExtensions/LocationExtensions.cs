/*
 * Answers questions about world-tour locations: whether the player's level has reached one,
 * whether it can be played, how many level nodes it spans, and its collectible progress. Several
 * methods read shared singleton state, namely the achievement level, the player profile's
 * level-to-location mapping, the inventory's collectible collections and the location service's
 * special list. Their answers therefore change as that state does.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
	public static class LocationExtensions
	{
	    public static bool IsOwned(this Location location, int currentLevel)
	    {
	        // A location is owned once the level reaches its first level. For example,
	        // LevelRangeStart 10 is owned at level 10 and above.
	        var firstLevelOfLocation = location.LevelRangeStart;
            return firstLevelOfLocation <= currentLevel;
	    }

	    /// <summary>
	    /// Applies the same test as the overload above, using the current level from
	    /// AchievementService.
	    /// </summary>
	    public static bool IsOwned(this Location location)
	    {
	        var achievementStatus = TorneVik.Common.Singleton<AchievementService>.Instance.AchievementData;
	        var currentLevel = achievementStatus.Level;
	        return location.LevelRangeStart <= currentLevel;
	    }

	    public static bool IsPlayable(this Location location)
	    {
	        var achievementStatus = TorneVik.Common.Singleton<AchievementService>.Instance.AchievementData;
	        var currentLevel = achievementStatus.Level;

	        // A Tutorial location is not playable once the location for the player's current level is no longer the Tutorial
	        if ((location.IsTutorial()) && TorneVik.Common.Singleton<PlayerProfileService>.Instance.GetLocationForLevel(currentLevel).Key != LocationKey.Tutorial)
	        {
	            return false;
	        }
            
	        // Non-tutorial locations, and the tutorial while it is still the current level's
	        // location, fall back to the ownership test.
	        return location.IsOwned();
	    }

		public static bool IsTutorial(this Location location)
		{
			return location.Key == LocationKey.Tutorial;
		}

        public static LocationKey LocationKeyOrNull(this Location location)
	    {
	        return location == null ? null : location.Key;
	    }

	    public static Location LocationOrNull(this LocationInfo locationInfo)
	    {
	        return locationInfo == null ? null : locationInfo.Location;
	    }

        public static int GetLevelNodeCount(this Location location)
	    {
	        // Without this, a start and end of 0 would give 1. For example, a range of 5 to 9
	        // gives 5 nodes.
	        if (location.LevelRangeStart == 0 && location.LevelRangeEnd == 0) return 0; // Edge case for Tutorial
	        return (location.LevelRangeEnd - location.LevelRangeStart) + 1;
	    }

	    public static string GetCollectionProgressText(this LocationInfo info)
	    {
	        // The counts come from the inventory's collection for this location key, and
	        // UISettings formats them.
	        CollectibleCollection collection = TorneVik.Common.Singleton<InventoryManager>.Instance.GetCollectibleCollection(info.Location.Key);

	        return UISettings.CollectibleCollection.GetCollectionProgressText(collection.GetOwnedCountTowardsProgress(), collection.GetTotalQuantityCount());
	    }

        public static bool IsCollectionCompletted(this LocationInfo info)
        {
            CollectibleCollection collection = TorneVik.Common.Singleton<InventoryManager>.Instance.GetCollectibleCollection(info.Location.Key);

            return collection.IsComplete;
        }

        public static bool IsSpecialLocation(this Location location)
        {
            List<SpecialLocation> specialLocations = TorneVik.Common.Singleton<LocationService>.Instance.GetSpecialLocations();

            // Locations are matched by Id, not by reference, and a null special list means not
            // special.
            return specialLocations != null && specialLocations.Exists(l => l.Id == location.Id);
        }

	    public static string GetMetadataItem(this Location location, string metadataKey)
	    {
	        // Returns null when the location has no metadata or the key is absent.
	        if (location.Metadata == null)
	            return null;
            string value;
	        return location.Metadata.TryGetValue(metadataKey, out value) ? value : null;
	    }
	}
}
