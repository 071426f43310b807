/*
 * Keeps the client's cached gifting state (received gifts, incoming gift requests, and the sets of
 * friend user IDs that can currently be sent a gift or asked for one) and wraps each gifting
 * network call. RefreshData goes through DataCacheHelper, which is given DoRefreshData. That
 * routine queues three requests whose handlers replace the cached lists and sets. Send, request,
 * open and decline calls queue their own requests and, on success, trim the cached data and record
 * analytics before passing the error to the caller. After each inbox load,
 * GiftsAndGiftRequestsUpdatedEvent is raised carrying the freshly built lists.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System.Collections.Generic;
    using System.Linq;
    using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
    using MeldeVex.Client.Assets.Scripts.Configuration;
    using MeldeVex.Client.Assets.Scripts.Services.Analytics;
    using MeldeVex.Client.Assets.Scripts.Services.Networking;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Common.Enums;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.Social;
    using TorneVik.Client.Services;
    using TorneVik.Common;

    /// <summary>
    /// Holds the service's list references themselves, not copies, so later in-place removals
    /// (opening gifts, declining requests) show up in lists a subscriber kept, until the next inbox
    /// load swaps in new lists.
    /// </summary>
    public class GiftsAndGiftRequestsUpdatedEvent : IDomainEvent
    {
        public GiftsAndGiftRequestsUpdatedEvent(List<SocialGiftDto> gifts, List<SocialGiftDto> giftRequests)
        {
            this.Gifts = gifts;
            this.GiftRequests = giftRequests;
        }

        public List<SocialGiftDto> Gifts { get; private set; }

        public List<SocialGiftDto> GiftRequests { get; private set; }
    }

    public class GiftingService : Singleton<GiftingService>
    {
        #region *** Timing ***

        /// <summary>
        /// Passed to DataCacheHelper as its freshness timeout, in seconds.
        /// </summary>
        private const Single DataFreshnessTimeoutSeconds = 120;

        #endregion

        #region *** constructors ***
        /// <summary>
        /// With the error flag set, any direct construction of this class in source fails to
        /// compile, and the message points callers to the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public GiftingService()
        {
            // Every collection starts empty, so the Can... checks return false and the lists can
            // be read before the first refresh completes.
            this.FriendsAvailableForGiftRequest = new HashSet<Int32>();
            this.GiftableFriends = new HashSet<Int32>();
            this.Gifts = new List<MeldeVex.Common.Models.Social.SocialGiftDto>();
            this.GiftRequests = new List<MeldeVex.Common.Models.Social.SocialGiftDto>();
            // The cache helper receives the timeout above and DoRefreshData, the routine that
            // issues the actual reload requests.
            this.DataCacheHelper = new DataCacheHelper(GiftingService.DataFreshnessTimeoutSeconds, this.DoRefreshData);
        }

        #endregion
        #region *** public GiftingService properties ***

        public HashSet<Int32> FriendsAvailableForGiftRequest { get; private set; }

        public HashSet<Int32> GiftableFriends { get; private set; }

        public List<SocialGiftDto> Gifts { get; private set; }

        public List<SocialGiftDto> GiftRequests { get; private set; }

        private DataCacheHelper DataCacheHelper { get; set; }

        /// <summary>
        /// Returns the next UTC moment at the configured reset hour. With hour 9 at 08:15 UTC, it
        /// returns today 09:00. At 10:30 it builds today 09:00, finds it already past, and adds a
        /// day to get tomorrow 09:00. At exactly 09:00 the &lt;= keeps today's time.
        /// </summary>
        public DateTime NextGiftResetDate
        {
            get
            {
                var nextResetHour = GameConfigurations.SocialSuiteTiming.GiftingResetUTCHour;
                var currentUTCTime = DateTime.UtcNow;
                var nextResetTime = currentUTCTime.Date.AddHours(nextResetHour);
                nextResetTime = currentUTCTime <= nextResetTime ? nextResetTime : nextResetTime.AddDays(1);
                return nextResetTime;
            }
        }
        #endregion

        #region *** public GiftingService methods ***

        #region * Gifts *

        #region ** Get gifts and gift requests **
        /// <summary>
        /// On success, UpdateGifts splits the response into gifts and gift requests and raises the
        /// update event. On error the cached lists stay as they were. onComplete gets the data and
        /// error either way.
        /// </summary>
        private void GetGifts(Action<SocialGiftInboxResponse, Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.GetGifts(response =>
            {
                var error = response.Error;
                var data = response.Data;

                if (error == null)
                {
                    this.UpdateGifts(data);
                }
                else
                {
                    WoFDebug.LogError("Error loading gifts: " + error);
                }

                CoEx.SafeCall(onComplete, data, error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }
        #endregion
        #region ** Get gift requests (friends list gift additions) **

        /// <summary>
        /// Rebuilds FriendsAvailableForGiftRequest from the server's list. A fresh set is created
        /// only on success, so a failed call keeps the previous set, and a success with no friend
        /// data leaves it empty. Repeated user IDs collapse into one entry.
        /// </summary>
        private void GetFriendsForGiftRequest(Action<FriendshipsResponse, Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.GetFriendsForGiftRequest(response =>
            {
                var error = response.Error;
                var data = response.Data;

                if (response.IsSuccess)
                {
                    this.FriendsAvailableForGiftRequest = new HashSet<int>();

                    if (data != null && data.Friends != null)
                    {
                        foreach (var friend in data.Friends)
                        {
                            this.FriendsAvailableForGiftRequest.Add(friend.BasePlayer.UserId);
                        }
                    }
                }

                CoEx.SafeCall(onComplete, data, error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Answers from the cached set only, so the result is as current as the last refresh or the
        /// last RequestGift that removed entries.
        /// </summary>
        public bool CanRequestGiftFromFriend(BasePlayer friend)
        {
            return this.CanRequestGiftFromFriend(friend.UserId);
        }

        public bool CanRequestGiftFromFriend(int userid)
        {
            return this.FriendsAvailableForGiftRequest.Contains(userid);
        }

        #endregion

        #region ** Get gift sends (friends list gift subtractions) **

        /// <summary>
        /// Same pattern as GetFriendsForGiftRequest, but it fills GiftableFriends. SendGift,
        /// SendGiftToAllFriends and opened gifts shrink that set locally between refreshes.
        /// </summary>
        private void GetGiftableFriends(Action<FriendshipsResponse, Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.GetGiftableFriends(response =>
            {
                var error = response.Error;
                var data = response.Data;

                if (response.IsSuccess)
                {
                    this.GiftableFriends = new HashSet<int>();

                    if (data != null && data.Friends != null)
                    {
                        foreach (var friend in data.Friends)
                        {
                            this.GiftableFriends.Add(friend.BasePlayer.UserId);
                        }
                    }
                }

                CoEx.SafeCall(onComplete, data, error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        public bool CanSendGiftToFriend(BasePlayer friend)
        {
            return this.CanSendGiftToFriend(friend.UserId);
        }

        public bool CanSendGiftToFriend(int userid)
        {
            return this.GiftableFriends.Contains(userid);
        }

        #endregion

        #region *** open gifts ***
        /// <summary>
        /// Both open calls update the cache only when there is no error and data came back. The raw
        /// response still reaches onComplete in every case.
        /// </summary>
        public void OpenGift(string giftId, Action<OpenGiftsResponse, Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.OpenGift(giftId, response =>
            {
                var error = response.Error;
                var data = response.Data;
                if (error == null && data != null)
                {
                    this.UpdateOpenedGifts(data);
                }
                CoEx.SafeCall(onComplete, data, error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void OpenAllGifts(Action<OpenGiftsResponse, Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.OpenAllGifts(response =>
            {
                var error = response.Error;
                var data = response.Data;
                if (error == null && data != null)
                {
                    this.UpdateOpenedGifts(data);
                }
                CoEx.SafeCall(onComplete, data, error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// For each opened gift, drops its sender from GiftableFriends and removes every cached
        /// gift with that Id, then reports all senders in one analytics call. The sender list keeps
        /// duplicates, so two gifts from one friend list that friend twice. A null or empty
        /// OpenedGifts changes nothing.
        /// </summary>
        private void UpdateOpenedGifts(OpenGiftsResponse data)
        {
            var openedGifts = data.OpenedGifts;
            if (!openedGifts.IsNullOrEmpty())
            {
                var giftList = new List<int>();

                foreach (var gift in openedGifts)
                {
                    var userId = gift.SenderUserId;
                    giftList.Add(userId);

                    // we can safely remove from the giftable list, since user can only give gifts of type normal
                    this.GiftableFriends.Remove(userId);

                    // giftsList
                    this.Gifts.RemoveAll(item => item.Id == gift.Id);
                }

                Singleton<AnalyticsService>.Instance.TrackGiftboxGifting("Bronze",
                    giftList, SocialSuiteInfo.GiftAction.Received);
            }
        }

        #endregion

        #region *** gift requests ***

        #region *** send a gift ***
        /// <summary>
        /// On success, records the send and removes the friend from GiftableFriends, so
        /// CanSendGiftToFriend returns false for them until a refresh reports otherwise. On failure
        /// the cached set is untouched. Only the error is passed on.
        /// </summary>
        public void SendGift(int userId, Action<Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.SendGift(userId, response =>
            {
                if (response.IsSuccess)
                {
                    Singleton<AnalyticsService>.Instance.TrackGiftboxGifting("Bronze",
                        new List<int> { userId }, SocialSuiteInfo.GiftAction.Send);

                    if (this.GiftableFriends.Contains(userId))
                    {
                        this.GiftableFriends.Remove(userId);
                    }
                }

                CoEx.SafeCall(onComplete, response.Error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void SendGiftToAllFriends(Action<Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.SendGiftToAllFriends(response =>
            {
                if (response.IsSuccess)
                {
                    // The analytics list is copied from GiftableFriends before the Clear below.
                    // Reversing the two steps would report an empty list.
                    Singleton<AnalyticsService>.Instance.TrackGiftboxGifting("Bronze",
                        this.GiftableFriends.ToList(), SocialSuiteInfo.GiftAction.SendAll);

                    this.GiftableFriends.Clear();
                }

                CoEx.SafeCall(onComplete, response.Error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }
        #endregion

        #region *** request a gift ***
        public void RequestGift(int userId, Action<Error> onComplete)
        {
            this.RequestGift(new List<int> { userId }, onComplete);
        }

        /// <summary>
        /// The response handler reads the same userIds list object when the response arrives. If
        /// the caller changes that list meanwhile, analytics and removals use the changed contents.
        /// On success, each ID leaves FriendsAvailableForGiftRequest.
        /// </summary>
        public void RequestGift(List<int> userIds, Action<Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.RequestGift(userIds, response =>
            {
                if (response.IsSuccess)
                {
                    Singleton<AnalyticsService>.Instance.TrackGiftboxGifting("Bronze",
                        userIds, SocialSuiteInfo.GiftAction.Request);

                    foreach (var userId in userIds)
                    {
                        this.FriendsAvailableForGiftRequest.Remove(userId);
                    }
                }

                CoEx.SafeCall(onComplete, response.Error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }
        #endregion

        /// <summary>
        /// Declines by the request's Id and, on success, removes every cached gift request with
        /// that Id. Analytics records the request's sender.
        /// </summary>
        public void DeclineGiftRequest(SocialGiftDto giftRequest, Action<Error> onComplete)
        {
            var request = WheelNetworkRequestFactory.DeclineGiftRequest(giftRequest.Id, response =>
            {
                if (response.IsSuccess)
                {
                    Singleton<AnalyticsService>.Instance.TrackGiftboxGifting("Bronze",
                        new List<int> { giftRequest.SenderUserId }, SocialSuiteInfo.GiftAction.Decline);

                    this.GiftRequests.RemoveAll(item => item.Id == giftRequest.Id);
                }

                CoEx.SafeCall(onComplete, response.Error);
            });
            WheelNetworkService.QueueNetworkRequest(request);
        }

        #endregion

        #region *** Update Data ***

        /// <summary>
        /// Sorts the inbox by type: GiftSend goes to Gifts, GiftRequest goes to GiftRequests,
        /// GiftPhantom is logged and dropped, and any other type is dropped silently. New lists
        /// replace the old ones rather than being edited in place. A null response or null gift
        /// list clears both lists, and the event is raised in both branches.
        /// </summary>
        private void UpdateGifts(SocialGiftInboxResponse data)
        {
            if (data != null && data.Gifts != null)
            {
                List<SocialGiftDto> giftsList = new List<SocialGiftDto>();
                List<SocialGiftDto> giftRequestsList = new List<SocialGiftDto>();
                foreach (var gift in data.Gifts)
                {
                    switch (gift.SocialGiftRequestType)
                    {
                        case SocialGiftRequestType.GiftSend:
                            giftsList.Add(gift);
                            break;
                        case SocialGiftRequestType.GiftRequest:
                            giftRequestsList.Add(gift);
                            break;
                        case SocialGiftRequestType.GiftPhantom:
                            WoFDebug.Log("SocialSuite:Gifts: got gift of type GiftPhantom: " + gift.Id);
                            break;
                        default:
                            break;
                    }
                }
                this.Gifts = giftsList;
                this.GiftRequests = giftRequestsList;
            }
            else
            {
                this.Gifts = new List<SocialGiftDto>();
                this.GiftRequests = new List<SocialGiftDto>();
            }

            TorneVik.Client.Services.DomainEvents.Raise(
                new GiftsAndGiftRequestsUpdatedEvent(this.Gifts, this.GiftRequests));
        }

        // ReSharper disable once UnusedMember.Global
        public bool IsGiftDailyMaximumReached()
        {
            // first check against already known data about friends that are not available for gifting:
            var friendsNotAvailableForGiftRequest = Singleton<FriendsService>.Instance.Friends.Count - this.FriendsAvailableForGiftRequest.Count;

            // double check against config
            return friendsNotAvailableForGiftRequest >= GameConfigurations.SocialSuiteGifting.DailyGiftLimit;
        }
        #endregion

        #region *** Refresh Data ***
        /// <summary>
        /// Refreshes the user's gifting service. If <paramref name="forceRefreshNow"/> is
        /// <code>false</code> then the service will wait a moment to gather
        /// all the necessary data before forcing a refresh.
        /// </summary>
        /// <param name="onComplete">Called when the refresh is complete.</param>
        /// <param name="forceRefreshNow">Set it to <code>true</code> to start the refresh immediately.</param>
        public void RefreshData(Action<Error> onComplete = null, bool forceRefreshNow = false)
        {
            // Hands both arguments to the cache helper. The network requests themselves are issued
            // only through DoRefreshData, the routine that helper was given.
            this.DataCacheHelper.RefreshData(onComplete, forceRefreshNow);
        }

        /// <summary>
        /// Queues the three loads back to back: inbox, friends available for a request, and
        /// giftable friends. Each one takes its callback from callbackCollector.AddNetworkCallback,
        /// so the collector is handed every response, while the lambdas here only log. The requests
        /// are independent and update separate state.
        /// </summary>
        private void DoRefreshData(CoEx.CallbackCollector callbackCollector)
        {
            this.GetGifts(callbackCollector.AddNetworkCallback<SocialGiftInboxResponse>((response, error) =>
            {
                WoFDebug.Log("Gifts list has been updated");
            }));
            this.GetFriendsForGiftRequest(callbackCollector.AddNetworkCallback<FriendshipsResponse>((response, error) =>
            {
                WoFDebug.Log("Friends for Gifting list has been updated");
            }));
            this.GetGiftableFriends(callbackCollector.AddNetworkCallback<FriendshipsResponse>((response, error) =>
            {
                WoFDebug.Log("Giftable Friends list has been updated");
            }));
        }
        #endregion

        #endregion

        #endregion
    }
}
