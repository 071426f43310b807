/*
 * Keeps the client's cached inbox state and the network calls that refresh it. Unclaimed rewards
 * are split as they arrive: sit-and-go rewards go into a dictionary keyed by room id, and the rest
 * into the visible list. Fast-play entries are stored with hidden ones removed. Data is refetched
 * on login, on logout and on sit-and-go result notifications. At season end the service polls
 * until the inbox version changes. ResultsCount combines these lists with friend, gift and
 * new-promo counts. Promo novelty is computed at construction against a disk cache and cleared
 * when the inbox screen is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Inbox;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.FastPlay;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inbox
{
    public class InboxService : Singleton<InboxService>,
                                        IDomainEventHandler,
                                        IDomainEventHandler<UserLoggedOutEvent>,
                                        IDomainEventHandler<ActiveSeasonUpdatedEvent>,
                                        IDomainEventHandler<UserLoggedInEvent>,
                                        IDomainEventHandler<DidReceiveNotificationEvent>
    {
        /// <summary>
        /// The configs are read from game configuration on every access, not stored by the service.
        /// </summary>
        public List<InboxPromoConfig> InboxPromoConfigs
        {
            get { return GameConfigurations.Inbox.PromoConfigs; }
        }
        /// <summary>
        /// True when the current promo configs differ from the ones last saved to disk. It is set
        /// at construction and cleared once the inbox screen transition completes.
        /// </summary>
        private bool IsNewPromo { get; set; }

        public enum ClaimAnimationVariety
        {
            Left,
            Right,
        }

        public enum InboxFilterType
        {
            All,
            Requests,
            Gifts,
            Results
        }

        /// <summary>
        /// These limit season-end polling. The counter increments on each unchanged version and a
        /// retry is scheduled while it is at most 10, so there are up to 10 retries after the first
        /// fetch, each 5 seconds apart.
        /// </summary>
        private const int  MaxUpdateAttempts = 10;
        private const float WaitingTime       = 5f;

        /// <summary>
        /// This is non-null exactly while the inbox screen is shown, and IsOpen is derived from it.
        /// </summary>
        private MeldeVex.Client.Assets.Scripts.Components.Inbox.InboxViewController InboxViewController { get; set; }
        public bool IsOpen
        {
            get { return InboxViewController != null; }
        }

        /// <summary>
        /// Holds sit-and-go rewards keyed by the roomId from their metadata. It is rebuilt from
        /// scratch every time InboxData is assigned.
        /// </summary>
        private IDictionary<string, RewardInboxEntryModel> FastPlayRewards { get; set; }

        private FastPlayEntriesResponse _fastPlayData;
        /// <summary>
        /// The setter never stores null: a null response or null Entries becomes an empty list.
        /// Otherwise it stores a new response holding only the entries that are not Hidden. Other
        /// fields of the incoming response are not kept.
        /// </summary>
        private FastPlayEntriesResponse FastPlayData
        {
            get { return _fastPlayData; }
            set
            {
                if (value == null || value.Entries == null)
                {
                    _fastPlayData = new FastPlayEntriesResponse { Entries = new List<FastPlayPlayerEntryDto>() };
                }
                else
                {
                    _fastPlayData = new FastPlayEntriesResponse
                    {
                        Entries = value.Entries.Where(x => x.Status != FastPlayStatus.Hidden).ToList()
                    };
                }
            }
        }

        private UnclaimedRewardsResponse _inboxData;
        private UnclaimedRewardsResponse InboxData
        {
            get { return _inboxData; }
            set
            {
                // The incoming value must be non-null because its Version is read directly. Only
                // Version and the non-sit-and-go rewards end up in the stored response.
                _inboxData = new UnclaimedRewardsResponse { UnclaimedRewards = new List<RewardInboxEntryModel>(), Version = value.Version };
                FastPlayRewards = new Dictionary<string, RewardInboxEntryModel>();
                if (value.UnclaimedRewards != null)
                {
                    foreach (RewardInboxEntryModel item in value.UnclaimedRewards)
                    {
                        if (item.ItemType == RewardInboxItemType.SitAndGo)
                        {
                            // The roomId read from the metadata links this reward to
                            // FastPlayPlayerEntryDto.RoomId in RewardForFastPlayItem. If two
                            // rewards share a room id, the later one overwrites the earlier.
                            Dictionary<string, object> metadata = CommonServiceFactory.GetService<IJsonSerializer>().DeserializeMetadata(item.Metadata);
                            string id = metadata["roomId"].ToString();
                            FastPlayRewards[id] = item;
                        }
                        else
                        {
                            _inboxData.UnclaimedRewards.Add(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts the fetches during season-end polling that returned an unchanged version.
        /// </summary>
        private int UpdateAttemptsNumber { get; set; }
        /// <summary>
        /// Holds the baseline version that polling compares fetched inbox versions against.
        /// </summary>
        private string InboxDataVersion { get; set; }

        /// <summary>
        /// Example: 2 unclaimed rewards, 3 fast-play entries of which 1 is Completed, 1 friend
        /// request, 0 gift requests, 2 gifts and 3 promo configs with IsNewPromo true gives
        /// 2+1+1+0+2+3 = 9. Sit-and-go rewards are not in UnclaimedRewards, so they count only
        /// through Completed fast-play entries.
        /// </summary>
        public int ResultsCount
        {
            get
            {
                int number = 0;

                if (InboxData != null && InboxData.UnclaimedRewards != null)
                {
                    number += InboxData.UnclaimedRewards.Count;
                }

                if (FastPlayData != null && FastPlayData.Entries != null)
                {
                    number += FastPlayData.Entries.Count(dto => dto != null && dto.Status == FastPlayStatus.Completed);
                }

                number += Singleton<FriendsService>.Instance.FriendRequests != null ? Singleton<FriendsService>.Instance.FriendRequests.Count : 0;
                number += Singleton<GiftingService>.Instance.GiftRequests != null ? Singleton<GiftingService>.Instance.GiftRequests.Count : 0;
                number += Singleton<GiftingService>.Instance.Gifts != null ? Singleton<GiftingService>.Instance.Gifts.Count : 0;
                number += InboxPromoConfigs != null && IsNewPromo ? InboxPromoConfigs.Count : 0;

                return number;
            }
        }

        public List<RewardInboxEntryModel> InboxItems
        {
            get { return InboxData == null ? null : InboxData.UnclaimedRewards; }
        }

        public List<FastPlayPlayerEntryDto> FastPlays
        {
            get { return FastPlayData == null ? null : FastPlayData.Entries; }
        }

        public InboxService()
        {
            DomainEvents.RegisterDomainEventHandler(this);

            IsNewPromo = CompareInboxPromoConfigs();
        }

        /// <summary>
        /// Returns true when the counts differ, or when any pair at the same index differs in
        /// DeepLink or TextureUrl, so reordering also counts as new. With no cached list, any
        /// non-empty config is new, while an empty config gives false. The loop walks from the last
        /// index down.
        /// </summary>
        private bool CompareInboxPromoConfigs()
        {
            bool res = false;
            List<InboxPromoConfig> configs = InboxPromoConfigs;
            List<InboxPromoConfig> oldConfigs = DiskBasedCache.Get<List<InboxPromoConfig>>(WheelCacheKeys.SocialSuite.InboxPromoConfigs) ?? new List<InboxPromoConfig>();
            if (configs.Count == oldConfigs.Count)
            {
                int i = configs.Count;
                while (--i >= 0)
                {
                    if (configs[i].DeepLink != oldConfigs[i].DeepLink || configs[i].TextureUrl != oldConfigs[i].TextureUrl)
                    {
                        res = true;
                        break;
                    }
                }
            }
            else
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Fetches the inbox and the fast-play results, ignoring any error.
        /// </summary>
        public void PrecacheInbox()
        {
            FetchAllInboxData(
                error =>
                {
                    if (error != null)
                    {
                        return;
                    }
                });
        }

        /// <summary>
        /// The ProtoMember numbers fix the serialized field layout, so changing them would make
        /// previously stored config lists read back differently.
        /// </summary>
        [ProtoContract]
        public class InboxPromoConfig
        {
            [ProtoMember(1)]
            public string TextureUrl { get; set; }

            [ProtoMember(2)]
            public string DeepLink { get; set; }
        }

        /// <summary>
        /// On success, assigning InboxData also rebuilds FastPlayRewards. onComplete receives the
        /// response error in both cases, and it is null on success.
        /// </summary>
        private WheelNetworkRequest FetchInbox(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.Alone)
        {
            WheelNetworkRequest request = WheelNetworkRequestFactory.EventLobbyInbox(response =>
                                                                               {
                                                                                   if (response.Error == null)
                                                                                   {
                                                                                       InboxData = response.Data;
                                                                                   }

                                                                                   onComplete.SafeCall(response.Error);
                                                                               }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// The request is created by TournamentService and is not queued here. On success the
        /// response is cast and stored through the FastPlayData setter, which drops hidden entries.
        /// </summary>
        private WheelNetworkRequest FetchFastTournamentResults(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.Alone)
        {
            WheelNetworkRequest request = Singleton<TournamentService>.Instance.GetFastPlayListMyEntries(response =>
                                                                                        {
                                                                                            if (response.Error == null)
                                                                                            {
                                                                                                FastPlayData = (FastPlayEntriesResponse)response;
                                                                                            }

                                                                                            onComplete.SafeCall(response.Error);
                                                                                        }, priority);

            return request;
        }

        /// <summary>
        /// Only sends the claim. The cached lists are not touched here, and callers remove the
        /// entry afterwards with DebitInboxReward.
        /// </summary>
        public WheelNetworkRequest ClaimReward(Action<Error> onComplete, string rewardId, NetworkRequestPriority priority = NetworkRequestPriority.Alone)
        {
            WheelNetworkRequest request = WheelNetworkRequestFactory.EventLobbyClaim(response => onComplete.SafeCall(response.Error), rewardId, priority);
            WheelNetworkService.QueueNetworkRequest(request);

            return request;
        }

        public WheelNetworkRequest HideTournamentEntry(Action<Error> onComplete, string tournamentID, NetworkRequestPriority priority = NetworkRequestPriority.Alone)
        {
            WheelNetworkRequest request = WheelNetworkRequestFactory.HideTournamentEntry(tournamentID,
                                                                           response => onComplete.SafeCall(response.Error),
                                                                           priority);
            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        public WheelNetworkRequest HideFastPlayEntry(Action<Error> onComplete, string rewardId, NetworkRequestPriority priority = NetworkRequestPriority.Alone)
        {
            WheelNetworkRequest request = WheelNetworkRequestFactory.HideFastPlayEntry(rewardId,
                                                                               response => onComplete.SafeCall(response.Error),
                                                                               priority);
            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// Searches the visible list first and falls back to the sit-and-go dictionary only when
        /// nothing was found there. An unknown id changes nothing.
        /// </summary>
        public void DebitInboxReward(string rewardId)
        {
            RewardInboxEntryModel rewardToDebit = null;

            if (InboxData != null && !InboxData.UnclaimedRewards.IsNullOrEmpty())
            {
                rewardToDebit = InboxData.UnclaimedRewards.Find(x => x.RewardId == rewardId);
                if (rewardToDebit != null)
                {
                    InboxData.UnclaimedRewards.Remove(rewardToDebit);
                }
            }

            if (rewardToDebit == null && FastPlayRewards != null)
            {
                ICollection<RewardInboxEntryModel> values = FastPlayRewards.Values;
                if (!values.IsNullOrEmpty())
                {
                    rewardToDebit = values.ToList().Find(x => x.RewardId == rewardId);
                    if (rewardToDebit != null)
                    {
                        // Keys are copied to a list first because removing entries while
                        // enumerating the dictionary itself would throw. Every key mapped to the
                        // same reward object is removed.
                        foreach (string key in FastPlayRewards.Keys.ToList())
                        {
                            if (FastPlayRewards[key] == rewardToDebit)
                            {
                                FastPlayRewards.Remove(key);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null item or a room id that has no stored sit-and-go reward.
        /// </summary>
        public RewardInboxEntryModel RewardForFastPlayItem(FastPlayPlayerEntryDto item)
        {
            if (item == null)
            {
                return null;
            }

            if (FastPlayRewards.ContainsKey(item.RoomId))
            {
                return FastPlayRewards[item.RoomId];
            }

            return null;
        }

        /// <summary>
        /// Resets the attempt counter and records the current version as the baseline before the
        /// first poll, so later fetches can tell whether the server's data changed.
        /// </summary>
        private void UpdateResultsData()
        {
            UpdateAttemptsNumber = 0;
            InboxDataVersion = InboxData != null ? InboxData.Version : null;
            AttemptUpdateResultsData();
        }

        /// <summary>
        /// Each attempt fetches the inbox and the fast-play results at the same time, and the
        /// collector runs the SetReady callback after both finish. Example: baseline "v1" and the
        /// fetch returns "v1": the counter becomes 1 and a retry runs in 5 seconds. If it returns
        /// "v2", the baseline becomes "v2", the event is raised and polling stops.
        /// </summary>
        private void AttemptUpdateResultsData()
        {
            CoEx.CallbackCollector collector = new CoEx.CallbackCollector();
            bool wasSomethingUpdated = false;
            FetchInbox(collector.AddNetworkCallback(error =>
                                    {
                                        if (error == null)
                                        {
                                            // InboxData was already replaced by FetchInbox's own
                                            // handler before this callback runs, so this reads the
                                            // freshly fetched version.
                                            if (InboxDataVersion == null || InboxData.Version != InboxDataVersion)
                                            {
                                                wasSomethingUpdated = true;
                                                InboxDataVersion = InboxData.Version;
                                            }
                                            else
                                            {
                                                UpdateAttemptsNumber++;
                                                if (UpdateAttemptsNumber <= MaxUpdateAttempts)
                                                {
                                                    CoEx.Instance.WaitAndCallback(WaitingTime, AttemptUpdateResultsData);
                                                }
                                            }
                                        }
                                    }), NetworkRequestPriority.Alone);
            FetchFastTournamentResults(collector.AddNetworkCallback(error =>
                                              {
                                                  if (error == null)
                                                  {
                                                      // A successful fast-play fetch alone marks the data
                                                      // as updated. Retries still depend only on the inbox
                                                      // version.
                                                      wasSomethingUpdated = true;
                                                  }
                                              }), NetworkRequestPriority.Alone);

            collector.SetReady(
                () =>
                {
                    if (wasSomethingUpdated)
                    {
                        DomainEvents.Raise(new InboxDataUpdatedEvent());
                    }
                });
        }

        /// <summary>
        /// The fetches run one after the other: on an inbox error it reports that error and skips
        /// the fast-play fetch. The update event is raised only when both succeed, and after
        /// onComplete.
        /// </summary>
        public void FetchAllInboxData(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.Alone)
        {
            Singleton<TournamentService>.Instance.RefreshTournamentStateIfNeeded();
            FetchInbox(inboxError =>
                       {
                           if (inboxError != null)
                           {
                               onComplete.SafeCall(inboxError);
                               return;
                           }

                           FetchFastTournamentResults(resultsError =>
                                                      {
                                                          onComplete.SafeCall(resultsError);
                                                          if (resultsError == null)
                                                          {
                                                              DomainEvents.Raise(new InboxDataUpdatedEvent());
                                                          }
                                                      });
                       });
        }

        /// <summary>
        /// Does nothing if the screen is already open. The promo configs are saved inside the
        /// transition callback, so the next comparison treats them as seen. A FastPlay departure is
        /// tracked with the Fastplay context, and every other departure with Tourney.
        /// </summary>
        public void ShowInboxScreen(DepartureMethod departureMethod = DepartureMethod.Unknown)
        {
            if (InboxViewController == null)
            {
                InboxViewController = ViewControllerExtensions.InstantiateUiViewController<InboxViewController>();
                InboxViewController.DepartureMethod = departureMethod;
                ViewManager.Instance.TransitionToViewController(InboxViewController,
                                                                () =>
                                                                {
                                                                    IsNewPromo = false;
                                                                    DiskBasedCache.Set(WheelCacheKeys.SocialSuite.InboxPromoConfigs, InboxPromoConfigs);
                                                                }
                                                               );

                SocialSuiteInfo.OpenContext context = departureMethod == EventLobby.DepartureMethod.FastPlay ? SocialSuiteInfo.OpenContext.Fastplay : SocialSuiteInfo.OpenContext.Tourney;
                Singleton<AnalyticsService>.Instance.TrackInboxOpen(context);
            }
        }

        public void HideInboxScreen()
        {
            if (InboxViewController != null)
            {
                // The reference is cleared before removal, so IsOpen already reports false while
                // RemoveViewController runs.
                InboxViewController component = InboxViewController;
                InboxViewController = null;
                ViewManager.Instance.RemoveViewController(component);
            }
        }

        public void Handle(ActiveSeasonUpdatedEvent evt)
        {
            // Only a season end starts version polling, and other season updates are ignored.
            if (evt.IsSeasonEnded)
            {
                UpdateResultsData();
            }
        }

        public void Handle(UserLoggedInEvent evt)
        {
            // The inbox is refetched on login so that its counts are ready before the screen
            // opens.
            PrecacheInbox();
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            // The inbox is also refetched on logout.
            PrecacheInbox();
        }

        public void Handle(DidReceiveNotificationEvent evt)
        {
            // Only sit-and-go result notifications trigger a refetch, and every other notification
            // type is ignored.
            if (evt.Notification.NotificationType == MeldeVex.Common.Models.Notifications.NotificationType.SitAndGoResults)
            {
                PrecacheInbox();
            }
        }
    }
}
