/*
 * Keeps the client's regular and special location lists and answers lookups against them. The
 * constructor seeds both lists from the disk cache. RefreshLocationList replaces them with the
 * server's data, and every assignment through the private setters writes the new value back to the
 * cache. Lookups filter by the player's current achievement level unless locked entries are
 * allowed. On logout both lists are set to null through the same setters, which also overwrites
 * the cached copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Locations
{
    /// <summary>
    /// Registered for UserLoggedOutEvent in its own constructor, so the single instance clears
    /// itself whenever that event is raised.
    /// </summary>
    public class LocationService : Singleton<LocationService>, IDomainEventHandler, IDomainEventHandler<UserLoggedOutEvent>
    {
        private List<Location> _locations;
        private List<SpecialLocation> _specialLocations;

        /// <summary>
        /// Marking this obsolete with error set to true makes direct construction a compile error
        /// for callers, so the instance is reached through the singleton.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public LocationService()
        {
            var cachedLocations = DiskBasedCache.Get<GetLocationsResponse>(WheelCacheKeys.Locations);
            _locations = cachedLocations != null ? cachedLocations.Locations : new List<Location>();

            // The special list is cached as a separate response object that has only
            // SpecialLocations filled, so it is read back from its own key.
            cachedLocations = DiskBasedCache.Get<GetLocationsResponse>(WheelCacheKeys.SpecialLocations);
            _specialLocations = cachedLocations != null ? cachedLocations.SpecialLocations : new List<SpecialLocation>();

            DomainEvents.RegisterDomainEventHandler<UserLoggedOutEvent>(this);
        }

        private List<Location> Locations
        {
            get { return _locations; }
            // Assigning here also persists the value and raises LocationListUpdated, even when the
            // value is null, as Reset does.
            set
            {
                _locations = value;
                DiskBasedCache.Set(WheelCacheKeys.Locations, new GetLocationsResponse { Locations = _locations });

                DomainEvents.Raise(new LocationListUpdated(_locations));
            }
        }

		private bool IsSpecialLocationEnabled
		{
			get
			{
				return GameConfigurations.SpecialLocation.Enabled;
			}
		}

        private List<SpecialLocation> SpecialLocations
        {
            get { return _specialLocations; }
            // Unlike Locations, this setter raises no event.
            set
            {
                _specialLocations = value;
                DiskBasedCache.Set(WheelCacheKeys.SpecialLocations, new GetLocationsResponse { SpecialLocations = _specialLocations });
            }
        }

        public void RefreshLocationList(Action<Error> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
			WoFDebug.LogFormatted(">>>>>>>>>>>>>>>>>> refreshing list of locations");
			var request = WheelNetworkRequestFactory.GetLocations(
                response =>
                {
                    if (response.Data != null)
                    {
						WoFDebug.LogFormatted(">>>>>>>>>>>>>>>>>> got new list of locations with {0} elements", response.Data.Locations.Count);
                        // Locations is assigned before SpecialLocations, so LocationListUpdated
                        // handlers still see the previous special list.
                        Locations = response.Data.Locations;
                        SpecialLocations = response.Data.SpecialLocations;
                    }
					else
					{
						WoFDebug.LogFormatted(">>>>>>>>>>>>>>>>>> got new NULL list of locations. Error: {0}", response.Error);
					}

					// The callback runs in both branches and receives the response's error, which
					// lets the caller tell success from failure.
					CoEx.SafeCall(callback, response.Error);
                },
                priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Both lists are searched in order, regular first. With allowLocked false and player level
        /// 5, a special location with LevelRequirement 7 is skipped.
        /// </summary>
        public Location GetLocation(LocationKey locationKey, bool allowLocked = true)
        {
            var playerLevel = Achievements.AchievementService.Instance.AchievementData.Level;

            var location = Locations != null ? Locations.FirstOrDefault(l => l.Key == locationKey && (allowLocked || l.IsOwned(playerLevel))) : null;

            if (location == null && SpecialLocations != null)
            {
                location = SpecialLocations.FirstOrDefault(l => l.Key == locationKey && (allowLocked || l.LevelRequirement <= playerLevel));
            }

            // Falls back to the first regular location, so this throws if Locations is empty and
            // returns null only when Locations is null.
            return location ?? (Locations != null ? Locations.First() : null);
        }

        /// <summary>
        /// Unlike the key overload, this searches special locations only while the special-location
        /// feature is enabled. It has no fallback, so an unknown id yields null.
        /// </summary>
        public Location GetLocation(int locationId, bool allowLocked = true)
        {
            var playerLevel = Achievements.AchievementService.Instance.AchievementData.Level;
            Location location = null;
            if (Locations != null)
            {
                location = Locations.Find(l => l.Id == locationId && (allowLocked || l.IsOwned(playerLevel)));
            }

			if (location == null && IsSpecialLocationEnabled && SpecialLocations != null)
            {
                location = SpecialLocations.Find(l => l.Id == locationId && (allowLocked || l.LevelRequirement <= playerLevel));
            }

            return location;
        }

        public int GetLocationIdForKey(LocationKey key)
        {
            WoFDebug.Assert(key != null, "LocationKey shouldn't be null!!!");
            // Because the key overload falls back to the first regular location, an unknown key
            // resolves to that location's id whenever the regular list is not empty.
            var location = GetLocation(key);
            WoFDebug.Assert(location != null, "Location doesn't exist for key " + key.Value);
            return location.Id;
        }

        public LocationKey GetLocationKeyForId(int locationId)
        {
            // The id overload has no fallback, so an unknown id leaves location null here.
            var location = GetLocation(locationId);
            WoFDebug.Assert(location != null, "Location doesn't exist for id " + locationId);
            return location.Key;
        }

        /// <summary>
        /// With worldTourOnly false, the cached list itself is returned rather than a copy, so
        /// callers share it.
        /// </summary>
        public List<Location> GetLocations(bool worldTourOnly = true)
        {
            if (Locations.IsNullOrEmpty())
            {
                return new List<Location>();
            }

            if (!worldTourOnly)
            {
                return Locations;
            }

            var worldTourLocations = new List<Location>();
            foreach (var location in Locations)
            {
                // A location counts as world tour only if both level bounds are nonzero. Start 1
                // and end 10 is kept, but start 0 and end 10 is dropped.
                if (location.LevelRangeEnd != 0 && location.LevelRangeStart != 0)
                {
                    worldTourLocations.Add(location);
                }
            }
            return worldTourLocations;
        }

        public List<SpecialLocation> GetSpecialLocations()
        {
            var playerLevel = Achievements.AchievementService.Instance.AchievementData.Level;

            // Returns null rather than an empty list when there are no special locations.
            return SpecialLocations.IsNullOrEmpty() ? null : SpecialLocations.FindAll(s => s.LevelRequirement <= playerLevel);
        }

        public SpecialLocation GetSpecialLocation()
        {
            var playerLevel = Achievements.AchievementService.Instance.AchievementData.Level;

            // Picks the first special location in list order that is unlocked for the player's
            // level and not expired.
            return SpecialLocations.IsNullOrEmpty() ? null : SpecialLocations.Find(s => s.LevelRequirement <= playerLevel && !s.IsExpired);
        }

        public SpecialLocation GetSpecialLocation(LocationKey locationKey)
        {
            // Matches on key only, with no level or expiry check.
            return SpecialLocations.IsNullOrEmpty() ? null : SpecialLocations.Find(s => s.Key == locationKey);
        }

        private void Reset()
        {
            Locations = null;
            SpecialLocations = null;
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }
    }
}
