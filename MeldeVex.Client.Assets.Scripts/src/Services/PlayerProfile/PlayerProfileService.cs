/*
 * Keeps the local player's profile in memory and in a disk cache, and fetches other players'
 * profiles, owned frames, equipped vanity items and VIP statuses over queued high-priority network
 * requests. Each response lands in an in-memory dictionary keyed by user id and is read back later
 * by the synchronous cached getters. Equip requests change local vanity state only after the
 * server reports no error, and every such change is saved to disk and announced with a domain
 * event. Domain events for logout, user info changes and avatar image changes keep the local
 * profile in sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.Social;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;

namespace MeldeVex.Client.Assets.Scripts.Services.PlayerProfile
{
	public class PlayerProfileService : Singleton<PlayerProfileService>, IDomainEventHandler, IDomainEventHandler<UserInfoUpdatedEvent>, IDomainEventHandler<UserAvatarBinaryChangedEvent>, IDomainEventHandler<UserLoggedOutEvent>
	{
		private GetPlayerProfileResponse _localPlayerProfile;

		/// <summary>
		/// Obsoleted as an error, so a direct `new` does not compile; the constructor loads any
		/// persisted profile (possibly null) and registers for domain events before any handler can
		/// run.
		/// </summary>
		[Obsolete("Use instance property to access singleton", true)]
		public PlayerProfileService()
		{
			_localPlayerProfile = DiskBasedCache.Get<GetPlayerProfileResponse>(WheelCacheKeys.PlayerProfile);
			UsersPlayerProfilesCache = new Dictionary<int, GetPlayerProfileResponse>();
			PlayerOwnedFramesCache = new Dictionary<int, Dictionary<VanityFrame, DateTime>>();
			VipStatusesCache = new Dictionary<int, bool>();
			DomainEvents.RegisterDomainEventHandler(this);
		}

		public EditNamePopupShowedTimes LocalEditNamePopupShowedTimes
		{
			// Created and stored on first read, so the getter never returns null.
			get { return DiskBasedCache.GetOrCreate(WheelCacheKeys.EditNamePopupShowedTimes, () => new EditNamePopupShowedTimes()); }
			set { DiskBasedCache.Set(WheelCacheKeys.EditNamePopupShowedTimes, value); }
		}

		public void SaveDisplayName(string displayName)
		{
			// Throws if no profile has been loaded yet, because the display name is written into
			// the cached profile before it is saved.
			_localPlayerProfile.Player.DisplayName = displayName;
			SaveLocalPlayerProfile();
		}

		public GetPlayerProfileResponse LocalPlayerProfile
		{
			get
			{
				if (_localPlayerProfile != null)
				{
					// Each read replaces the profile's stats with the stats service's current
					// copy, so callers see live stats rather than the ones that were saved with
					// the profile.
					_localPlayerProfile.UserStats = UserStatsService.Instance.DeviceUserDtoStats;
				}

				return _localPlayerProfile;
			}

			private set
			{
				_localPlayerProfile = value;
				// Assigning null also goes through the save, which overwrites the disk copy with
				// null.
				SaveLocalPlayerProfile();
			}
		}

		//user caches
		private Dictionary<int, GetPlayerProfileResponse> UsersPlayerProfilesCache { get; set; }
		private Dictionary<int, Dictionary<VanityFrame, DateTime>> PlayerOwnedFramesCache { get; set; }
		private Dictionary<int, bool> VipStatusesCache { get; set; }

		private void SaveLocalPlayerProfile()
		{
			DiskBasedCache.Set(WheelCacheKeys.PlayerProfile, _localPlayerProfile);
		}

		public VanityFrame EquippedVanityFrame
		{
			get
			{
				return _localPlayerProfile == null || _localPlayerProfile.Player == null || _localPlayerProfile.Player.VanityItems == null
					? null
					: _localPlayerProfile.Player.VanityItems.ToVanityFrame();
			}
			// Keeps the current avatar key and replaces only the frame key.
			private set
			{
				var vanityFrameKey = value == null ? null : value.Key;
				UpdatePlayerVanityItems(vanityFrameKey, DefaultAvatarKey);
			}
		}

		public string DefaultAvatarKey
		{
			get
			{
				return _localPlayerProfile == null || _localPlayerProfile.Player == null || _localPlayerProfile.Player.VanityItems == null
					? string.Empty
					: _localPlayerProfile.Player.VanityItems.AvatarKey;
			}
			// Keeps the currently equipped frame key and replaces only the avatar key.
			private set
			{
				var vanityFrameKey = EquippedVanityFrame != null ? EquippedVanityFrame.Key : null;
				UpdatePlayerVanityItems(vanityFrameKey, value);
			}
		}

		private void UpdatePlayerVanityItems(string vanityFrameCommodityKey, string defaultAvatarId)
		{
			// Replaces the whole VanityItems object rather than mutating it, so any holder of the
			// old instance keeps the previous values.
			_localPlayerProfile.Player.VanityItems = new VanityItems
			{
				VanityFrameCommodityKey = vanityFrameCommodityKey,
				AvatarKey = defaultAvatarId
			};

			SaveLocalPlayerProfile();
			DomainEvents.Raise(new EquippedVanityItemsEvent(_localPlayerProfile.Player.VanityItems));
		}

		public string GetPlayerPictureUrl(BasePlayer player)
		{
			// A configured URL for the player's avatar key wins over PictureUrl; an unknown key
			// that yields an empty URL falls back to PictureUrl.
			if (player.VanityItems != null
			    && !String.IsNullOrEmpty(player.VanityItems.AvatarKey))
			{
				var avatarUrl = GameConfigurations.PlayerProfile.DefaultAvatarUrl(player.VanityItems.AvatarKey);
				if (!String.IsNullOrEmpty(avatarUrl))
				{
					return avatarUrl;
				}

			}

			return player.PictureUrl;
		}

		public string GetPlayerPictureUrl(string defaultAvatarKey, BasePlayer fallBack)
		{
			var avatarUrl = GameConfigurations.PlayerProfile.DefaultAvatarUrl(defaultAvatarKey);
			if (!String.IsNullOrEmpty(avatarUrl))
			{
				return avatarUrl;
			}
			else
			{
				return fallBack.PictureUrl;
			}
             
		}

		public Location GetLocationForLocalPlayer()
		{
			var playerLevel = AchievementService.Instance.AchievementData.Level;
			return GetLocationForLevel(playerLevel);
		}

		/// <summary>
		/// Returns the first world-tour location whose inclusive range holds the level. For ranges
		/// 1–10 and 11–20, level 10 picks the first and level 25 matches none, so it gets the last
		/// location.
		/// </summary>
		public Location GetLocationForLevel(int level)
		{
			var validLocations = LocationService.Instance.GetLocations(worldTourOnly:true);

			foreach (var location in validLocations)
			{
				if (location.LevelRangeStart <= level
				    && level <= location.LevelRangeEnd)
				{
					return location;
				}
			}
			return validLocations.Last();
		}

		public void GetPlayerProfile(int userId, Action<GetPlayerProfileResponse, Error> callback, bool showAlertOnError = true)
		{
			var working = WheelNetworkRequestFactory.GetPlayerProfile(userId, (response) =>
			{
				// The alert is suppressed on request, but the error still reaches the callback.
				if (response.Error != null && showAlertOnError)
				{
					WoFDebug.LogCommonError(response.Error);

					AlertService.Instance.AlertGenericNetworkError(response.Error);
				}

				// Only the device user's response updates stats and the persisted local profile.
				if (response.Data != null && UserService.Instance.DeviceUserDtoId == userId)
				{
					UserStatsService.Instance.LoadedUserStats(userId, response.Data.UserStats, response.Data.UserDailyStats);
					LocalPlayerProfile = response.Data;
				}

				// Stored even when Data is null, so a failed fetch replaces an earlier cached
				// profile for that user with null.
				UsersPlayerProfilesCache[userId] = response.Data;

				callback.SafeCall(response.Data, response.Error);
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(working);
		}

		public void GetPlayerProfile(Action<GetPlayerProfileResponse, Error> callback)
		{
			GetPlayerProfile(UserService.Instance.DeviceUserDtoId, callback, true);
		}

		public GetPlayerProfileResponse GetPlayerProfileCached(int userId)
		{
			// An unknown user id yields null, because the default pair has a null value.
			return UsersPlayerProfilesCache.FirstOrDefault(kvp => kvp.Key == userId).Value;
		}

		public void GetPlayerProfileCached(Action<GetPlayerProfileResponse, Error> callback)
		{
			// Uses the in-memory profile when one exists; otherwise it fetches the device user's
			// profile with error alerts on.
			if (LocalPlayerProfile != null)
			{
				callback(LocalPlayerProfile, null);
			}
			else
			{
				GetPlayerProfile(callback);
			}
		}

		public void GetOwnedVanityItems(int userId, Action<Dictionary<VanityFrame, DateTime>, Error> callback)
		{
			var working = WheelNetworkRequestFactory.GetUserInventory(userId, response =>
			{
				// Errors are only logged here; the code below still runs and caches an empty map
				// for the user.
				if (response.Error != null)
				{
					WoFDebug.LogCommonError(response.Error);
				}

				var dictionary = new Dictionary<VanityFrame, DateTime>();
				if (response.Data != null)
				{
					var items = new InventoryItems<UserInventoryLineItemDto>(response.Data.OwnedItems);
					var vanityFramesMap = items.VanityFrames;

					foreach (var vanityFrameKVP in vanityFramesMap)
					{
						// Keys that do not resolve to a VanityFrame commodity are skipped; each
						// kept frame maps to its inventory line's Modified time.
						var vanityFrame = InventoryService.Instance.FindCommodity(vanityFrameKVP.Key) as VanityFrame;
						if (vanityFrame != null)
						{
							dictionary.Add(vanityFrame, vanityFrameKVP.Value.Modified);
						}
					}
				}

				PlayerOwnedFramesCache[userId] = dictionary;
				callback.SafeCall(dictionary, response.Error);
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(working);
		}

		public Dictionary<VanityFrame, DateTime> GetOwnedVanityItemsCached (int userId)
		{
			return PlayerOwnedFramesCache.FirstOrDefault(kvp => kvp.Key == userId).Value;
		}
		
		public void GetEquippedVanityItems(int[] userIds, Action<GetVanityItemsResponse, Error> callback)
		{
			// Nothing is cached here; a response without data passes null to the callback along
			// with any error.
			var working = WheelNetworkRequestFactory.GetEquippedVanityItems(userIds, (response) =>
			{
				GetVanityItemsResponse userVanityFrames = null;

				if (response.Data != null)
				{
					userVanityFrames = response.Data;
				}

				if (callback != null)
				{
					callback(userVanityFrames, response.Error);
				}
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(working);
		}
		
		public void RefreshVipStatuses()
		{
			List<int> userIds = new List<int>();
			// Needs a loaded local profile. A user who is both a friend and a suggested friend is
			// listed twice.
			userIds.Add(LocalPlayerProfile.Player.UserId);
			
			foreach (var friend in FriendsService.Instance.Friends)
			{
				userIds.Add(friend.BasePlayer.UserId);
			}
			
			foreach (var suggestedFriend in FriendsService.Instance.SuggestedFriends)
			{
				userIds.Add(suggestedFriend.BasePlayer.UserId);
			}
			
			GetVipStatuses(userIds.ToArray(), () => WoFDebug.Log("V.I.P. Stats List has been updated"));
		}

		private void GetVipStatuses(int[] userIds, Action callback)
		{
			var working = WheelNetworkRequestFactory.GetVipStatuses(userIds, (response) =>
			{
				// Statuses are merged, so users missing from the response keep their earlier
				// cached value; the event is raised only when at least one status arrives.
				if (response != null 
				    && response.IsSuccess
			        && response.Data != null 
			        && !response.Data.VipStatuses.IsNullOrEmpty())
				{
					foreach (var kvp in response.Data.VipStatuses)
					{
						VipStatusesCache[kvp.Key] = kvp.Value;
					}
					
					DomainEvents.Raise(new UpdatedVipStatusesEvent());
				}
				
				// Runs whether or not the request succeeded.
				callback.SafeCall();
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(working);
		}

		public bool GetVipStatus(int userId)
		{
			// Users with no fetched status count as non-VIP.
			return VipStatusesCache.GetValueOrDefault(userId, false);
		}
		
		public void EquipVanityItems(string vanityFrameCommodityKey, Action<Error> callback = null)
		{
			var frame = InventoryService.Instance.FindCommodity(vanityFrameCommodityKey) as VanityFrame;
			EquipVanityItems(frame, callback);
		}

		public void EquipVanityItems(VanityFrame frame, Action<Error> callback = null)
		{
			// Checks run in order: connectivity, then a frame that resolves (a key that is not a
			// VanityFrame gives null and the ownership error), then a no-op success when that
			// frame is already equipped, which sends no request.
			if (!NetworkService.HasNetworkConnectivity)
			{
				callback.SafeCall(Errors.General.NetworkingError);
				return;
			}

			if (frame == null)
			{
				callback.SafeCall(Errors.Vanity.CannotEquipItemOwnership);
				return;
			}

			//check if already equipped
			if (EquippedVanityFrame != null
			    && EquippedVanityFrame.Key == frame.Key)
			{
				callback.SafeCall(null);
				return;
			}

			// The request carries only the frame key; locally the setter keeps the current avatar
			// key.
			var request = new EquipVanityItemsRequest {VanityFrame = frame.Key};
			var working = WheelNetworkRequestFactory.EquipVanityItems(request, (response) => 
			{
				if (response.Error == null)
				{
					EquippedVanityFrame = frame;
					// Runs only after the server accepts the equip.
					frame.MarkAsOld();
				}
				callback.SafeCall(response.Error);
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(working);
		}

		public void EquipAvatar(string avatarKey, Action<Error> callback = null)
		{
			if (!NetworkService.HasNetworkConnectivity)
			{
				callback.SafeCall(Errors.General.NetworkingError);
				return;
			}

			//check if already equipped
			if (LocalPlayerProfile.Player.VanityItems != null
			    && LocalPlayerProfile.Player.VanityItems.AvatarKey == avatarKey)
			{
				callback.SafeCall(null);
				return;
			}

			var request = new EquipVanityItemsRequest {AvatarKey = avatarKey};
			var working = WheelNetworkRequestFactory.EquipVanityItems(request, (response) =>
			{
				if (response.Error == null)
				{
					// The setter keeps the equipped frame, saves the profile and raises the
					// equipped-items event.
					DefaultAvatarKey = avatarKey;
				}
				callback.SafeCall(response.Error);
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(working);
		}

		public void AssignRandomDefaultAvatar()
		{
			// Picks at random from the configured starting avatars and sends the equip request
			// with no callback.
			var avatarKey = GameConfigurations.PlayerProfile.StartingAvatars.GetRandomElement();
			EquipAvatar(avatarKey);
		}

		public void ReplaceEmptyVanityFrameToRandomDefaultFrame()
		{
			if (EquippedVanityFrame == null)
			{
				// Owned frames are all vanity frames minus the unowned ones; nothing happens if
				// the player owns none or already has a frame equipped.
				var vanityFrames = InventoryService.Instance.VanityFrames.Except(InventoryService.Instance.UnownedVanityFrames).ToList();
				if (!vanityFrames.IsNullOrEmpty())
				{
					var frameKey = vanityFrames.GetRandomElement().Key;
					EquipVanityItems(frameKey);
				}
			}
		}

		//---------------
		// Event Handling 
		void Reset()
		{
			LocalPlayerProfile = null;
		}

		public void Handle(UserLoggedOutEvent evt)
		{
			// Closes the profile view before clearing the profile, then Reset writes null to the
			// disk cache.
			PlayerProfileManager.Instance.ClosePlayerProfile();
			Reset();
		}
		
		public void Handle(UserInfoUpdatedEvent evt)
		{
 			// Writes and saves only when the name differs from the user's display name.
 			if (LocalPlayerProfile != null && LocalPlayerProfile.Player.DisplayName != evt.User.GetDisplayName())
			{
				LocalPlayerProfile.Player.DisplayName = evt.User.GetDisplayName();
				SaveLocalPlayerProfile();
			}
		}

		public void Handle(UserAvatarBinaryChangedEvent evt)
		{

			if (LocalPlayerProfile == null)
				return;

			// Null avatar data clears both the cached picture and the URL. These changes are not
			// saved to disk here, so they persist only if a later save runs.
			if (evt.AvatarData == null)
			{
				LocalPlayerProfile.Player.CachedProfilePicture = null;
				LocalPlayerProfile.Player.PictureUrl = null;
			}
			else
			{
				LocalPlayerProfile.Player.CachedProfilePicture = evt.AvatarData;
			}
                        
		}
	}
}
