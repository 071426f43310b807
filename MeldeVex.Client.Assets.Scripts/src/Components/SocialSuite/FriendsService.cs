/*
 * Keeps the local player's social state in memory: friends, pending friend requests, suggested
 * friends, the block list, and other players' friend lists. Each fetch or change is built by
 * WheelNetworkRequestFactory and queued on WheelNetworkService, and its response callback updates
 * the stored lists. Most list updates then raise a domain event so listeners can redraw. Friends
 * and the block list are also written to DiskBasedCache, so earlier values are readable before the
 * first fetch returns. RefreshData goes through DataCacheHelper, which runs DoRefreshData to
 * refetch all four lists, and a UserLoggedOutEvent empties everything through Reset.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Social;
using TorneVik.Client.Services;
using TorneVik.Common;
using Errors = MeldeVex.Common.Constants.Errors;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class FriendsService : Singleton<FriendsService>, IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Freshness window in seconds handed to DataCacheHelper, which decides whether RefreshData
        /// actually runs DoRefreshData.
        /// </summary>
        private const float DataFreshnessTimeoutSeconds = 120f;

        #region Obsolete Hack

        /// <summary>
        /// Backing field for Friends. It stays null until the first read of Friends, which loads it
        /// from disk.
        /// </summary>
        private List<SocialFriend> _friends;
        private List<SuggestedFriend> _suggestedFriends;
        private List<BlockListItem> _blockList;

        /// <summary>
        /// The true flag turns any direct `new FriendsService()` into a compile error, so other
        /// code has to go through the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public FriendsService()
        {
            FriendRequests = new List<FriendRequest>();
            SuggestedFriends = new List<SuggestedFriend>();
            // DoRefreshData is the routine DataCacheHelper runs when a refresh goes ahead.
            DataCacheHelper = new DataCacheHelper(DataFreshnessTimeoutSeconds, DoRefreshData);
            UsersFriendsListsCache = new Dictionary<int, List<SocialFriend>>();
            // Seeds _blockList from disk before anything else reads BlockList, then queues a
            // server fetch of the block list.
            GetBlockList();
            // Registration makes Handle receive UserLoggedOutEvent, which clears all state.
            DomainEvents.RegisterDomainEventHandler(this);
        }        

        /// <summary>
        /// Only UpdateFriendRequests and Reset replace this list, and both raise
        /// FriendRequestsUpdatedEvent themselves. AcceptFriend edits the list in place.
        /// </summary>
        public List<FriendRequest> FriendRequests { get; private set; }

        public List<SocialFriend> Friends
        {
            // The first read loads the saved list from disk, or an empty list if none is saved, so
            // IsFriend works before any network fetch.
            get { return _friends ?? (_friends = DiskBasedCache.GetOrCreate(WheelCacheKeys.SocialSuite.FriendsList, () => new List<SocialFriend>())); }
            private set
            {
                // Every assignment sorts the list in place, saves it to disk, records an analytics
                // event and raises FriendsListUpdatedEvent. Even Reset and the removals in
                // DeleteFriend and BlockUser do all of this.
                _friends = value.ToEmptyIfNull();
                // CompareSocialFriends sorts by LastInteracted in descending order, so the most
                // recent contact comes first. For example, values 5 and 9 sort to 9, then 5.
                _friends.Sort((a, b) => CompareSocialFriends(a, b));

                DiskBasedCache.Set(WheelCacheKeys.SocialSuite.FriendsList, _friends);
                AnalyticsService.Instance.TrackFriendUpdated();
                DomainEvents.Raise(new FriendsListUpdatedEvent(_friends));
            }
        }

        public List<SuggestedFriend> SuggestedFriends
        {
            get { return _suggestedFriends; }
            private set
            {
                // Setting this list raises SuggestedFriendsListUpdatedEvent but does not save it
                // to disk, unlike Friends.
                _suggestedFriends = value.ToEmptyIfNull();
                DomainEvents.Raise(new SuggestedFriendsListUpdatedEvent(_suggestedFriends));
            }
        }

        public List<BlockListItem> BlockList
        {
            get { return _blockList; }
            private set
            {
                // Assigned as is, with no null check. SaveBlockList then writes it to disk and
                // raises BlockListUpdatedEvent.
                _blockList = value;
                SaveBlockList();
            }
        }

        #endregion

        private DataCacheHelper DataCacheHelper { get; set; }
        
        // Key = userId; Value = Players friend list
        private Dictionary<int, List<SocialFriend>> UsersFriendsListsCache { get; set; }

        public int MaxFriends
        {
            // Read from game configuration on every access, so a configuration change takes effect
            // on the next check.
            get { return GameConfigurations.SocialSuiteFriends.FriendCountLimit; }
        }

        /// <summary>
        /// forceRefreshNow and onComplete are passed straight to DataCacheHelper. Whether the four
        /// fetches run depends on that helper and the 120-second window.
        /// </summary>
        public void RefreshData(Action<Error> onComplete=null, bool forceRefreshNow=false)
        {
            DataCacheHelper.RefreshData(onComplete, forceRefreshNow);
        }

        private void DoRefreshData(CallbackCollector callbackCollector)
        {
            // All four requests are queued at once. Each completion is registered with the
            // collector through AddNetworkCallback, and the logging lambdas only record which list
            // finished.
            GetFriendList(callbackCollector.AddNetworkCallback<FriendshipsResponse>((response, error) => { WoFDebug.Log("Friend List has been updated"); }));
            GetFriendRequests(callbackCollector.AddNetworkCallback<FriendRequestsResponse>((response, error) => { WoFDebug.Log("Friend Requests List has been updated"); }));
            GetSuggestedFriendList(callbackCollector.AddNetworkCallback<SuggestedFriendsResponse>((response, error) => { WoFDebug.Log("Suggested Friend List has been updated"); }));
            // GetBlockList reloads the block list from disk before fetching, so between this call
            // and the response BlockList holds the saved copy.
            GetBlockList(callbackCollector.AddNetworkCallback<List<BlockListItem>>((response, error) => { WoFDebug.Log("Blocked Users List has been updated"); }));
        }

        public bool IsFriend(BasePlayer player)
        {
            // A null player counts as not a friend.
            return player != null ? IsFriend(player.UserId) : false;
        }

        public bool IsFriend(int userId)
        {
            // A linear scan of Friends, which triggers the lazy disk load on first use.
            return Friends.Exists(friend => friend.BasePlayer.UserId == userId);
        }

        public void InviteFriend(int userId, FriendRequestOrigin friendRequestOrigin, AnalyticModels.SocialSuiteInfo.FriendContext friendRequestContext, Action<Error> callback)
        {
            var req = WheelNetworkRequestFactory.InviteFriend(new FriendRequestInvite
            {
                RecipientUserId = userId,
                FriendRequestOrigin = friendRequestOrigin
            }, response =>
            {
                if (response.IsSuccess)
                {
                    AnalyticsService.Instance.TrackFriendList(userId, AnalyticModels.SocialSuiteInfo.Action.Add, friendRequestContext);
                    // The invite response is typed as a suggested-friends response. On success its
                    // list replaces SuggestedFriends, so the invited player can drop out of the
                    // suggestions.
                    UpdateSuggestedFriendList(response);
                }
                callback.SafeCall(response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);
        }

        public void AcceptFriend(int userId, Action<FriendRequestsResponse, Error> callback)
        {
            var acceptFriend = WheelNetworkRequestFactory.AcceptFriend(userId, response =>
            {
                var error = response.Error;
                if (response.IsSuccess)
                {
                    UpdateFriendRequests(response);
                    AddAcceptedFriend(userId);
                }
                else if (error.ErrorCode == Errors.Social.FriendRequestUpdateStateMismatch.ErrorCode)
                {
                    // RemoveAll returns the number removed, so the event is raised only when a
                    // request from that sender was actually in the list.
                    if (FriendRequests.RemoveAll(item => item.SenderUserId == userId) != 0)
                    {
                        DomainEvents.Raise(new FriendRequestsUpdatedEvent(FriendRequests));
                    }

                    AddAcceptedFriend(userId);

                    // Invalidating makes the next RefreshData refetch everything, since the local
                    // lists were patched by hand here.
                    DataCacheHelper.InvalidateCache();
                }

                callback.SafeCall(response.Data, error);
            });

            // Refetches the friend list so it includes the new friend. A failure here is only
            // logged and does not reach the caller's callback.
            var normalPriorityFriendList = GetFriendList((response, error) =>
            {
                if (error != null)
                {
                    WoFDebug.LogError("Failed to update friend list upon accepting a request: " + error);
                }
            });

            // Links the friend list fetch to the accept request through DependsOn before the
            // accept request is queued.
            normalPriorityFriendList.DependsOn = acceptFriend;

            WheelNetworkService.QueueNetworkRequest(acceptFriend);
        }

        public void RejectFriend(int userId, Action<FriendRequestsResponse, Error> callback)
        {
            var req = WheelNetworkRequestFactory.RejectFriend(userId, response =>
            {
                // Called even on failure, because UpdateFriendRequests ignores failed responses
                // and leaves the list unchanged.
                UpdateFriendRequests(response);
                if (response.IsSuccess)
                {
                    AnalyticsService.Instance.TrackFriendList(userId, AnalyticModels.SocialSuiteInfo.Action.Remove, AnalyticModels.SocialSuiteInfo.FriendContext.Received);
                }

                callback.SafeCall(response.Data, response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);
        }

        public void DeleteFriend(int userId, Action<Error> callback)
        {
            var req = WheelNetworkRequestFactory.DeleteFriend(userId, response =>
            {
                if (response.IsSuccess)
                {
                    // Reassigning through the setter re-sorts, saves to disk and raises
                    // FriendsListUpdatedEvent for the shorter list.
                    Friends = Friends.FindAll(item => item.BasePlayer.UserId != userId);
                }

                callback.SafeCall(response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);
        }

        public List<SocialFriend> GetCachedFriendsList(int userId)
        {
            // The local user's own list is returned as the live Friends list, not a copy.
            if (userId == Singleton<TorneVik.Client.Services.UserService>.Instance.User.Id)
            {
                return Friends;
            }

            // On a miss, FirstOrDefault yields a default pair whose Value is null. That case falls
            // through to a new empty list, which is not stored in the cache.
            var entry = UsersFriendsListsCache.FirstOrDefault(kvp => kvp.Key == userId);

            return entry.Value ?? new List<SocialFriend>();
        }

        public bool HasMaximumFriends()
        {
            // Uses >=, so reaching the limit exactly already counts as full. For example, a limit
            // of 100 and a count of 100 returns true.
            return Friends.Count >= MaxFriends;
        }

        public void ShowLocalUserHasMaxFriendsPrompt(Action onComplete = null)
        {
            Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "MAXIMUM FRIENDS", "You already have the maximum amount of friends. To add this Player as a Friend you need to remove another Friend.", (alertResponse) =>
            {
                // onComplete runs after the player dismisses the alert, and the alert response
                // itself is ignored.
                onComplete.SafeCall();
            });
        }

        private void GetFriendRequests(Action<FriendRequestsResponse, Error> callback)
        {
            var req = WheelNetworkRequestFactory.GetFriendRequests(friendships =>
            {
                UpdateFriendRequests(friendships);

                callback.SafeCall(friendships.Data, friendships.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);
        }

        /// <summary>
        /// Queues the request itself and also returns it, so AcceptFriend can attach a dependency
        /// to it.
        /// </summary>
        private WheelNetworkRequest GetFriendList(Action<FriendshipsResponse, Error> callback)
        {
            var req = WheelNetworkRequestFactory.GetFriendList(response =>
            {
                UpdateFriendList(response);

                callback.SafeCall(response.Data, response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);

            return req;
        }

        /// <summary>
        /// Fetches another user's friends. A successful answer is kept for GetCachedFriendsList
        /// and announced with PlayerFriendsListUpdatedEvent.
        /// </summary>
        public WheelNetworkRequest GetFriendList(int userId, Action<FriendshipsResponse, Error> callback)
        {
            var req = WheelNetworkRequestFactory.GetFriendList(userId, response =>
            {
                if (response.Error == null && response.Data != null)
                {
                    // Overwrites any earlier entry for this user. Failed or empty responses leave
                    // the previous cached list in place.
                    UsersFriendsListsCache[userId] = response.Data.Friends;
                    DomainEvents.Raise(new PlayerFriendsListUpdatedEvent(userId, response.Data.Friends));
                }

                callback.SafeCall(response.Data, response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);

            return req;
        }

        private void UpdateFriendRequests(Response<FriendRequestsResponse> response)
        {
            // A missing or failed response keeps the current requests and raises no event.
            if (response == null || response.Error != null)
            {
                return;
            }

            // A null payload or a null request list both become an empty list. The event below
            // fires even when nothing changed.
            FriendRequests = (response.Data != null ? response.Data.FriendRequests : null) ?? new List<FriendRequest>();

            DomainEvents.Raise(new FriendRequestsUpdatedEvent(FriendRequests));
        }

        private void UpdateFriendList(Response<FriendshipsResponse> response)
        {
            if (response == null || response.Error != null)
            {
                return;
            }

            var data = response.Data;

            // A null payload is passed to the Friends setter as null, and the setter runs
            // ToEmptyIfNull on it.
            Friends = data != null ? data.Friends : null;
        }

        private void AddAcceptedFriend(int userId)
        {
            // Drops the new friend from suggestions and raises the event only if a suggestion was
            // actually removed.
            if (SuggestedFriends.RemoveAll(item => item.BasePlayer.UserId == userId) != 0)
            {
                DomainEvents.Raise(new SuggestedFriendsListUpdatedEvent(SuggestedFriends));
            }

            // Registers the new friend with GiftingService so it can be offered for gifting right
            // away, without waiting for a gifting refresh.
            Singleton<GiftingService>.Instance.FriendsAvailableForGiftRequest.Add(userId);
            Singleton<GiftingService>.Instance.GiftableFriends.Add(userId);

            // The analytics context is always Received here, because this path runs only when the
            // local user accepts an incoming request.
            AnalyticsService.Instance.TrackFriendList(userId, AnalyticModels.SocialSuiteInfo.Action.Add, AnalyticModels.SocialSuiteInfo.FriendContext.Received);
        }

        private int CompareSocialFriends(SocialFriend a, SocialFriend b)
        {
            return b.LastInteracted.CompareTo(a.LastInteracted);
        }

        private void Reset()
        {
            // Assigning through the setters raises each list's update event and writes empty
            // friend and block lists to disk.
            Friends = new List<SocialFriend>();
            SuggestedFriends = new List<SuggestedFriend>();
            BlockList = new List<BlockListItem>();
            // FriendRequests has no raising setter, so its event is raised explicitly on the next
            // line.
            FriendRequests = new List<FriendRequest>();
            DomainEvents.Raise(new FriendRequestsUpdatedEvent(FriendRequests));
            UsersFriendsListsCache.Clear();
            // Makes the next RefreshData fetch fresh data for whichever user logs in next.
            DataCacheHelper.InvalidateCache();
        }

        private void UpdateSuggestedFriendList(Response<SuggestedFriendsResponse> response)
        {
            // Failed responses leave the current suggestions in place. A null payload empties
            // them.
            if (response != null && response.Error == null)
            {
                SuggestedFriends = (response.Data != null ? response.Data.SuggestedFriends : null) ?? new List<SuggestedFriend>();
            }
        }

        public void GetSuggestedFriendList(Action<SuggestedFriendsResponse, Error> callback)
        {
            var req = WheelNetworkRequestFactory.GetSuggestedFriendList(response =>
            {
                UpdateSuggestedFriendList(response);

                callback.SafeCall(response.Data, response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);
        }

        #region Block List

        private void GetBlockList(Action<List<BlockListItem>, Error> callback = null)
        {
            // Falls back to an empty list when nothing is saved, so BlockList is non-null once the
            // constructor has run.
            _blockList = DiskBasedCache.Get<List<BlockListItem>>(WheelCacheKeys.BlockList) ?? new List<BlockListItem>();
            RefreshBlockList(callback);
        }

        /// <summary>
        /// User is in the block list
        /// </summary>
        public bool IsUserBlocked(int userId)
        {
            // Matches on BlockListItem.Id, which is compared directly with the user id.
            return BlockList.Find(item => item.Id == userId) != null;
        }

        public bool AlertIfUserIsBlocked(int userId)
        {
            if (IsUserBlocked(userId))
            {                
                Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, 
                                                           "USER BLOCKED",
                                                           "You can't interact with a blocked player.",
                                                           _ => {});
                // Returns true after showing the alert so callers can stop the action they were
                // about to take.
                return true;
            }

            return false;
        }   
        
        private List<BlockListItem> RefreshBlockList(Action<List<BlockListItem>, Error> callback = null)
        {
            var req = WheelNetworkRequestFactory.GetBlockList(response =>
            {
                // The list is replaced only when data arrives. Otherwise the callback receives the
                // list loaded from disk.
                if (response != null && response.Data != null)
                {
                    BlockList = response.Data;

                    DomainEvents.Raise(new BlockListUpdatedEvent());
                }

                // A null response is reported with a null error.
                callback.SafeCall(BlockList, response == null ? null : response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(req);

            // Returns BlockList as it was before the request completed, because the request is
            // only queued here.
            return BlockList;
        }

        public void BlockUser(int userId, Action<Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.BlockUser(userId, response =>
            {
                // Success is judged by a non-null returned block entry, not by Error being null.
                if (response.Data != null)
                {
                    BlockList.Add(response.Data);
                    SaveBlockList();

                    //Remove users from lists
                    Friends = Friends.FindAll(item => item.BasePlayer.UserId != userId);
                    SuggestedFriends = SuggestedFriends.FindAll(item => item.BasePlayer.UserId != userId);
                }

                onComplete.SafeCall(response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void UnblockUser(int userId, Action<Error> onComplete = null)
        {
            var request = WheelNetworkRequestFactory.UnblockUser(userId, response =>
            {
                if (response.Error == null)
                {
                    // Only the first matching entry is removed. If the user is not in the local
                    // list, nothing is written.
                    var index = BlockList.FindIndex(item => item.Id == userId);

                    if (index != -1)
                    {
                        BlockList.RemoveAt(index);
                        SaveBlockList();
                    }
                }

                onComplete.SafeCall(response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        private void SaveBlockList()
        {
            // Writes the backing field directly, so in-place edits made by BlockUser and
            // UnblockUser are saved too.
            DiskBasedCache.Set(WheelCacheKeys.BlockList, _blockList);
            DomainEvents.Raise(new BlockListUpdatedEvent());
        }

        #endregion

        #region Alerts

        public void ShowRemoveFriendPrompt(Player player, Action<IAlertResponse> onComplete = null)
        {
            // The prompt only asks for confirmation. Callers act on the IAlertResponse passed to
            // onComplete, for example by calling DeleteFriend.
            var alertModel = new AlertModel(AlertType.Decision, "Are you sure?", string.Format("Are you sure you want to remove {0} from your friends list?", player.TruncatedDisplayName()))
            {
                ViewResourceName = "DefaultAlertView",
                DismissButtonText = "CANCEL",
                AcceptButtonText = "CONFIRM"
            };

            Singleton<AlertService>.Instance.AlertUser(alertModel, onComplete);
        }

        public void ShowBlockFriendPrompt(Player player, Action<IAlertResponse> onComplete = null)
        {            
            // Friends see "Are you sure?" and non-friends see "Block player". IsFriend returns
            // false for a null player.
            var title = IsFriend(player) ? "Are you sure?" : "Block player";
            var body = string.Format("Blocking {0} will prevent them from sending you messages, friend requests or Head to Head challenges.", player.TruncatedDisplayName());

            var alertModel = new AlertModel(AlertType.Decision, title, body)
            {
                ViewResourceName = "DefaultAlertView",
                DismissButtonText = "CANCEL",
                AcceptButtonText = "CONFIRM"
            };

            Singleton<AlertService>.Instance.AlertUser(alertModel, onComplete);
        }

        public void ShowBlockFriendPromptFollowUp(Player player, Action<IAlertResponse> onComplete = null)
        {
            // A second confirmation step. Deciding whether to show it and then calling BlockUser
            // is left to the caller's onComplete.
            var alertModel = new AlertModel(AlertType.Decision, 
                                            "Are you sure?", 
                                            string.Format("Are you sure you want to block {0}?", player.TruncatedDisplayName()))
                                           {
                                                ViewResourceName = "DefaultAlertView",
                                                DismissButtonText = "CANCEL",
                                                AcceptButtonText = "CONFIRM"
                                           };

            Singleton<AlertService>.Instance.AlertUser(alertModel, onComplete);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// On logout, all lists, the other-user cache and the freshness state are cleared, so the
        /// next user starts from empty data.
        /// </summary>
        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }

        #endregion
    }    
}
