/*
 * Shared helper for collection reward data: it reads a location's completion count from the device
 * user's stats, works out the current tier from it, and fetches passport textures through
 * LocationAssetHelper. It also gives a fallback display name when there is no passport location.
 */
using System;
using System.Linq;
using System.Timers;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CollectionRewardsHelper : Singleton<CollectionRewardsHelper>
    {
        private const string MissingPassportName = "Coming Soon!";

        /// <summary>
        /// Marked obsolete with error set to true, so calling this constructor directly fails to
        /// compile and the instance must be reached through the singleton.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public CollectionRewardsHelper() { }

        #region public methods

        public void GetLocationPassport(Location location, LocationAssetHelper.LocationAssetFetchDelegate<Texture, LocationKey> onFinished)
        {
            Singleton<LocationAssetHelper>.Instance.GetLocationPassport(location.LocationKeyOrNull(), onFinished);
        }

        public int GetNumberCompletions(LocationKey locationKey)
        {
            // The completion count is the stat recorded for redeeming this location's collection,
            // cast to int.
            return (int)Singleton<UserStatsService>.Instance.DeviceUserDtoStats.GetStat(WheelStats.RedeemCollectionFor(locationKey));
        }

        public string GetPassportLocationName(Location location)
        {
            return location == null ? MissingPassportName : location.Name;
        }

        public int GetCurrentCollectionTier(LocationKey locationKey)
        {
            int completions = GetNumberCompletions(locationKey);
            
            // we can earn a max of 3 souvenirs per destination
            return Math.Min(completions, 2);
        }

        #endregion
    }
}
