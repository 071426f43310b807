/*
 * Keeps the client's copy of the head-to-head meta game status and fetches the social challenge
 * leaderboards that depend on it. A status fetch stores its response through
 * LocalCachedMetaGameStatusResponse, which copies the player's rank onto the local profile and
 * raises SocialChallengeMetaGameStatusUpdatedEvent. Ranks, the rank lookups and the leaderboard
 * requests all read that cached response, so a status fetch must have stored data before any of
 * them are used. Update lets calls made while a fetch is running wait on that same request.
 * Leaderboard pages are kept per tab in a dictionary, and the local player's last changed rank is
 * kept through DiskBasedCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Common.Models.Leaderboards;
using LeaderboardRequest = MeldeVex.Common.Models.Leaderboards.LeaderboardRequest;
using MeldeVex.Common.Models.Stats;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    /// <summary>
    /// Carries no data; it is raised by the LocalCachedMetaGameStatusResponse setter each time the
    /// cached status is assigned, including when null is assigned.
    /// </summary>
    public class SocialChallengeMetaGameStatusUpdatedEvent : IDomainEvent
    {
    }

    /// <summary>
    /// Protobuf-serialised so it can be stored in DiskBasedCache; the member numbers 1 and 2 are
    /// the wire field numbers, so changing them would stop previously stored state from reading
    /// back into the same properties.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SocialChallengeRankChangedState
    {
        /// <summary>
        /// These defaults are what a player who has never had a rank change recorded reads back:
        /// rank 0 and DateTime.MinValue.
        /// </summary>
        public SocialChallengeRankChangedState()
        {
            this.LastChangedRank = 0;
            this.LastRankChangedTime = DateTime.MinValue;
        }
            
        [ProtoBuf.ProtoMember(1)]
        public int LastChangedRank { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public DateTime LastRankChangedTime { get; set; }
    }

    public class SocialChallengeLeaderboardsService : Singleton<SocialChallengeLeaderboardsService>
    {
        private const int DefaultLeaderboardPageSize = 20;
        private const int DefaultStartRank = 0;

        private MetaGameStatusResponse _localCachedMetaGameStatusResponse;
        public MetaGameStatusResponse LocalCachedMetaGameStatusResponse
        {
            get { return _localCachedMetaGameStatusResponse; }
            // Every assignment, including null, also overwrites the profile's HeadToHeadMetaRank,
            // so a null response or missing PlayerStatus clears the rank on the profile.
            set
            {
                _localCachedMetaGameStatusResponse = value;

                // When game status update, update the rank on player's profile.
                var rank = _localCachedMetaGameStatusResponse?.PlayerStatus?.Rank;
                var playerProfileService = Singleton<PlayerProfileService>.Instance;
                // The profile may not be loaded yet; in that case only the cache is updated and
                // the event still fires.
                if (playerProfileService.LocalPlayerProfile != null && playerProfileService.LocalPlayerProfile.Player != null)
                {
                    playerProfileService.LocalPlayerProfile.Player.HeadToHeadMetaRank = rank;
                }

                DomainEvents.Raise(new SocialChallengeMetaGameStatusUpdatedEvent());
            }
        }

        private List<SocialChallengeLeaderboardRank> _ranks;
        public List<SocialChallengeLeaderboardRank> Ranks
        {
            get
            {
                // Without a cached response the next line has no RankConfig to read, so
                // GetMetaGameStatus or Update must have stored data first.
                WoFDebug.Assert(LocalCachedMetaGameStatusResponse != null, "You need get server data first, call GetMetaGameStatusCached.");

                // The list is built on first read and kept for the life of the service; later
                // status responses do not rebuild it.
                if (_ranks == null)
                {
                    _ranks = LocalCachedMetaGameStatusResponse.RankConfig.OrderedRanks.Select(metaRank =>
                    {
                        return SocialChallengeLeaderboardRank.NewFromMetaGameRank(metaRank);
                    }).ToList();
                }

                return _ranks;
            }
        }

        /// <summary>
        /// Holds the most recent page returned for each tab under the keys "title", "global" and
        /// "friends"; each successful request replaces the whole list for its key rather than
        /// appending to it.
        /// </summary>
        public Dictionary<string, List<LeaderboardEntry>> SocialChallengeLeaderboards;

        /// <summary>
        /// Every get reads through DiskBasedCache, creating a default state when none is stored, so
        /// callers always receive a non-null object.
        /// </summary>
        private SocialChallengeRankChangedState LocalPlayerLastRankChangedState
        {
            get { return DiskBasedCache.GetOrCreate<SocialChallengeRankChangedState>(WheelCacheKeys.SocialChallenges.LocalPlayerLastChangedRank, 
                    () => new SocialChallengeRankChangedState()); }
            set { DiskBasedCache.Set(WheelCacheKeys.SocialChallenges.LocalPlayerLastChangedRank, value); }
        }
        /// <summary>
        /// Cache the players current rank before the leaderboard is updated
        /// </summary>
        public int LocalPlayerLastChangedRank
        {
            get { return LocalPlayerLastRankChangedState.LastChangedRank; }
            set
            {
                // A new state object is written on every set, and the time is stamped even if the
                // rank value is unchanged.
                var ratedChangedState = new SocialChallengeRankChangedState()
                {
                    LastChangedRank = value,
                    LastRankChangedTime = DateTime.UtcNow
                };

                LocalPlayerLastRankChangedState = ratedChangedState;
            }
        }


        /// <summary>
        /// Reads DateTime.MinValue when no rank change has ever been stored.
        /// </summary>
        public DateTime LocalPlayerLastRankChangedTime
        {
            get { return LocalPlayerLastRankChangedState.LastRankChangedTime; }
        }

        //Check for determining if call to meta game status endpoint is already updating
        private bool IsUpdating { get; set; }

        /// <summary>
        /// Passing true makes any direct call to this constructor a compile error, so code reaches
        /// the service through the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public SocialChallengeLeaderboardsService()
        {
            SocialChallengeLeaderboards = new Dictionary<string, List<LeaderboardEntry>>();
        }

		public bool IsLeadearboardDataAvailable
        {
            get { return LocalCachedMetaGameStatusResponse != null; }
        }

        /// <summary>
        /// Data is outdated when 1. it's already over
        /// 2. no data at all
        /// </summary>
        public bool IsDataUpToDate
        {
            // Data counts as current only while the cached cycle has not ended; once UtcNow passes
            // CycleEnd, Update will fetch again even without forceUpdate.
            get { return IsLeadearboardDataAvailable && LocalCachedMetaGameStatusResponse.CycleEnd > DateTime.UtcNow; }
        }

        /// <summary>
        /// Collects the onComplete wrappers of every Update call that arrives while one status
        /// request is in flight; it is invoked and cleared when that request finishes.
        /// </summary>
        private event EventHandler OnMetaGameStatusUpdated;

        public void GetMetaGameStatusUpdated(Action<MetaGameStatusResponse> callback)
        {
            // The callback reads the cache after Update completes, so it receives null when
            // nothing has ever been stored, for example when friend games are disabled or every
            // fetch failed.
            Action invokeCallback = ()=> { callback(LocalCachedMetaGameStatusResponse); };
            Update(false, invokeCallback);
        }

        private void GetMetaGameStatus(Action<MetaGameStatusResponse, Error> callback = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetMetaGameStatus(response =>
            {
                // An error is logged and shown to the player, but any data sent alongside it is
                // still cached below.
                if(response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(response.Error);
                }

                if (response.Data != null)
                {
                    // Assigning through the property rather than the field is what pushes the rank
                    // to the profile and raises the updated event.
                    LocalCachedMetaGameStatusResponse = response.Data;
                }
                CoEx.SafeCall(callback, response.Data, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

       
        /// <summary>
        /// Follows the same error handling as the status fetch but caches nothing; the document
        /// goes only to the callback.
        /// </summary>
        public void GetPvpStatisticsDocument(int opponentId,
            Action<WheelPvPStatisticsDocument, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetPvpDocument(opponentId, (response) =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(response.Error);
                }

               CoEx.SafeCall(callback, response.Data, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public bool IsLowestRank(BasePlayer player)
        {
            // The player's rank is resolved through GetRank first, so a player with no meta rank
            // is compared as rank 0.
            var rank = GetRank(player).Rank;
            return IsLowestRank(rank);
        }

        public bool IsLowestRank(int rank)
        {
            // Compares against the smallest configured rank number, not against position in the
            // list.
            return rank == Ranks.Min(r => r.Rank);
        }

        public bool IsHighestRank(BasePlayer player)
        {
            var rank = GetRank(player).Rank;
            return IsHighestRank(rank);
        }

        public bool IsHighestRank(int rank)
        {
            return rank == Ranks.Max(r => r.Rank);
        }
        
        [Obsolete("Try to use GetMetaGameStatusCached() instead if possible, this value may not be up to date.")]
        public SocialChallengeLeaderboardRank GetCachedLocalPlayerRank()
        {
            // Reads the rank last copied onto the profile by the cached status setter, so it is
            // only as fresh as the last successful status fetch.
            var player = Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player;
            return GetRank(player);
        }

        public SocialChallengeLeaderboardRank GetRank(BasePlayer player)
        {
            // A player without a meta rank is treated as rank 0.
            if (player.HeadToHeadMetaRank.HasValue)
                return GetRank(player.HeadToHeadMetaRank.Value);
            else
                return GetRank(0);
        }

        public SocialChallengeLeaderboardRank GetRank(int rank)
        {
            // Returns null when no configured rank has this number.
            return Ranks.FirstOrDefault(r => r.Rank == rank);
        }

        public SocialChallengeLeaderboardRank GetNextRank(BasePlayer player)
        {
            var currentRank = GetRank(player);
            return GetNextRank(currentRank.Rank);
        }

        /// <summary>
        /// At or above the top configured rank the same rank is returned; otherwise the rank
        /// numbered one higher is looked up, e.g. with ranks 0 to 5, rank 2 gives 3 and rank 5
        /// gives 5. If no rank is numbered one higher, the result is null.
        /// </summary>
        public SocialChallengeLeaderboardRank GetNextRank(int rank)
        {
            var currentRank = GetRank(rank);
            if (currentRank.Rank >= Ranks.Max(item => item.Rank))
                return currentRank;
            else
                return GetRank(currentRank.Rank + 1);
        }

        public void Update(bool forceUpdate = false, Action onComplete = null)
        {
            // With friend games disabled, or current data and no force, the caller completes
            // immediately without a network request.
            if (!Singleton<SocialChallengeGamesService>.Instance.IsFriendGameEnabled || (IsDataUpToDate && !forceUpdate))
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            EventHandler completeHandler = (sender, args) =>
            {
                CoEx.SafeCall(onComplete);
            };

            // Subscribing before the IsUpdating check means a caller that arrives during a fetch
            // is still called back when that fetch ends. Three calls during one fetch give one
            // request and three onComplete calls. A forced call during a fetch joins the running
            // request instead of starting another.
            OnMetaGameStatusUpdated += completeHandler;

            if (IsUpdating)
            {
                return;
            }
            // The flag and the event are only touched here and in the completion below, so exactly
            // one request runs per batch of waiting callers.
            IsUpdating = true;
            GetMetaGameStatus((response, error) =>
            {
                // The completion runs whether the fetch succeeded or failed, so waiting callers
                // must check the cache themselves.
                IsUpdating = false;
                OnMetaGameStatusUpdated.InvokeIfNotNull(this);
                // Clearing the handlers after invoking them keeps callers from one fetch from
                // being called again by the next.
                OnMetaGameStatusUpdated = null;
            });
        }

        public void GetLeaderboard(
            SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType tabType,
            LeaderboardLoadType loadType,
            int? pageSize,
            long? startRank,
            Action<List<LeaderboardEntry>, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // A tab value not listed here sends no request and never calls the callback.
            switch (tabType)
            {
                case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyTitle:

                    // The title tab pages through the leaderboard of the local player's current
                    // rank, taken from the profile.
                    var rank = GetCachedLocalPlayerRank();
                    GetTitleLeaderboard(loadType, rank.Rank, pageSize, startRank, callback, priority);

                    break;
                case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.AllPlayers:

                    GetGlobalLeaderboard(loadType, pageSize, startRank, callback, priority);
                    break;
                case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyFriends:

                    // The friends leaderboard takes no paging arguments, so pageSize and startRank
                    // are dropped and the defaults apply.
                    GetFriendsLeaderboard(loadType, callback, priority);
                    break;
            }
        }

        private WheelNetworkRequest GetTitleLeaderboard(
            LeaderboardLoadType loadType,
            int titleRank,
            int? pageSize,
            long? startRank,
            Action<List<LeaderboardEntry>, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var requestParams = ComposeLeaderboardRequestParams(loadType, pageSize, startRank);
            // The cycle id is read from the cached status, so this requires a stored status
            // response.
            var cycleId = LocalCachedMetaGameStatusResponse.CycleId.ToString();
            var dictKey = "title";

            var request = WheelNetworkRequestFactory.GetSocialChallengeShardedRankLeaderboard(cycleId, titleRank, requestParams, response =>
            {
                // Unlike the status fetch, leaderboard errors are only logged; no alert is shown
                // to the player.
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                }
                else if (response.Data != null && response.Data.Entries != null)
                {
                    if (!SocialChallengeLeaderboards.ContainsKey(dictKey))
                        SocialChallengeLeaderboards.Add(dictKey, response.Data.Entries);
                    else
                        SocialChallengeLeaderboards[dictKey] = response.Data.Entries;
                }
                // The callback gets the entries, or null when no data came back, together with any
                // error.
                CoEx.SafeCall(callback, response.Data != null ? response.Data.Entries : null, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);

            return request;
        }

        public WheelNetworkRequest GetGlobalLeaderboard(
            LeaderboardLoadType loadType,
            int? pageSize,
            long? startRank,
            Action<List<LeaderboardEntry>, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Paging values left null fall back to the defaults set in
            // ComposeLeaderboardRequestParams.
            var requestParams = ComposeLeaderboardRequestParams(loadType, pageSize, startRank);
            var cycleId = LocalCachedMetaGameStatusResponse.CycleId.ToString();
            var dictKey = "global";

            var request = WheelNetworkRequestFactory.GetSocialChallengeGlobalLeaderboard(cycleId, requestParams, response =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                }
                else if (response.Data != null && response.Data.Entries != null)
                {
                    if (!SocialChallengeLeaderboards.ContainsKey(dictKey))
                        SocialChallengeLeaderboards.Add(dictKey, response.Data.Entries);
                    else
                        SocialChallengeLeaderboards[dictKey] = response.Data.Entries;
                }
                CoEx.SafeCall(callback, response.Data != null ? response.Data.Entries : null, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);

            return request;
        }

        public WheelNetworkRequest GetFriendsLeaderboard(LeaderboardLoadType loadType,
            Action<List<LeaderboardEntry>, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Only the load type is passed, so this request always uses page size 20 and start
            // rank 0.
            var requestParams = ComposeLeaderboardRequestParams(loadType);
            var cycleId = LocalCachedMetaGameStatusResponse.CycleId.ToString();
            var dictKey = "friends";

            var request = WheelNetworkRequestFactory.GetSocialChallengeFriendsLeaderboard(cycleId, requestParams, response =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                }
                else if (response.Data != null && response.Data.Entries != null)
                {
                    if (!SocialChallengeLeaderboards.ContainsKey(dictKey))
                        SocialChallengeLeaderboards.Add(dictKey, response.Data.Entries);
                    else
                        SocialChallengeLeaderboards[dictKey] = response.Data.Entries;
                }
                CoEx.SafeCall(callback, response.Data != null ? response.Data.Entries : null, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);

            return request;
        }

        private LeaderboardRequest ComposeLeaderboardRequestParams(
            LeaderboardLoadType loadType, 
            int? pageSize = null,
            long? startRank = null)
        {
            // Each null argument falls back to its default on its own; for example, pageSize null
            // and startRank 40 gives PageSize 20 and StartRank 40.
            return new LeaderboardRequest()
            {
                LoadType = loadType,
                PageSize = pageSize.HasValue ? pageSize.Value : DefaultLeaderboardPageSize,
                StartRank = startRank.HasValue ? startRank.Value : DefaultStartRank
            };
        }

        public void TrackSocialChallengeLeaderboards(string page, int playerRank = 0)
        {
        }
    }
}
