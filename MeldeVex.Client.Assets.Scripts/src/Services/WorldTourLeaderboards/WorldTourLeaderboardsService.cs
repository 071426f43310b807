/*
 * Keeps the client's World Tour league state and talks to the server about it: it fetches the
 * active season, the player's status and pending season results, stores leaderboard pages, and
 * derives view values such as the player's league, rank, qualification status and promotion type.
 * Update is the refresh entry point. It reloads the whole season when the season is missing or its
 * season or cycle has ended, and otherwise refreshes only the player status. Both requests feed
 * UpdatePlayerLeagueViewParams, which recomputes the status enum, badge and league name and raises
 * PlayerStatusUpdatedEvent. Player status lives in the nested PlayerStatusUpdater, which retries
 * on a growing delay after a won round until a newer version arrives, and logging out clears the
 * in-memory season state.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Client.Services;
using TorneVik.Common;
using Debug = UnityEngine.Debug;

namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards
{
    /// <summary>
    /// Singleton service that also handles UserLoggedOutEvent; its constructor registers it for
    /// that event, and Handle clears the in-memory season state.
    /// </summary>
    public class WorldTourLeaderboardsService : Singleton<WorldTourLeaderboardsService>,
        IDomainEventHandler,
        IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Holds the player status and its version bookkeeping; it is created once in the
        /// constructor, so PlayerStatus reads and writes do not see it null.
        /// </summary>
        private PlayerStatusUpdater PlayerStatusUpdaterInstance { get; set; }

        /// <summary>
        /// Forwards to the updater, so every assignment here also runs the updater's version check
        /// and may schedule a retry request.
        /// </summary>
        public WorldTourLeaguePlayerStatusResponse PlayerStatus
        {
            get
            {
                return PlayerStatusUpdaterInstance.PlayerStatus;
            }
            private set
            {
                PlayerStatusUpdaterInstance.PlayerStatus = value;
            }
        }

        /// <summary>
        /// Recomputed on every read from PlayerStatus and ActiveSeason, so code that needs it
        /// several times can hold it in a local, as PlayerLeagueRank does.
        /// </summary>
        public WorldTourLeaguePlayerCycleDto PlayerCycle
        {
            get
            {
                return GetCycle(PlayerStatus, ActiveSeason);
            }
        }

        private WorldTourLeaderboardsPlayerDataModel _previousPlayerData;
        /// <summary>
        /// Snapshot taken by SavePreviousPlayerData and compared by the two change flags below; the
        /// constructor loads it from the disk cache.
        /// </summary>
        public WorldTourLeaderboardsPlayerDataModel PreviousPlayerData
        {
            get { return _previousPlayerData; }
            private set
            {
                _previousPlayerData = value;
                // Every assignment is written straight to the disk cache, so the snapshot survives
                // restarts.
                DiskBasedCache.Set(WheelCacheKeys.WorldTourLeaderboardsPlayerDataModel, _previousPlayerData);
            }
        }

        /// <summary>
        /// Returns true if the active season does not match the previously recorded SeasonId.
        /// </summary>
        public bool IsPlayerSeasonChanged
        {
            get
            {
                // Example: with no saved snapshot and a season present it returns true; with
                // neither it returns false; with both present it compares ActiveSeason.Id against
                // the saved SeasonId.
                return (PreviousPlayerData == null && ActiveSeason != null)
                       || (PreviousPlayerData != null && ActiveSeason == null)
                       || (PreviousPlayerData != null
                           && ActiveSeason != null
                           && ActiveSeason.Id != PreviousPlayerData.SeasonId);
            }
        }

        /// <summary>
        /// Returns true if PlayerStatus.CycleId is present, and does not match the previously recorded CycleId.
        /// </summary>
        public bool IsPlayerCycleChanged
        {
            get
            {
                // Unlike the season check, a missing snapshot yields false here. PlayerCycle is
                // the entry whose CycleId equals ActiveSeason.CurrentCycleId, and
                // SavePreviousPlayerData stores that same CurrentCycleId. The comparison therefore
                // asks whether the season's current cycle has moved since the snapshot was taken.
                return PreviousPlayerData != null
                       && PlayerCycle != null
                       && (PlayerCycle.CycleId != PreviousPlayerData.CycleId
                           || !PreviousPlayerData.CycleId.HasValue);
            }
        }

        public WorldTourLeagueCycleSchedule CurrentCycleSchedule
        {
            get
            {
                // Looks up the schedule entry whose Id equals CurrentCycleId; the result is null
                // when no entry matches, and also when there is no season or no cycle list.
                return (ActiveSeason == null || ActiveSeason.Cycles.IsNullOrEmpty())
                    ? null
                    : ActiveSeason.Cycles.Find(cycle => cycle.Id == ActiveSeason.CurrentCycleId);
            }
        }

        public int? PlayerLeagueRank
        {
            get
            {
                // Reads PlayerCycle once into a local because each read of the property searches
                // the cycle list again.
                var playerCycle = PlayerCycle;
                return playerCycle != null ? playerCycle.LeagueRank : null;
            }
        }

        public bool PlayerHasEarningsInCurrentCycle
        {
            // Zero earnings count as none, so for this flag a player whose cycle entry exists but
            // has not scored yet is treated like one without an entry.
            get { return (PlayerCycle != null) && (PlayerCycle.CycleEarnings != 0); }
        }

        public int PlayerCurrentCycleEarnings
        {
            // Falls back to 0 when the player has no entry for the current cycle.
            get { return PlayerCycle != null ? PlayerCycle.CycleEarnings : 0; }
        }

        public WorldTourLeagueSeason ActiveSeason { get; private set; }

        public PlayerStatusInWTSeason PlayerStatusForActiveSeason { get; private set; }

        /// <summary>
        /// Filled from the active-season response; GetActiveSeason clears and refills this same
        /// list, while Reset replaces it with a new one.
        /// </summary>
        public List<WorldTourLeagueSeasonResults> PendingResults { get; private set; }

        public WorldTourLeagueSeasonResults FirstPendingResult
        {
            get
            {
                // The first queued result, or null when the list is empty.
                return PendingResults.Count > 0 ? PendingResults[0] : null;
            }
        }

        /// <summary>
        /// Defaults used by ComposeRequestParams when the caller passes no page size or start rank.
        /// </summary>
        private const int DefaultLeaderboardPageSize = 20;
        private const int DefaultStartRank = 1;

        /// <summary>
        /// Delay given to CoEx.WaitAndCallback before GetActiveSeason sends the request again after
        /// an error.
        /// </summary>
        private const float RetryWaitTime = 10f;

        public bool InActiveSeason
        {
            get { return ActiveSeason.IsSeasonActive(); }
        }

        public bool IsAccessToLeaderboardsAllowed
        {
            get
            {
                // Only Qualified and NotQualified grant access, so WaitingUpdate, NetworkError,
                // LowLevel and SeasonEnded all keep the leaderboards closed, even during an active
                // season.
                return HasPassedLevelGate
                    && InActiveSeason
                    && PlayerStatusForActiveSeason.EqualsAny(PlayerStatusInWTSeason.Qualified, PlayerStatusInWTSeason.NotQualified);
            }
        }

        public bool HasPassedLevelGate
        {
            get
            {
                // Uses the same unlock level as GetPlayerStatusForActiveSeason and
                // ShouldShowIntroTutorial.
                return AchievementService.Instance.AchievementData.Level >= GameConfigurations.WorldTourLeagues.UnlockLevel;
            }
        }

        public bool IsWaitingSeasonUpdate
        {
            get
            {
                // True while the updater is still waiting for a status version newer than the one
                // seen at show end.
                return HasPassedLevelGate && InActiveSeason && PlayerStatusForActiveSeason == PlayerStatusInWTSeason.WaitingUpdate;
            }
        }

        /// <summary>
        /// Set by Update while a request is in flight, so repeated Update calls do not queue
        /// duplicate requests.
        /// </summary>
        public bool Updating { get; private set; }

        private LeagueBadgeImageWrapper _leagueBadgeImage;
        public bool ShouldShowIntroTutorial
        {
            get
            {
                // Requires the feature flag, an uncompleted intro prompt and the unlock level; it
                // does not depend on an active season.
                return GameConfigurations.WorldTourLeagues.Enabled
                       && (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.WorldTourLeagueIntroPopup))
                       && (AchievementService.Instance.AchievementData.Level >= GameConfigurations.WorldTourLeagues.UnlockLevel);
            }
        }

        public string LeagueBadgeImage
        {
            // Null until a badge has been set or loaded from the disk cache.
            get { return _leagueBadgeImage != null ? _leagueBadgeImage.LeagueBadgeImage : null; }
            private set
            {
                // The string is stored inside a ProtoContract wrapper, which is the type the disk
                // cache writes here and reads back in the constructor.
                _leagueBadgeImage = new LeagueBadgeImageWrapper { LeagueBadgeImage = value };
                DiskBasedCache.Set(WheelCacheKeys.WorldTourLeaderboardsLeagueBadgeImage, _leagueBadgeImage);
            }
        }

        public string LeagueName { get; private set; }

        /// <summary>
        /// Holds the most recent page of entries for each leaderboard. League boards are keyed by
        /// league id, and the other tabs use the literal keys "global" and "friends".
        /// </summary>
        public Dictionary<string, List<LeaderboardEntry>> WorldTourLeaderboards
        {
            get { return _worldTourLeaderboards; }
            private set { _worldTourLeaderboards = value; }
        }

        private Dictionary<string, List<LeaderboardEntry>> _worldTourLeaderboards;

        /// <summary>
        /// Counts down to a future season start; it is replaced whenever a new active season with a
        /// future start arrives, and cleared after it fires.
        /// </summary>
        private DateTimeTimer.DateTimeTimerModel SeasonStartDateTimer { get; set; }

        [ProtoContract]
        public class LeagueBadgeImageWrapper
        {
            [ProtoMember(1)]
            public string LeagueBadgeImage { get; set; }
        }

        [ProtoContract]
        public class WorldTourLeaderboardsPlayerDataModel
        {
            [ProtoMember(1)]
            public string LeagueId { get; set; }

            [ProtoMember(2)]
            public int? CycleId { get; set; }

            [ProtoMember(3)]
            public string SeasonId { get; set; }
        }

        /// <summary>
        /// Marked obsolete as an error, so direct construction fails to compile; access goes
        /// through the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public WorldTourLeaderboardsService()
        {
            // Collections and the updater are created before anything reads them; the badge and
            // the previous-player snapshot come from the disk cache and may be null when nothing
            // was stored.
            PendingResults = new List<WorldTourLeagueSeasonResults>();
            WorldTourLeaderboards = new Dictionary<string, List<LeaderboardEntry>>();
            PlayerStatusUpdaterInstance = new PlayerStatusUpdater();
            _leagueBadgeImage = DiskBasedCache.Get<LeagueBadgeImageWrapper>(WheelCacheKeys.WorldTourLeaderboardsLeagueBadgeImage);
            _previousPlayerData = DiskBasedCache.Get<WorldTourLeaderboardsPlayerDataModel>(WheelCacheKeys.WorldTourLeaderboardsPlayerDataModel);

            // Registers for logout so that Handle can call Reset.
            DomainEvents.RegisterDomainEventHandler<UserLoggedOutEvent>(this);
        }

        public void Update()
        {
            // Below the unlock level nothing is fetched, and a refresh already in flight blocks a
            // second one.
            if (!HasPassedLevelGate || Updating)
            {
                return;
            }

            Updating = true;

            // Example: if the cycle schedule says the current cycle has ended, the whole season is
            // reloaded to pick up the new cycle id. The player status is not refreshed against the
            // stale cycle.
            if (ActiveSeason == null || string.IsNullOrEmpty(ActiveSeason.Id)
                || ActiveSeason.IsSeasonEnded()
                || CurrentCycleSchedule.IsCycleEnded())
            {
                // Updating stays true while this request keeps retrying after errors, because its
                // callback runs only once a response arrives without an error.
                GetActiveSeason(
                    (response, error) => {
                        Updating = false;
                    });
            }
            else if (InActiveSeason)
            {
                // Within a known, running season only the player's status is refreshed.
                GetWorldTourLeaderboardPlayerStatus(
                    (response, error) => {
                        Updating = false;
                    });
            }
            else
            {
                // No request was queued, so the flag is cleared here; otherwise later Update calls
                // would keep returning early.
                Updating = false;
            }
        }

        /// <summary>
        /// Returns the player's cycle entry whose CycleId equals the season's CurrentCycleId. It
        /// returns null when either argument is null or no entry matches. TrackPopup also calls it
        /// with a past season result instead of the live state.
        /// </summary>
        public WorldTourLeaguePlayerCycleDto GetCycle(
            WorldTourLeaguePlayerStatusResponse playerStatus,
            WorldTourLeagueSeason activeSeason)
        {
            return (playerStatus == null || activeSeason == null) ?
                null :
                playerStatus.PlayerCycleDtos.Find(cycle => cycle.CycleId == activeSeason.CurrentCycleId);
        }

        private WheelNetworkRequest GetActiveSeason(
            Action<WorldTourLeagueActiveSeasonResponse, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var networkRequest = WheelNetworkRequestFactory.GetWorldTourLeaderboardActiveSeason(
                response => {
                    // On error the response is logged, and the same request is scheduled again
                    // after RetryWaitTime with the original callback and priority. Returning here
                    // skips the state updates, the event and the callback for this attempt.
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                        // Retry getting active season after a delay
                        CoEx.WaitAndCallback(CoEx.Instance, RetryWaitTime,
                            () => {
                                GetActiveSeason(callback, priority);
                            });
                        return;
                    }
                    else if (response.Data != null)
                    {
                        // Season and status are replaced from the same response, so PlayerCycle is
                        // derived from a matching pair right after this point.
                        ActiveSeason = response.Data.ActiveSeason;
                        PlayerStatus = response.Data.PlayerStatus;

                        // The list is emptied before refilling, so results missing from this
                        // response are dropped; a null or empty list leaves it empty.
                        PendingResults.Clear();
                        if (!response.Data.PendingResults.IsNullOrEmpty()) {
                            foreach (var result in response.Data.PendingResults) {
                                PendingResults.Add(result);
                            }
                        }

                        if (ActiveSeason != null) {
                            WoFDebug.LogFormatted("WTLeaderboards GET ActiveSeason, PlayerStatus, and PendingResults - season ends {0}, now is {1}",
                                ActiveSeason.EndDate, DateTime.UtcNow);
                        }
                        else {
                            WoFDebug.Log("WTLeaderboards GET ActiveSeason, PlayerStatus, and PendingResults. ActiveSeason is null.");
                        }

                        // A season that has not started yet gets a timer set to its StartDate, so
                        // SeasonStartedEvent is raised when it begins.
                        if (ActiveSeason != null && ActiveSeason.StartDate > DateTime.UtcNow) {
                            if (SeasonStartDateTimer != null) {
                                // The old timer is unsubscribed and stopped before being dropped,
                                // so it cannot raise a second SeasonStartedEvent for an outdated
                                // season.
                                SeasonStartDateTimer.TimerExpired -= SeasonStartDateTimerExpiredHandler;
                                if (SeasonStartDateTimer.IsRunning) {
                                    SeasonStartDateTimer.Reset();
                                }
                                SeasonStartDateTimer = null;
                            }

                            SeasonStartDateTimer = new DateTimeTimer.DateTimeTimerModel(" : ");
                            SeasonStartDateTimer.TimerExpired += SeasonStartDateTimerExpiredHandler;
                            SeasonStartDateTimer.Start(ActiveSeason.StartDate);
                        }
                    }

                    // Recomputes the status enum, badge and league name from the newly stored
                    // season and status, and raises PlayerStatusUpdatedEvent.
                    UpdatePlayerLeagueViewParams(response.Error != null);

                    if (response.Data != null) {
                        // Raised only when a payload arrived; a response with neither error nor
                        // data leaves ActiveSeason unchanged and skips this event.
                        DomainEvents.Raise(new ActiveSeasonUpdatedEvent(ActiveSeason));
                    }

                    // SafeCall is used because callback defaults to null.
                    callback.SafeCall(response.Data, response.Error);
                }, priority);

            WheelNetworkService.QueueNetworkRequest(networkRequest);

            return networkRequest;
        }

        public void UpdatePlayerLeagueViewParams(bool networkErrorOccurred = false)
        {
            // A null league reaches both constant lookups when the player has no current league.
            // The badge name is written to the disk cache through the LeagueBadgeImage setter on
            // every call.
            PlayerStatusForActiveSeason = GetPlayerStatusForActiveSeason(networkErrorOccurred);
            var worldTourLeague = GetCurrentWorldTourLeague();
            LeagueBadgeImage = WorldTourLeaderboardsConstants.GetBadgeSpriteName(worldTourLeague);
            LeagueName = WorldTourLeaderboardsConstants.GetLeagueName(worldTourLeague);
            DomainEvents.Raise(new PlayerStatusUpdatedEvent(PlayerStatus));
        }

        /// <summary>
        /// Sends a claim for a single season by wrapping seasonId in a one-element list; the
        /// callback receives the response data and error.
        /// </summary>
        public WheelNetworkRequest ClaimPrizes(string seasonId, Action<WorldTourLeagueClaimPrizeResponse, Error> callback = null)
        {
            var seasons = new List<string> { seasonId };
            var networkRequestWorldTourClaimPrize = WheelNetworkRequestFactory.ClaimWorldTourLeaderboardPrizes(
                seasons,
                response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    if (response.Data != null) {
                        WoFDebug.Log(string.Format("WTLeaderboards POST Claim prizes for seasonId: {0}", seasonId));
                    }

                    callback.SafeCall(response.Data, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(networkRequestWorldTourClaimPrize);
            return null;
        }

        public void GetLeaderboard(WorldTourLeaderboardsView.WorldTourLeaderboardsTabType tabType,
            LeaderboardLoadType loadType,
            int? pageSize = null,
            long? startRank = null,
            Action<List<LeaderboardEntry>, Error> callback = null)
        {
            // Tab values outside these three do nothing and never invoke the callback. The friends
            // board ignores pageSize and startRank.
            switch (tabType) {
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
                    GetLeagueLeaderboard(loadType, pageSize, startRank, callback);
                    break;
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
                    GetGlobalLeaderboard(loadType, pageSize, startRank, callback);
                    break;
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Friends:
                    GetFriendsLeaderboard(loadType, callback);
                    break;
            }
        }

        public WheelNetworkRequest GetLeagueLeaderboard(LeaderboardLoadType loadType, int? pageSize = null,
            long? startRank = null, Action<List<LeaderboardEntry>, Error> callback = null)
        {
            // When there is no active season, or the player has no league in the current cycle, no
            // request is made, null is returned and the callback is never called.
            if (!InActiveSeason || PlayerCycle == null || string.IsNullOrEmpty(PlayerCycle.LeagueId)) {
                return null;
            }

            // Only the league board sends the current cycle id; the other boards leave it at the
            // default 0.
            var request = ComposeRequestParams(loadType, pageSize, startRank, ActiveSeason.CurrentCycleId);

            // Season and league ids are captured now. The response is therefore stored under the
            // league the player belonged to when the request was made, even if PlayerCycle changes
            // before the response returns.
            var seasonId = ActiveSeason.Id;
            var leagueId = PlayerCycle.LeagueId;

            var dictKey = leagueId;

            var network = WheelNetworkRequestFactory.GetWorldTourLeagueLeaderboard(
                seasonId, leagueId, request, response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }
                    else if (response.Data != null && response.Data.Entries != null) {
                        // Each successful response overwrites the stored list for its key rather
                        // than appending to it, so the dictionary holds only the latest page.
                        if (!WorldTourLeaderboards.ContainsKey(dictKey)) {
                            WorldTourLeaderboards.Add(dictKey, response.Data.Entries);
                        } else {
                            WorldTourLeaderboards[dictKey] = response.Data.Entries;
                        }
                    }

                    // The callback gets the entries even when they were not stored, and null when
                    // there is no payload.
                    callback.SafeCall(response.Data != null ? response.Data.Entries : null, response.Error);
                },
      NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(network);
            return network;
        }

        public WheelNetworkRequest GetGlobalLeaderboard(LeaderboardLoadType loadType, int? pageSize = null,
            long? startRank = null, Action<List<LeaderboardEntry>, Error> callback = null)
        {
            if (!InActiveSeason) {
                return null;
            }

            // No cycle id is passed, so the request carries CycleId 0.
            var request = ComposeRequestParams(loadType, pageSize, startRank);

            // A fixed key, so the global board uses one dictionary slot across seasons and pages.
            const string dictKey = "global";
            var seasonId = ActiveSeason.Id;

            var network = WheelNetworkRequestFactory.GetWorldTourGlobalLeaderboard(seasonId, request,
                response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }
                    else if (response.Data != null && response.Data.Entries != null) {
                        if (!WorldTourLeaderboards.ContainsKey(dictKey)) {
                            WorldTourLeaderboards.Add(dictKey, response.Data.Entries);
                        } else {
                            WorldTourLeaderboards[dictKey] = response.Data.Entries;
                        }
                    }

                    callback.SafeCall(response.Data != null ? response.Data.Entries : null, response.Error);
                },
      NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(network);
            return network;
        }

        public WheelNetworkRequest GetFriendsLeaderboard(LeaderboardLoadType loadType,
            Action<List<LeaderboardEntry>, Error> callback)
        {
            // Same precondition as the global board: outside an active season there is no request
            // and no callback.
            if (!InActiveSeason) {
                return null;
            }

            // Only the load type is set; page size 20, start rank 1 and cycle 0 come from the
            // defaults.
            var request = ComposeRequestParams(loadType);

            const string dictKey = "friends";
            var seasonId = ActiveSeason.Id;

            var network = WheelNetworkRequestFactory.GetWorldTourFriendsLeaderboard(seasonId, request,
                response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }
                    else if (response.Data != null && response.Data.Entries != null) {
                        if (!WorldTourLeaderboards.ContainsKey(dictKey)) {
                            WorldTourLeaderboards.Add(dictKey, response.Data.Entries);
                        } else {
                            WorldTourLeaderboards[dictKey] = response.Data.Entries;
                        }
                    }

                    var data = (response.Data != null) ? response.Data.Entries : null;

                    callback.SafeCall(data, response.Error);
                },
      NetworkRequestPriority.High);

            WheelNetworkService.QueueNetworkRequest(network);
            return network;
        }

        private WorldTourLeagueLeaderboardRequest ComposeRequestParams(LeaderboardLoadType loadType,
            int? pageSize = null, long? startRank = null, int? cycleId = null) {
            // Example: GetGlobalLeaderboard(loadType) yields PageSize 20, StartRank 1 and CycleId
            // 0. GetLeagueLeaderboard with pageSize 50 during current cycle 3 yields PageSize 50,
            // StartRank 1 and CycleId 3.
            var request = new WorldTourLeagueLeaderboardRequest {
                LoadType = loadType,
                PageSize = pageSize ?? DefaultLeaderboardPageSize,
                StartRank = startRank ?? DefaultStartRank,
                CycleId = cycleId ?? 0
            };

            return request;
        }

        public WheelNetworkRequest GetWorldTourLeaderboardPlayerStatus(
            Action<WorldTourLeaguePlayerStatusResponse, Error> onComplete = null)
        {
            // Outside an active season the callback runs at once with two nulls and nothing is
            // queued; PlayerStatusUpdater's retry timer also calls this overload.
            if (!InActiveSeason) {
                onComplete.SafeCall(null, null);
                return null;
            }

            var seasonId = ActiveSeason.Id;

            var networkRequest = WheelNetworkRequestFactory.GetWorldTourLeaderboardPlayerStatus(seasonId,
                response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    if (response.Data != null) {
                        // Assigning through PlayerStatus runs the updater's version check, which
                        // may clear the waiting state or schedule another attempt.
                        PlayerStatus = response.Data;
                        WoFDebug.Log("WTLeaderboards GET PlayerStatus");
                    }

                    // A failed request sets PlayerStatusForActiveSeason to NetworkError until a
                    // later update succeeds.
                    UpdatePlayerLeagueViewParams(response.Error != null);
                    onComplete.SafeCall(response.Data, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(networkRequest);
            return networkRequest;
        }

        /// <summary>
        /// Adds points for the player. The season and cycle ids are read now, so the points go to
        /// the cycle that was current when the call was made.
        /// </summary>
        public WheelNetworkRequest IncrementWorldTourLeaderboardPlayerPoint(int point) {
            if (!InActiveSeason)
            {
                return null;
            }

            var seasonId = ActiveSeason.Id;

            var season = ActiveSeason;
            var currentCycleId = season.CurrentCycleId;

            var network = WheelNetworkRequestFactory.IncrementWorldTourLeaderboardPlayerPoint(
                seasonId,
                currentCycleId,
                point,
                response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    if (response.Data != null) {
                        // The server answers with the full player status, which replaces the
                        // stored one and passes through the updater's version check.
                        PlayerStatus = response.Data;
                        WoFDebug.Log("Leaderboard season score is: " + response.Data.SeasonEarnings + " points");
                    }

                    UpdatePlayerLeagueViewParams(response.Error != null);
                });

            WheelNetworkService.QueueNetworkRequest(network);
            return network;
        }

        /// <summary>
        /// Null when the player has no entry for the current cycle, the season is not active, or
        /// the entry has no league id; otherwise the league is looked up in the active season.
        /// </summary>
        public WorldTourLeague GetCurrentWorldTourLeague()
        {
            var playerCycle = PlayerCycle;
            if (playerCycle == null || !InActiveSeason || playerCycle.LeagueId == null)
            {
                return null;
            }
            return ActiveSeason.GetLeagueById(playerCycle.LeagueId);
        }

        /// <summary>
        /// Fetches the status for the given player id and passes it to onComplete without storing
        /// it or touching the view state.
        /// </summary>
        public WheelNetworkRequest GetWorldTourLeaderboardPlayerStatus(int playerId,
            Action<WorldTourLeaguePlayerStatusResponse, Error> onComplete = null)
        {
            if (!InActiveSeason) {
                onComplete.SafeCall(null, null);
                return null;
            }

            var seasonId = ActiveSeason.Id;

            var networkRequest = WheelNetworkRequestFactory.GetWorldTourLeaderboardPlayerStatus(seasonId, playerId,
                response => {
                    if (response.Error != null) {
                        WoFDebug.LogCommonError(response.Error);
                    }

                    onComplete.SafeCall(response.Data, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(networkRequest);
            return networkRequest;
        }

        /// <summary>
        /// Resolves the league a pending result ended in, looking in that result's own season
        /// rather than the active one. It returns null when the result, its status or its final
        /// league id is missing, or when no league matches.
        /// </summary>
        public WorldTourLeague PendingResultPlayerLeague(WorldTourLeagueSeasonResults pendingResult) {
            if ((pendingResult == null) || (pendingResult.PlayerStatus == null)) {
                return null;
            }

            var leagueId = pendingResult.PlayerStatus.FinalLeagueId;
            if (string.IsNullOrEmpty(leagueId)) {
                return null;
            }

            return pendingResult.Season.Leagues.Find(league => league.Id == leagueId);
        }

        public List<Prize> PendingResultPlayerLeaguePrizes(WorldTourLeagueSeasonResults pendingResult) {
            var playerLeague = PendingResultPlayerLeague(pendingResult);
            // Null when the final league cannot be resolved.
            return playerLeague == null ? null : playerLeague.Prizes;
        }

        public List<Prize> PendingResultPlayerGlobalPrizes(WorldTourLeagueSeasonResults pendingResult) {
            if ((pendingResult == null) || !pendingResult.PlayerStatus.GlobalRank.HasValue) {
                return null;
            }

            // Sorts the season's prize tiers in place by ascending RankThreshold, so Find picks
            // the smallest threshold that still covers the rank.
            pendingResult.Season.GlobalPrizes.Sort(new System.Comparison<TournamentRankPrize>(
               (x, y) => x.RankThreshold.CompareTo(y.RankThreshold)));

            // Example: thresholds 100, 10 and 1 sort to 1, 10, 100. A global rank of 7 matches the
            // tier with threshold 10, a rank of 1 matches threshold 1, and a rank of 150 matches
            // none, giving null.
            var rankPrize = pendingResult.Season.GlobalPrizes.Find(
                x => pendingResult.PlayerStatus.GlobalRank.Value <= x.RankThreshold);

            return (rankPrize != null) ? rankPrize.Prizes : null;
        }

        /// <summary>
        /// Checks run in priority order: below the unlock level first, then a network error, then a
        /// pending version update, then qualification in the current cycle. Anything else counts as
        /// SeasonEnded.
        /// </summary>
        private PlayerStatusInWTSeason GetPlayerStatusForActiveSeason(bool networkErrorOccurred = false)
        {
            if (AchievementService.Instance.AchievementData.Level < GameConfigurations.WorldTourLeagues.UnlockLevel)
            {
                return PlayerStatusInWTSeason.LowLevel;
            }

            if (networkErrorOccurred)
            {
                return PlayerStatusInWTSeason.NetworkError;
            }

            if (InActiveSeason) {
                if (PlayerStatusUpdaterInstance.ExpectingUpdatedVersion) {
                    return PlayerStatusInWTSeason.WaitingUpdate;
                }

                // An active season without a matching cycle schedule also falls through to
                // SeasonEnded.
                if (CurrentCycleSchedule != null) {
                    // A player counts as qualified only when the current cycle entry exists and
                    // carries a league rank.
                    if ((PlayerCycle == null) || !PlayerCycle.LeagueRank.HasValue) {
                        return PlayerStatusInWTSeason.NotQualified;
                    }

                    return PlayerStatusInWTSeason.Qualified;
                }
            }

            return PlayerStatusInWTSeason.SeasonEnded;
        }

        public void TrackPopup(string notificationType, WorldTourNotificationAction action,
            WorldTourLeagueSeasonResults seasonResult = null,
            WorldTourLeaderboard? leaderboard = null,
            WorldTourLeaderboardsPromotionType? leagueMovement = null)
        {
            // With a season result, the past season and its status are tracked; without one, the
            // live ActiveSeason, PlayerStatus and PlayerCycle are used.
            var season = seasonResult != null ? seasonResult.Season : ActiveSeason;
            var playerStatus = seasonResult != null ? seasonResult.PlayerStatus : PlayerStatus;
            var playerCycle = seasonResult != null ? GetCycle(playerStatus, season) : PlayerCycle;

            var trackingInfo = new WorldTourNotificationAnalyticInfo();
            // Nothing is sent unless the season, the status, the cycle and the cycle's league are
            // all found.
            if (FillInBasicTrackingInfo(trackingInfo, season, playerStatus, playerCycle)) {
                trackingInfo.NotificationType = notificationType;
                trackingInfo.Action = action;

                switch (notificationType) {
                    case "award_claim":
                        if (seasonResult != null) {
                            WoFDebug.Assert(leaderboard.HasValue, "World Tour Leaderboard type isn't set.");

                            trackingInfo.Leaderboard = leaderboard.Value;
                            // The rank is the global rank for the global board and the cycle's
                            // league rank otherwise; a missing rank is reported as 0.
                            trackingInfo.Rank = (leaderboard.Value == WorldTourLeaderboard.Global) ? playerStatus.GlobalRank : playerCycle.LeagueRank;
                            trackingInfo.Rank = trackingInfo.Rank ?? 0;
                            trackingInfo.FinalBalance = playerStatus.SeasonEarnings;

                            List<Prize> prizes = null;
                            // Level-board awards come from the final league's prizes, and any
                            // other board uses the global prize tiers. Only the first prize's
                            // commodity key and quantity are reported.
                            if (leaderboard.Value == WorldTourLeaderboard.Level) {
                                prizes = PendingResultPlayerLeaguePrizes(seasonResult);
                            }
                            else {
                                prizes = PendingResultPlayerGlobalPrizes(seasonResult);
                            }

                            if (!prizes.IsNullOrEmpty()) {
                                var firstPrize = prizes[0];
                                trackingInfo.AwardType = firstPrize.CommodityKey;
                                trackingInfo.AwardAmount = firstPrize.Quantity;
                            }
                        }

                    break;

                    case "league_update":
                        // A missing movement is reported as None; other notification types send
                        // only the basic fields, the type and the action.
                        trackingInfo.LeagueMovement = leagueMovement.HasValue ? leagueMovement.Value : WorldTourLeaderboardsPromotionType.None;
                    break;
                }

                AnalyticsService.Instance.TrackWorldTourNotification(trackingInfo);
            }
        }

        public void TrackWorldTourLeaderboards(string page, int playerRank = 0) {
            var trackingInfo = new WorldTourLeaderboardsAnalyticInfo();
            if (FillInBasicTrackingInfo(trackingInfo, ActiveSeason, PlayerStatus, PlayerCycle)) {
                trackingInfo.Page = page;
                trackingInfo.Balance = PlayerStatus.SeasonEarnings;
                // The rewards page always reports rank 0, whatever rank was passed.
                trackingInfo.Rank = page != "rewards" ? playerRank : 0;
                AnalyticsService.Instance.TrackWorldTourLeaderboards(trackingInfo);
            }
        }

        private bool FillInBasicTrackingInfo(WorldTourAnalyticsInfoBase trackingInfo,
            WorldTourLeagueSeason trackingSeason, WorldTourLeaguePlayerStatusResponse trackingPlayerStatus, WorldTourLeaguePlayerCycleDto trackingPlayerCycle) {
            // Returns true only after the season dates, id and league badge name are filled in;
            // the league is looked up in the given season, which need not be the active one.
            if (trackingSeason != null && trackingPlayerStatus != null && trackingPlayerCycle != null) {
                var trackingWorldTourLeague = GetLeagueByLeagueId(trackingPlayerCycle.LeagueId, trackingSeason);
                if (trackingWorldTourLeague != null) {
                    trackingInfo.SeasonStart = trackingSeason.StartDate;
                    trackingInfo.SeasonEnd = trackingSeason.EndDate;
                    trackingInfo.SeasonId = trackingSeason.Id;
                    trackingInfo.SeasonLevel = trackingWorldTourLeague.Badge.Name;

                    return true;
                }
            }

            return false;
        }

        private WorldTourLeague GetLeagueByLeagueId(string leagueId, WorldTourLeagueSeason season) {
            // Null for a null season, an empty league list, a null or empty id, or an id with no
            // match.
            if ((season != null) && !season.Leagues.IsNullOrEmpty() && !string.IsNullOrEmpty(leagueId)) {
                var trackingWorldTourLeague = season.Leagues.Find(league => league.Id == leagueId);
                return trackingWorldTourLeague;
            }

            return null;
        }

        public WorldTourLeague GetLeagueByLeagueId(string leagueId) {
            return GetLeagueByLeagueId(leagueId, ActiveSeason);
        }

        public WorldTourLeaderboardsPromotionType? GetCurrentPlayerPromotionType() {
            var league = GetCurrentWorldTourLeague();

            // Only a qualified player with nonzero earnings and a league rank in the current cycle
            // gets a movement type; everyone else gets null rather than None.
            if (PlayerStatusForActiveSeason.Equals(PlayerStatusInWTSeason.Qualified) && PlayerHasEarningsInCurrentCycle && PlayerLeagueRank.HasValue)
            {
                return GetPlayerPromotionType(PlayerLeagueRank.Value);
            }

            return null;
        }

        public WorldTourLeaderboardsPromotionType GetPlayerPromotionType(long rank) {
            var leagueMovementType = WorldTourLeaderboardsPromotionType.None;

            var league = GetCurrentWorldTourLeague();
            if (league != null) {
                var promotionRank = league.GetPromotionPosition();
                var demotionRank = league.GetDemotionPosition();

                // Promotion is checked first, so it wins if the two thresholds overlap. Example:
                // with promotion position 10 and demotion position 40, rank 5 gives Promotion,
                // rank 25 gives None, and ranks 40 and above give Demotion.
                if (rank <= promotionRank)
                {
                    leagueMovementType = WorldTourLeaderboardsPromotionType.Promotion;
                }
                else if (rank >= demotionRank)
                {
                    leagueMovementType = WorldTourLeaderboardsPromotionType.Demotion;
                }
            }
            // None when the player has no current league.
            return leagueMovementType;
        }

        public void SavePreviousPlayerData()
        {
            // Records the current season id, cycle id and league for later comparison by
            // IsPlayerSeasonChanged and IsPlayerCycleChanged; the setter writes the snapshot to
            // disk.
            PreviousPlayerData = new WorldTourLeaderboardsPlayerDataModel
            {
                SeasonId = ActiveSeason == null ? null : ActiveSeason.Id,
                CycleId = ActiveSeason == null ? (int?)null : ActiveSeason.CurrentCycleId,
                LeagueId = PlayerCycle != null ? PlayerCycle.LeagueId : null
            };
        }

        private void SeasonStartDateTimerExpiredHandler(object sender, EventArgs args) {
            // Raises SeasonStartedEvent, then detaches and drops the one-shot timer so a later
            // season can create a fresh one.
            DomainEvents.Raise(new SeasonStartedEvent());

            if (SeasonStartDateTimer != null) {
                SeasonStartDateTimer.TimerExpired -= SeasonStartDateTimerExpiredHandler;

                if (SeasonStartDateTimer.IsRunning) {
                    SeasonStartDateTimer.Reset();
                }

                SeasonStartDateTimer = null;
            }
        }

        private void Reset() {
            ActiveSeason = null;
            // If the updater was waiting for a newer version, this null assignment schedules
            // another attempt. The updater's Reset below then zeroes the attempt count, resets the
            // timer and clears the waiting flag.
            PlayerStatus = null;

            // New collections replace the old ones; the persisted previous-player snapshot and
            // badge are left as they are.
            PendingResults = new List<WorldTourLeagueSeasonResults>();
            WorldTourLeaderboards = new Dictionary<string, List<LeaderboardEntry>>();

            PlayerStatusUpdaterInstance.Reset();
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }

        /// <summary>
        /// Wraps the player status with version tracking. After a won round it expects a newer
        /// version from the server, and it retries the status request on a growing delay until one
        /// arrives or the attempts run out.
        /// </summary>
        private class PlayerStatusUpdater : IDomainEventHandler,
            IDomainEventHandler<ShowEndEvent>
        {
            /// <summary>
            /// Upper bound on retry attempts for one wait.
            /// </summary>
            private const int MaxUpdateAttempts = 7;
            private WorldTourLeaguePlayerStatusResponse _playerStatus;
            /// <summary>
            /// Delays in seconds, indexed by attempt number minus one; attempts past the third
            /// reuse the last value.
            /// </summary>
            private readonly int[] _retryTimes = { 2, 10, 40 };

            public PlayerStatusUpdater()
            {
                // Starting at -1 means any non-negative version in the first response is accepted
                // as newer.
                LastVersion = -1;

                UpdateAttemptTimer = new DateTimeTimer.DateTimeTimerModel(" : ");

                // Registers for show end so that a won round can set the waiting flag.
                DomainEvents.RegisterDomainEventHandler<ShowEndEvent>(this);
            }

            public bool ExpectingUpdatedVersion { get; private set; }

            private DateTimeTimer.DateTimeTimerModel UpdateAttemptTimer { get; set; }

            // The last received version of the player's status, from the server or the client.
            private int LastVersion { get; set; }

            // The number of attempts that have been made for an update request.
            private int AttemptNumber { get; set; }

            // The amount of time, in seconds, to wait after a request is sent, before sending another request for an update.
            private int RetryTimeInSeconds
            {
                get
                {
                    // Example: attempt 1 waits 2 seconds, attempt 2 waits 10, and attempts 3
                    // through 7 wait 40; an attempt number of 0 is clamped to the first entry.
                    var i = AttemptNumber - 1;
                    if (i < 0)
                    {
                        i = 0;
                    }
                    else if (i >= _retryTimes.Length)
                    {
                        i = _retryTimes.Length - 1;
                    }
                    return _retryTimes[i];
                }
            }

            public WorldTourLeaguePlayerStatusResponse PlayerStatus
            {
                get { return _playerStatus; }
                set
                {
                    _playerStatus = value;

                    // A status without a version is accepted outright, and a versioned one only if
                    // it is newer than LastVersion; acceptance records the version and clears the
                    // waiting state. Example: while waiting with LastVersion 5, version 5 is not
                    // newer, so another attempt is scheduled, while version 6 ends the retries.
                    if (_playerStatus != null && (!_playerStatus.Version.HasValue || _playerStatus.Version.Value > LastVersion))
                    {
                        if (_playerStatus.Version.HasValue)
                        {
                            LastVersion = _playerStatus.Version.Value;
                        }

                        Reset();
                    }

                    // Runs after the version check, so a stale or null status received while
                    // waiting leads to another attempt.
                    if (ExpectingUpdatedVersion)
                    {
                        ScheduleRetryUpdate();
                    }
                }
            }

            public void Reset()
            {
                // Called when a newer status is accepted, after the last attempt, and from the
                // service's Reset.
                AttemptNumber = 0;
                UpdateAttemptTimer.Reset();
                ExpectingUpdatedVersion = false;
            }

            private void ScheduleRetryUpdate()
            {
                // Attempt numbers run from 1 to 7; once seven have been scheduled, the next call
                // resets instead of waiting again.
                if (AttemptNumber < MaxUpdateAttempts)
                {
                    AttemptNumber++;

                    // The timer is reset before it is restarted, so each attempt measures its own
                    // delay from now.
                    UpdateAttemptTimer.Reset();
                    UpdateAttemptTimer.TimerExpired += RetryUpdateTimerExpiredHandler;
                    UpdateAttemptTimer.Start(TimeSpan.FromSeconds(RetryTimeInSeconds));
                }
                else
                {
                    Reset();
                }
            }

            private void RetryUpdateTimerExpiredHandler(object sender, EventArgs args)
            {
                // Detaches itself so the next scheduled attempt can attach it again without
                // stacking handlers.
                UpdateAttemptTimer.TimerExpired -= RetryUpdateTimerExpiredHandler;

                // When this sends a request, the response passes through the PlayerStatus setter,
                // which either ends the wait or schedules the next attempt.
                Instance.GetWorldTourLeaderboardPlayerStatus();
            }

            public void Handle(ShowEndEvent evt)
            {
                // Only a won standard round by a player past the level gate starts the wait for a
                // newer status.
                if (Instance.HasPassedLevelGate && evt.Request.DidUserWinStandardRound)
                {
                    ExpectingUpdatedVersion = true;

                    // The current version becomes the baseline, so only a status with a higher
                    // version ends the wait.
                    if (Instance.PlayerStatus != null && Instance.PlayerStatus.Version.HasValue)
                    {
                        LastVersion = Instance.PlayerStatus.Version.Value;
                    }
                }
            }
        }
    }
}
