/*
 * Keeps the client's view of tournaments: headers, full tournament records, global and buddy
 * leaderboards, prize-rank standings and unclaimed prizes. Each of these is loaded from
 * DiskBasedCache when the singleton is built and written back after it changes. Network methods
 * build requests through WheelNetworkRequestFactory and queue them on WheelNetworkService. Their
 * callbacks update the caches first and then pass the data on to callers. The header list acts as
 * the master index: each successful header refresh removes entries keyed by tournament ids it no
 * longer lists from the other dictionaries. Entry paths confirm the entry fee through UIService
 * before GameManager creates the show, and a logout event wipes every cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using LeaderboardRequest = MeldeVex.Common.Models.Leaderboards.LeaderboardRequest;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Tournaments.PrizeTiers;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Services.Tournaments
{
    public class TournamentService : Singleton<TournamentService>, IDomainEventHandler, IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Obsolete with error set to true makes any direct call to this constructor a compile
        /// error. It restores every cache from disk, using empty collections when nothing is
        /// stored, except PendingTournamentResults, which may come back null. It then registers for
        /// logout so that Reset runs.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public TournamentService()
        {
            TournamentHeaders = DiskBasedCache.Get<Dictionary<string, TournamentHeader>>(WheelCacheKeys.TournamentHeaders) ?? new Dictionary<string, TournamentHeader>();
            Tournaments = DiskBasedCache.Get<Dictionary<string, GetTournamentResponse>>(WheelCacheKeys.Tournaments) ?? new Dictionary<string, GetTournamentResponse>();
            PendingTournamentResults = DiskBasedCache.Get<List<TournamentWinResult>>(WheelCacheKeys.PendingTournamentResults);
            Leaderboards = DiskBasedCache.Get<Dictionary<string, List<LeaderboardEntry>>>(WheelCacheKeys.Leaderboards) ?? new Dictionary<string, List<LeaderboardEntry>>();
            BuddiesLeaderboards = DiskBasedCache.Get<Dictionary<string, List<LeaderboardEntry>>>(WheelCacheKeys.BuddiesLeaderboard) ?? new Dictionary<string, List<LeaderboardEntry>>();
            Standings = DiskBasedCache.Get<Dictionary<string, GetStandingsResponse>>(WheelCacheKeys.TournamentStandings) ?? new Dictionary<string, GetStandingsResponse>();
            UnclaimedPrizes = DiskBasedCache.Get<List<PrizeTier>>(WheelCacheKeys.TournamentUnclaimedPrizes) ?? new List<PrizeTier>();
            TournamentHeadersRefreshDue = DiskBasedCache.Get<DateTime>(WheelCacheKeys.TournamentHeadersRefreshDue);
            DomainEvents.RegisterDomainEventHandler<UserLoggedOutEvent>(this);
        }

        /// <summary>
        /// Page size for leaderboard requests that do not pass one, including both requests made by
        /// RefreshLeaderboards.
        /// </summary>
        public static int DefaultPageSize = 20;
        /// <summary>
        /// Value returned by GetShowCountTournamentScore for Premium headers. The field is public
        /// and mutable, so the result follows whatever it holds at call time.
        /// </summary>
        public static int PremiumShowCountTournamentScore = 3;
        /// <summary>
        /// Value returned by GetShowCountTournamentScore for every header that is not Premium.
        /// </summary>
        public static int DailyShowCountTournamentScore = 1;

        /// <summary>
        /// Earliest End among the last fetched headers, or DateTime.MinValue when none had an End.
        /// RefreshTournamentStateIfNeeded compares it with UtcNow to decide whether to refetch.
        /// </summary>
        DateTime TournamentHeadersRefreshDue { get; set; }
        /// <summary>
        /// Keyed by header Id. ListTournamentHeaders rebuilds it completely on each successful
        /// fetch, and RemoveOldEntries uses its keys to decide which entries in the other
        /// dictionaries to drop.
        /// </summary>
        public Dictionary<string, TournamentHeader> TournamentHeaders { get; private set; }
        /// <summary>
        /// Full tournament records keyed by header Id, filled by GetTournamentInternal. Most
        /// lookups in this class return null or zero for ids missing from it, but FinishTournament
        /// indexes it directly.
        /// </summary>
        public Dictionary<string, GetTournamentResponse> Tournaments { get; private set; }
        /// <summary>
        /// Merged global leaderboard per tournament id, kept sorted by Rank by LeaderboardLoaded.
        /// </summary>
        public Dictionary<string, List<LeaderboardEntry>> Leaderboards { get; private set; }
        public Dictionary<string, List<LeaderboardEntry>> BuddiesLeaderboards { get; private set; }
        public Dictionary<string, GetStandingsResponse> Standings { get; private set; }
        /// <summary>
        /// Last non-null tier list returned by GetFastPlayListTiers. It is held in memory only and
        /// is never written to disk.
        /// </summary>
        public FastPlayTiersResponse FastPlayTiersResponseCached { get; private set; }

        public TournamentHeader ActiveDailyTournamentHeader
        {
            // Returns the first Daily header found by dictionary enumeration. No start or end time
            // is checked here.
            get { return GetFirstActiveTournamentForType(TournamentType.Daily); }
        }

        public TournamentHeader ActivePremiumTournamentHeader
        {
            get { return GetFirstActiveTournamentForType(TournamentType.Premium); }
        }

        public List<TournamentWinResult> PendingTournamentResults { get; private set; }
        public List<PrizeTier> UnclaimedPrizes { get; private set; }

        /// <summary>
        /// True only when the StartedTournament tutorial prompt is done, there is at least one
        /// pending result, and the game is not currently inside a show.
        /// </summary>
        public bool CanShowPendingTournamentResults
        {
            get { return TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.StartedTournament) && !PendingTournamentResults.IsNullOrEmpty() && !GameManager.Instance.IsCurrentStateInShow; }
}

        /// <summary>
        /// Set by FinishTournament from the cached tournament before it is refetched, so it holds
        /// the player's state as it was before the show ended.
        /// </summary>
        public WheelTournamentPlayer PreviousTournamentPlayer { get; private set; }
        /// <summary>
        /// Non-null exactly while the fast play leaderboards view opened by this service is on
        /// screen. Open uses it as a guard against opening twice, and Close clears it.
        /// </summary>
        FastTournamentLeaderboardsViewController FastTournamentLeaderboardsViewController { get; set; }

        public bool IsFastPlayLeaderboardsPopupOpen => (FastTournamentLeaderboardsViewController != null);

        /// <summary>
        /// Prefers the entry fee from the full cached tournament. Otherwise it falls back to the
        /// header's commodity key with the first value in ShowEntryCosts, and returns null when
        /// neither source is available. For example, an uncached header with costs {5, 10} yields a
        /// cost of 5.
        /// </summary>
        public Cost GetTournamentShowCost(TournamentHeader header)
        {
            if (header == null) { return null; }

            if (Tournaments.ContainsKey(header.Id)) {
                var showEntryFee = Tournaments[header.Id].ShowEntryFee;
                return new Cost(showEntryFee.CommodityKey, showEntryFee.CommodityQuantity);
            }
            else if(!header.ShowEntryCosts.IsNullOrEmpty() && header.ShowEntryCommodityKey != null) {
                return new Cost(header.ShowEntryCommodityKey, header.ShowEntryCosts[0]);
            }

            return null;
        }

        public GetTournamentResponse GetCachedTournamentForHeader(TournamentHeader header)
        {
            if (header == null || !Tournaments.ContainsKey(header.Id))
            {
                return null;
            }

            return Tournaments[header.Id];
        }

        /// <summary>
        /// Sort comparer that puts CumulativeEarnings tiers before Score tiers and orders tiers by
        /// descending Threshold within the same type. For two Score tiers with thresholds 100 and
        /// 50, it returns -1 for (100, 50), so 100 sorts first. Type pairs other than Score and
        /// CumulativeEarnings go straight to the threshold comparison.
        /// </summary>
        public static int ObjectiveRewardsComparator(PrizeTier a, PrizeTier b)
        {
            if (a.Type == PrizeTierType.Score && b.Type == PrizeTierType.CumulativeEarnings) { return 1; }
            if (a.Type == PrizeTierType.CumulativeEarnings && b.Type == PrizeTierType.Score) { return -1; }

            if (a.Threshold < b.Threshold) { return 1; }
            if (a.Threshold > b.Threshold) { return -1; }

            return 0;
        }

        /// <summary>
        /// Counts the entries in the cached player's Scores. An uncached id or a null score list
        /// counts as zero shows.
        /// </summary>
        public int ShowsPlayed(string tournamentId)
        {
            if (!Tournaments.ContainsKey(tournamentId))
            {
                return 0;
            }

            var playerScores = Tournaments[tournamentId].TournamentPlayer.Scores;
            return playerScores == null ? 0 : playerScores.Count;
        }

        /// <summary>
        /// Uses the cached tournament when there is one; otherwise it fetches the tournament first
        /// behind an activity indicator. On the cached path, onComplete runs right after the fee
        /// flow starts, without waiting for the purchase confirmation.
        /// </summary>
        public void PurchaseAndEnterTournamentShow(string tournamentId, Action onComplete = null)
        {
            if (Tournaments.ContainsKey(tournamentId))
            {
                var tournamentResponse = Tournaments[tournamentId];

                // Null is passed so that onComplete fires on the next line instead of after the
                // fee is confirmed.
                PurchaseAndEnterTournamentShow(tournamentResponse, null);
                onComplete.SafeCall();
            }
            else
            {
                UIService.Instance.ShowActivityIndicator("Loading Tournament", true);
                // GetTournament also stores the response in Tournaments, so a later call with the
                // same id takes the cached branch.
                GetTournament(tournamentId, (response, error) =>
                {
                    if (error != null)
                    {
                        AlertService.Instance.AlertGenericNetworkError(error);
                        UIService.Instance.HideActivityIndicator();
                        onComplete.SafeCall();
                    }
                    else
                    {
                        // Here the indicator is hidden and onComplete runs only once the entry fee
                        // has been applied or was zero. ApplyShowEntryFee hides the indicator
                        // itself when the purchase is declined.
                        PurchaseAndEnterTournamentShow(response, () =>
                        {
                            UIService.Instance.HideActivityIndicator();
                            onComplete.SafeCall();
                        });
                    }
                });
            }
        }

        public void PurchaseAndEnterTournamentShow(GetTournamentResponse tournamentResponse, Action onComplete = null)
        {
            // The StartedTournament prompt is marked complete before the fee step, so it counts
            // even if the player then declines to pay. CanShowPendingTournamentResults depends on
            // this prompt.
            TutorialService.Instance.CompletePrompt(TutorialPrompt.StartedTournament);

            // Types other than Daily and Premium keep the Unknown trigger source.
            var storeTriggerSource = PurchaseInfo.StoreTriggerSource.Unknown;
            switch (tournamentResponse.TournamentHeader.Type)
            {
                case TournamentType.Daily:
                    storeTriggerSource = PurchaseInfo.StoreTriggerSource.ShowStart_DailyTournament;
                    break;
                case TournamentType.Premium:
                    storeTriggerSource = PurchaseInfo.StoreTriggerSource.EnterPremiumTournament;
                    break;
            }

            var entryFee = tournamentResponse.ShowEntryFee;
            // The show is created only from this callback, which runs only after the fee is
            // confirmed or found to be zero. onComplete runs before CreateTournamentShow.
            ApplyShowEntryFee(entryFee.CommodityKey, entryFee.CommodityQuantity, storeTriggerSource,
            () =>
            {
                onComplete.SafeCall();
                GameManager.Instance.CreateTournamentShow(tournamentResponse, null);
            });

            // The start sound plays as soon as the fee flow begins, not after confirmation.
            AudioManager.Instance.PlaySound(AudioClipName.Effects.TournamentStart);
        }

        /// <summary>
        /// Fast play variant. It uses the tier's own entry commodity and quantity, and passes only
        /// the tier to CreateTournamentShow, with no tournament record.
        /// </summary>
        public void PurchaseAndEnterTournamentShow(FastPlayTierDto fastPlayTierDto, Action onComplete = null)
        {
            ApplyShowEntryFee(fastPlayTierDto.EntryCommodityKey, fastPlayTierDto.EntryCommodityQuantity,
                PurchaseInfo.StoreTriggerSource.EnterFastTournament, () =>
            {
                onComplete.SafeCall();
                GameManager.Instance.CreateTournamentShow(null, fastPlayTierDto);
            });

            AudioManager.Instance.PlaySound(AudioClipName.Effects.TournamentStart);
        }

        /// <summary>
        /// Runs the callback at once for a zero or negative quantity. Otherwise it opens the
        /// purchase confirmation with a LocalOnly currency adjustment.
        /// </summary>
        public void ApplyShowEntryFee(string commodityKey, int commodityQuantity,
            PurchaseInfo.StoreTriggerSource storeTriggerSource, Action callback)
        {
            if (commodityQuantity <= 0)
            {
                callback.SafeCall();
                return;
            }

            var deductionCost = new Cost(commodityKey, commodityQuantity);
            var purchaseInfo = new PurchaseInfo(deductionCost,
                PurchaseInfo.CurrencyAdjustmentType.LocalOnly,
                storeTriggerSource);

            UIService.Instance.ConfirmPurchase(
                purchaseInfo,
                priceOption =>
                {
                    // A null price option means the purchase was not completed, so the callback is
                    // skipped and the show is not started.
                    if (priceOption != null)
                    {
                        callback.SafeCall();
                    }

                    // Runs whether or not the purchase went through, so an indicator left open by
                    // the string overload of PurchaseAndEnterTournamentShow is closed on cancel
                    // too.
                    UIService.Instance.HideActivityIndicator();
                });
        }

        /// <summary>
        /// A tier counts as claimed when any claim has the same TierLevel. A null tier or an empty
        /// or null claim list returns false.
        /// </summary>
        public static bool GetIsPrizeTierClaimed(PrizeTier prizeTier, List<PrizeTierClaim> prizeTierClaims)
        {
            if (prizeTier == null || prizeTierClaims.IsNullOrEmpty())
            {
                return false;
            }

            return prizeTierClaims.Any(prizeTierClaim => prizeTierClaim.TierLevel == prizeTier.TierLevel);
        }

        /// <summary>
        /// Returns null for a missing player or an empty score list. Otherwise the 0 added to the
        /// sequence means the result is never negative: scores [-5, -2] give 0, and [30, 80] give
        /// 80.
        /// </summary>
        public static long? GetHighScore(WheelTournamentPlayer player)
        {
            if (player == null || player.Scores.IsNullOrEmpty())
            {
                return null;
            }

            return player.Scores.Concat(new[]{0L}).Max();
        }

        /// <summary>
        /// Playable means the start time has passed and the last-entry time is either absent or
        /// still ahead. Both are compared against UtcNow, so header times are treated as UTC.
        /// </summary>
        public static bool IsTournamentTimePlayable(TournamentHeader header)
        {
            return header != null &&
                   header.Start <= DateTime.UtcNow &&
                   (header.LastEntry == null || header.LastEntry.Value > DateTime.UtcNow);
        }

        public TournamentRankPrize GetNextToUnlockRankPrize(string tournamentId)
        {
            var prizeRankStanding = GetNextToUnlockRankPrizeStanding(tournamentId);
            return prizeRankStanding != null ? prizeRankStanding.RankPrize : null;
        }

        /// <summary>
        /// Finds the standing the player is working toward. It returns null when no standings are
        /// cached, and the last standing in the list when the tournament is not cached or no show
        /// has been played.
        /// </summary>
        public PrizeRankStanding GetNextToUnlockRankPrizeStanding(string tournamentId)
        {
            var prizeStandings = GetCacheStandings(tournamentId);
            if (prizeStandings.IsNullOrEmpty())
            {
                return null;
            }

            // tournamentId is not cached
            if (Tournaments == null || !Tournaments.ContainsKey(tournamentId) || ShowsPlayed(tournamentId) == 0)
            {
                //then bottom rank
                return prizeStandings[prizeStandings.Count - 1];
            }

            // Walks from the last standing toward the first and returns the first one whose
            // RankScore is above the player's cumulative score, with null treated as 0. For
            // RankScores [500, 200, 50] and a score of 120, index 2 (50) fails and index 1 (200)
            // is returned. If the score beats every RankScore, the result is null.
            for(int i = prizeStandings.Count -1; i >= 0; i--)
            {
                var prizeStanding = prizeStandings[i];
                if (prizeStanding.RankScore > (Tournaments[tournamentId].TournamentPlayer.CumulativeScore ?? 0))
                {
                    return prizeStanding;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null for a missing entry and for an empty standings list alike, so callers only
        /// need one check.
        /// </summary>
        public List<PrizeRankStanding> GetCacheStandings(string tournamentId)
        {
            if (Standings == null || !Standings.ContainsKey(tournamentId) || Standings[tournamentId].Standings.IsNullOrEmpty())
            {
                return null;
            }

            return Standings[tournamentId].Standings;
        }

        /// <summary>
        /// Premium headers get PremiumShowCountTournamentScore; every other type, Daily or not,
        /// gets DailyShowCountTournamentScore. A null header throws.
        /// </summary>
        public int GetShowCountTournamentScore(TournamentHeader header)
        {
            return header.Type == TournamentType.Premium
                ? PremiumShowCountTournamentScore
                : DailyShowCountTournamentScore;
        }

        /// <summary>
        /// Which header counts as first follows Dictionary enumeration order. No time or
        /// playability check is applied.
        /// </summary>
        public TournamentHeader GetFirstActiveTournamentForType(TournamentType type)
        {
            if (TournamentHeaders == null)
            {
                return null;
            }

            foreach (var kvp in TournamentHeaders)
            {
                var tournamentHeader = kvp.Value;
                if (tournamentHeader.Type != type)
                {
                    continue;
                }

                return tournamentHeader;
            }

            return null;
        }

        /// <summary>
        /// Replaces the header set only when the response carries a header list, so an error
        /// response leaves the cached headers and refresh time untouched.
        /// </summary>
        private void ListTournamentHeaders(Action<Error> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.ListTournaments(response =>
            {
                if (response.Data != null && response.Data.TournamentHeaders != null)
                {
                    // Clearing before refilling removes tournaments the server no longer lists.
                    // UpdateOtherTournamentCollections then relies on that to prune the dependent
                    // caches.
                    TournamentHeaders.Clear();
                    // MaxValue is a sentinel, so that any header End becomes the new minimum.
                    TournamentHeadersRefreshDue = DateTime.MaxValue;
                    foreach (var header in response.Data.TournamentHeaders)
                    {
                        TournamentHeaders[header.Id] = header;
                        // Refresh is due at the earliest header end in the new list. When no
                        // header has an end, every check refreshes.
                        if (header.End.HasValue && header.End.Value < TournamentHeadersRefreshDue)
                        {
                            TournamentHeadersRefreshDue = header.End.Value;
                        }
                    }
                    // If no header had an End, the sentinel becomes MinValue so that every later
                    // RefreshTournamentStateIfNeeded call refetches.
                    if (TournamentHeadersRefreshDue == DateTime.MaxValue)
                    {
                        TournamentHeadersRefreshDue = DateTime.MinValue;
                    }

                    // Pruning has to follow the rebuild of TournamentHeaders, because
                    // RemoveOldEntries tests membership against it.
                    UpdateOtherTournamentCollections();
                    OnTournamentHeadersUpdated();
                }

                // The callback receives the response error even when it is null. The error is
                // logged only when a callback was given.
                if (callback != null)
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogError("ListTournamentHeaders: {0} {1}".FormatText(response.Error.ErrorCode, response.Error.Message));
                    }
                    callback(response.Error);
                }
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        // fetch the tournament headers from the server if forceUpdate is set or tournament headers expired
        // otherwise invoke the callback
        public void RefreshTournamentStateIfNeeded(bool forceUpdate = false, Action<Error> callback = null, NetworkRequestPriority priority = NetworkRequestPriority.High) {
            // For example, if the earliest End was at noon UTC, calls before noon return
            // immediately with a null error, and calls at or after noon fetch again. Passing
            // forceUpdate skips this check.
            if (!forceUpdate && DateTime.UtcNow < TournamentHeadersRefreshDue) {
                callback.SafeCall(null);
                return;
            }
            ListTournamentHeaders(callback, priority);
        }

        /// <summary>
        /// Drops dependent entries for tournaments no longer in TournamentHeaders, and persists
        /// each collection only when something was actually removed.
        /// </summary>
        void UpdateOtherTournamentCollections()
        {
            if (RemoveOldEntries(Standings))
            {
                OnPrizeRankStandingsUpdated();
            }

            if (RemoveOldEntries(Tournaments))
            {
                SaveTournaments();
            }

            if (RemoveOldEntries(BuddiesLeaderboards))
            {
                OnBuddyLeaderboardUpdated();
            }

            if (RemoveOldEntries(Leaderboards))
            {
                OnLeaderboardUpdated();
            }
        }

        /// <summary>
        /// Returns true when at least one key was removed. The keys are copied into a list first,
        /// because removing from a Dictionary while enumerating its own Keys would throw.
        /// </summary>
        private bool RemoveOldEntries<T>(IDictionary<string, T> dictionary) {
            bool success = false;
            var keys = new List<string>(dictionary.Keys);
            foreach(var key in keys.Where(key => {return !TournamentHeaders.ContainsKey(key); }))
            {
                dictionary.Remove(key);
                success = true;
            }

            return success;
        }

        public void GetTournament(string tournamentId, Action<GetTournamentResponse, Error> callback)
        {
            var networkRequest = GetTournamentInternal(tournamentId, callback);
            WheelNetworkService.QueueNetworkRequest(networkRequest);
        }

        /// <summary>
        /// Builds the request without queueing it, so that FinishTournament can set DependsOn
        /// before queueing. The result is stored under the response header's Id, not under the
        /// requested id.
        /// </summary>
        WheelNetworkRequest GetTournamentInternal(string tournamentId, Action<GetTournamentResponse, Error> callback)
        {
            return WheelNetworkRequestFactory.GetTournament(tournamentId, response =>
            {
                if (response.Data != null)
                {
                    Tournaments[response.Data.TournamentHeader.Id] = response.Data;
                    SaveTournaments();
                }
                else
                {
                    WoFDebug.LogError("TournamentService GetTournament: no data returned for tournamentId " + tournamentId);
                }

                if (callback != null)
                {
                    // The callback runs on both success and failure, receiving the data, which may
                    // be null, together with the error.
                    callback(response.Data, response.Error);
                }
            });
        }

        /// <summary>
        /// A null callback throws at once, since every outcome is reported through it. The
        /// tournament must already be cached, for example by GetTournament, or TournamentNotFound
        /// is returned.
        /// </summary>
        public void EnterTournament(string tournamentId, Action<Error> callback)
        {
            if (callback == null)
            {
                throw new NullReferenceException("callback cannot be null");
            }

            if (!Tournaments.ContainsKey(tournamentId))
            {
                callback(Errors.Tournaments.TournamentNotFound);
                return;
            }

            var tournament = Tournaments[tournamentId];

            // A LastEntry time in the past blocks entry. A null LastEntry means entry never closes
            // on this check.
            if (tournament.TournamentHeader.LastEntry != null && tournament.TournamentHeader.LastEntry.Value < DateTime.UtcNow)
            {
                callback(Errors.Tournaments.TournamentGameNotPlayable);
                return;
            }

            // The location is chosen by type: Premium maps to the premium location and every other
            // type to the free one.
            var locationKey = tournament.TournamentHeader.Type == TournamentType.Premium ? LocationKey.PremiumTournament : LocationKey.FreeTournament;
            var location = LocationService.Instance.GetLocation(locationKey, true);
            ShowService.Instance.CreateShow(location.Id, tournamentId, tournament.TournamentHeader.Name.ToUpper(), error =>
            {
                // The entered flag and EnterTournamentEvent fire only on the player's first
                // successful entry. Later shows in the same tournament skip them because
                // HasEntered is already true.
                if (error == null && !tournament.TournamentPlayer.HasEntered)
                {
                    TournamentEntered(tournament);
                }

                callback(error);
            });
        }

        /// <summary>
        /// Creates the show with the tier id directly. No tournament cache is read or written here.
        /// </summary>
        public void EnterFastTournament(FastPlayTierDto fastPlayTierDto, Action<Error> callback)
        {
            if (callback == null)
            {
                throw new NullReferenceException("callback cannot be null");
            }

            var tierId = fastPlayTierDto.TierId;
            ShowService.Instance.CreateShow(tierId, fastPlayTierDto.TierName.ToUpper(), error =>
            {
                // Enter Fast Tournament is also treat as a normal tournament entry for domain events
                if (error == null)
                {
                    DomainEvents.Raise(new EnterTournamentEvent(TournamentType.Daily));
                }

                callback(error);
            });
        }

        /// <summary>
        /// Sets the flag on the cached record and persists it, so the first-entry check in
        /// EnterTournament holds across restarts.
        /// </summary>
        private void TournamentEntered(GetTournamentResponse tournament)
        {
            tournament.TournamentPlayer.HasEntered = true;
            SaveTournaments();
            DomainEvents.Raise(new EnterTournamentEvent(tournament.TournamentHeader.Type));
        }
        
        /// <summary>
        /// The current show's tournament must be in Tournaments, or the indexer throws
        /// KeyNotFoundException. The show-end request is queued at Low priority, and the tournament
        /// refetch is set to depend on it.
        /// </summary>
        public void FinishTournament(Action<Response<ShowEndResponseBase>> callback, bool fromShowAbort = false)
        {
            Error networkError = null;

            // Capture in case it's needed for sliding win results later
            PreviousTournamentPlayer = Tournaments[ShowService.Instance.CurrentShow.TournamentId].TournamentPlayer;

            // Finish Show
            Response<ShowEndResponseBase> showResponse = null;
            // Stores the show-end response in showResponse, which the tournament refetch callback
            // later passes to the caller.
            var showRequest = ShowService.Instance.EndShow(response =>
            {
                showResponse = (Response<ShowEndResponseBase>)response.Data;
                showResponse.Error = networkError ?? response.Error;
            }, fromShowAbort, NetworkRequestPriority.Low);

            // Get Tournament
            var tournamentRequest = GetTournamentInternal(ShowService.Instance.CurrentShow.TournamentId, (response, error) =>
            {
                // The caller's callback runs from the refetch callback, by which point Tournaments
                // holds the refreshed record.
                networkError = networkError ?? error;
                callback(showResponse);
            });
            // Only tournamentRequest is queued here; showRequest comes back from EndShow and is
            // linked as the dependency.
            tournamentRequest.DependsOn = showRequest;
            WheelNetworkService.QueueNetworkRequest(tournamentRequest);
        }

        /// <summary>
        /// Fast tournaments have no cached record to capture or refetch, so this only ends the
        /// show.
        /// </summary>
        public void FinishFastTournament(Action<Response<ShowEndResponseBase>> callback, bool fromShowAbort = false)
        {
            ShowService.Instance.EndShow(callback, fromShowAbort);
        }

        /// <summary>
        /// Sums all show scores: [10, 20, 5] gives 35. A null player or empty scores give 0.
        /// </summary>
        public static long GetPrizeTierPlayerCumulativeEarnings(WheelTournamentPlayer player)
        {
            if (player == null) { return 0; }

            return player.Scores.IsNullOrEmpty() ? 0 : player.Scores.Sum();
        }

        /// <summary>
        /// Uses the player's stored CumulativeScore rather than summing Scores. Null gives 0.
        /// </summary>
        public static long GetPrizeTierPlayerScore(WheelTournamentPlayer player)
        {
            if (player == null) { return 0; }
            return player.CumulativeScore ?? 0;
        }

        /// <summary>
        /// Builds one TournamentPrize ledger adjustment for each prize in each tier and sends them
        /// in a single AdjustInventory call.
        /// </summary>
        public void ClaimObjectivesCompletedReward(List<PrizeTier> prizesTiersToClaim)
        {
            var inventoryAdjustments = new List<InventoryAdjustment>();

            foreach(var prizeTier in prizesTiersToClaim)
            {
                foreach(var prize in prizeTier.Prizes)
                {
                    inventoryAdjustments.Add(new InventoryAdjustment(
                    prize.CommodityKey, prize.Quantity,
                    LedgerEntryType.TournamentPrize,
                    ReferenceType.Tournament,
                    "Login claim tournament prizes",
                    null));
                }
            }

            InventoryService.Instance.AdjustInventory(inventoryAdjustments, error =>
            {
                // On failure the unclaimed list is kept, so the claim can be retried.
                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkError(error);
                    return;
                }

                // Clears the whole UnclaimedPrizes list, not only the tiers passed in, and
                // persists the empty list.
                UnclaimedPrizes.Clear();
                UnclaimedPrizesDidUpdate();
            });
        }

        /// <summary>
        /// Stores the given list reference as is and persists it. ClaimUnclaimedPrizes later claims
        /// from this same list.
        /// </summary>
        public void CacheUnclaimedPrizes(List<PrizeTier> unclaimedPrizes)
        {
            UnclaimedPrizes = unclaimedPrizes;
            UnclaimedPrizesDidUpdate();
        }

        /// <summary>
        /// Does nothing when the list is null or empty, so there is no network call without prizes.
        /// </summary>
        public void ClaimUnclaimedPrizes()
        {
            if (UnclaimedPrizes != null && UnclaimedPrizes.Count > 0)
            {
                ClaimObjectivesCompletedReward(UnclaimedPrizes);
            }
        }

        public void LoadAdditionalLeaderboardEntries(string tournamentId, long startRank, Action<List<LeaderboardEntry>, Error> callback)
        {
            LoadAdditionalLeaderboardEntries(tournamentId, startRank, DefaultPageSize, callback);
        }

        /// <summary>
        /// Fetches a page starting at startRank. Unlike RefreshLeaderboards, it does not merge the
        /// result into Leaderboards.
        /// </summary>
        public WheelNetworkRequest LoadAdditionalLeaderboardEntries(string tournamentId, long startRank, int pageSize, Action<List<LeaderboardEntry>, Error> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var lbRequest = new LeaderboardRequest
            {
                LoadType = LeaderboardLoadType.Standard,
                PageSize = pageSize,
                StartRank = startRank
            };

            var request = WheelNetworkRequestFactory.GetLeaderboard(tournamentId, lbRequest,
                response =>
                {
                    List<LeaderboardEntry> leaderboardEntries = null;
                    if (response.Data != null)
                    {
                        leaderboardEntries = response.Data.Entries;
                    }

                    if (callback != null)
                    {
                        callback(leaderboardEntries, response.Error);
                    }
                }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// Queues three requests: the page around the user, the top page from rank 1, and the buddy
        /// leaderboard. The first two feed a shared list that is merged into Leaderboards. It
        /// returns the around-me request.
        /// </summary>
        public WheelNetworkRequest RefreshLeaderboards(string tournamentId, Action<string> globalUpdated, Action<string> buddyUpdated, NetworkRequestPriority batchedPriority = NetworkRequestPriority.High)
        {
            List<LeaderboardEntry> globalLeaderboardEntries = new List<LeaderboardEntry>(); 
            Error globalError = null;

            // game entry for the user
            var gameEntryLeaderboardRequest = new LeaderboardRequest{ LoadType = LeaderboardLoadType.AroundMe, PageSize = DefaultPageSize };
            var gameEntryRequest = WheelNetworkRequestFactory.GetLeaderboard(tournamentId, gameEntryLeaderboardRequest, response =>
            {
                globalError = response.Error;
                // A missing payload leaves the shared list null, which the top-page callback then
                // replaces with its own entries.
                globalLeaderboardEntries = response.Data == null ? null : response.Data.Entries;
            }, NetworkRequestPriority.Low);

            // entries from the top of the board
            var topLeaderboardRequest = 
                new LeaderboardRequest {LoadType = LeaderboardLoadType.Standard, PageSize = DefaultPageSize, StartRank = 1};

            var topRequest = WheelNetworkRequestFactory.GetLeaderboard(tournamentId, topLeaderboardRequest, response =>
                {
                    // The first error from the two global requests is kept.
                    globalError = globalError ?? response.Error;
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                        AlertService.Instance.AlertGenericNetworkError(response.Error);
                    }
                    else if (response.Data != null)
                    {
                        if (!response.Data.Entries.IsNullOrEmpty())
                        {
                            if (globalLeaderboardEntries == null)
                            {
                                globalLeaderboardEntries = response.Data.Entries;
                            }
                            else
                            {
                                // Appends the top entries to the around-me entries.
                                // LeaderboardLoaded later de-duplicates them by Rank.
                                globalLeaderboardEntries.AddRange(response.Data.Entries);
                            }

                        }

                        LeaderboardLoaded(tournamentId, globalLeaderboardEntries);
                    }

                    // globalUpdated is called even on error, so callers always get a completion
                    // signal with the tournament id.
                    globalUpdated.SafeCall(tournamentId);
                }, NetworkRequestPriority.Low); //needs to be low because of spam refreshing on last show end

            // The top request is set to depend on the around-me request, so that its callback sees
            // the around-me results in the shared list.
            topRequest.DependsOn = gameEntryRequest;
            WheelNetworkService.QueueNetworkRequest(topRequest);
            WheelNetworkService.QueueNetworkRequest(gameEntryRequest);

            var buddyRequest = WheelNetworkRequestFactory.GetBuddiesLeaderboard(tournamentId,
                response =>
                {
                    if (response.Error != null)
                    {
                        WoFDebug.LogCommonError(response.Error);
                        AlertService.Instance.AlertGenericNetworkError(response.Error);
                    }
                    else
                    {
                        // A successful response without data stores an empty list, so later
                        // lookups find an entry rather than a missing key.
                        BuddiesLeaderboards[tournamentId] = response.Data == null
                            ? new List<LeaderboardEntry>()
                            : response.Data.Entries;
                        OnBuddyLeaderboardUpdated();
                    }
                    buddyUpdated.SafeCall(tournamentId);
                }, batchedPriority);

            WheelNetworkService.QueueNetworkRequest(buddyRequest);

            return gameEntryRequest;
        }

        public LeaderboardEntry GetUserGlobalLeaderboardEntry(string tournamentId)
        {
            return GetUserLeaderboardEntry(Leaderboards, tournamentId);
        }

        public LeaderboardEntry GetUserBuddiesLeaderboardEntry(string tournamentId)
        {
            return GetUserLeaderboardEntry(BuddiesLeaderboards, tournamentId);
        }

        /// <summary>
        /// Finds the device user's entry in the cached list for the tournament, or returns null
        /// when there is no list or no match.
        /// </summary>
        LeaderboardEntry GetUserLeaderboardEntry(Dictionary<string, List<LeaderboardEntry>> dictionary, string tournamentId)
        {
            List<LeaderboardEntry> entries;
            if (dictionary.TryGetValue(tournamentId, out entries) && entries != null)
            {
                return entries.FirstOrDefault(entry => entry.UserId == UserService.Instance.DeviceUserDtoId);
            }

            return null;
        }

        /// <summary>
        /// Merges by Rank: cached entries are kept except the device user's own, new entries
        /// replace any cached entry of the same rank, and the result is sorted by Rank. For cached
        /// ranks 1, 2 and 5 (user) and new ranks 1 and 3 (user), the result is 1 (new), 2 (cached),
        /// 3 (user).
        /// </summary>
        void LeaderboardLoaded(string tournamentId, List<LeaderboardEntry> leaderboardEntries)
        {
            var combinedEntries = new Dictionary<long, LeaderboardEntry>();

            List<LeaderboardEntry> cachedLeaderboardEntries;
            if (Leaderboards.TryGetValue(tournamentId, out cachedLeaderboardEntries) && cachedLeaderboardEntries != null)
            {
                foreach (var entry in cachedLeaderboardEntries)
                {
                    // Skipping the user's cached entry prevents an old rank for the user from
                    // surviving next to the new one.
                    if (entry.UserId == UserService.Instance.DeviceUserDtoId) //make sure we're not combining both user entries.
                        continue;

                    combinedEntries[entry.Rank] = entry;
                }
            }

            if (!leaderboardEntries.IsNullOrEmpty())
            {
                foreach (var entry in leaderboardEntries)
                {
                    combinedEntries[entry.Rank] = entry;
                }
            }

            Leaderboards[tournamentId] = combinedEntries.Select(kvp => kvp.Value).OrderBy(entry => entry.Rank)
                .ToList();

            OnLeaderboardUpdated();
        }

        /// <summary>
        /// Caches and persists the standings only when there is no error. The callback gets the
        /// data and error either way.
        /// </summary>
        public WheelNetworkRequest GetStandings(string tournamentId, Action<GetStandingsResponse, Error> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetStandings(tournamentId, response =>
            {
                if (response.Error == null)
                {
                    Standings[tournamentId] = response.Data;
                    OnPrizeRankStandingsUpdated();
                }

                callback.SafeCall(response.Data, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// Returns early when a popup is already open, so it never stacks. If the room entry
        /// request fails, the alert is shown and no popup opens.
        /// </summary>
        public void OpenFastPlayLeaderboardsPopup(string roomId, DepartureMethod departureMethod, Action<int> goToFastTournament, bool bigTransition = false)
        {
            if (FastTournamentLeaderboardsViewController != null)
            {
                return;
            }

            UIService.Instance.ShowActivityIndicator("Loading", true);
            GetFastPlayMyRoomEntry(roomId, response =>
            {
                UIService.Instance.HideActivityIndicator();

                if (response == null)
                {
                    return;
                }

                // Picks the device user's own entry out of the room's entries for the view to
                // show.
                var fastPlayPlayerEntryDto = response.Entries.Find(
                    item => item.UserId == UserService.Instance.DeviceUserDtoId);

                WoFDebug.Assert(fastPlayPlayerEntryDto != null, 
                    "Why you cannot find your entry in the room already played? server error?");

                FastTournamentLeaderboardsViewController =
                    ViewControllerExtensions.InstantiateUiViewController<FastTournamentLeaderboardsViewController>(null, true);
                FastTournamentLeaderboardsViewController.FastPlayPlayerEntryDto = fastPlayPlayerEntryDto;
                FastTournamentLeaderboardsViewController.DepartureMethod = departureMethod;
                // Dismissing the view clears the tracked controller through Close, which allows
                // the popup to open again.
                FastTournamentLeaderboardsViewController.ViewDismissed += (sender, evt) =>
                {
                    CloseFastPlayLeaderboardsPopup();
                };
                FastTournamentLeaderboardsViewController.GoToTournamentDetails += (sender, evt) =>
                {
                    goToFastTournament.SafeCall(evt.TierId);
                };
                // bigTransition chooses a full transition; otherwise the view is added on top of
                // the current one.
                if (bigTransition)
                {
                    ViewManager.Instance.TransitionToViewController(FastTournamentLeaderboardsViewController, null);
                }
                else
                {
                    ViewManager.Instance.AddViewController(FastTournamentLeaderboardsViewController, null);
                }
            });
        }

        /// <summary>
        /// Does nothing if no popup is open. Otherwise it removes the view and clears the field
        /// that IsFastPlayLeaderboardsPopupOpen reads.
        /// </summary>
        public void CloseFastPlayLeaderboardsPopup()
        {
            if (FastTournamentLeaderboardsViewController == null)
                return;

            ViewManager.Instance.RemoveViewController(FastTournamentLeaderboardsViewController);
            FastTournamentLeaderboardsViewController = null;
        }

        /// <summary>
        /// On error, the alert is shown and the callback gets null from the alert's callback. On
        /// success, any non-null data is cached before the callback runs.
        /// </summary>
        public WheelNetworkRequest GetFastPlayListTiers(Action<FastPlayTiersResponse> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetFastPlayListTiers(response =>
            {
                if (response.Error != null)
                {
                    AlertService.Instance.AlertGenericNetworkError(response.Error, () =>
                    {
                        callback.SafeCall(null);
                    });

                    return;
                }

                if (response.Data != null)
                {
                    FastPlayTiersResponseCached = response.Data;
                }
                callback.SafeCall(response.Data);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// Passes the raw response through without checking for errors, so the caller handles both
        /// data and error.
        /// </summary>
        public WheelNetworkRequest GetFastPlayListMyEntries(Action<Response<FastPlayEntriesResponse>> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetFastPlayListMyEntries(response =>
            {
                callback.SafeCall(response);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// The error path matches GetFastPlayListTiers: an alert is shown, then the callback is
        /// called with null. OpenFastPlayLeaderboardsPopup treats that null as failure.
        /// </summary>
        public WheelNetworkRequest GetFastPlayMyRoomEntry(string roomId, Action<FastPlayEntriesResponse> callback, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetFastPlayListMyRoomEntry(roomId, response =>
            {
                if (response.Error != null)
                {
                    AlertService.Instance.AlertGenericNetworkError(response.Error, () =>
                    {
                        callback.SafeCall(null);
                    });

                    return;
                }
                callback.SafeCall(response.Data);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// DependsOn is assigned even when dependOnRequeset is null, so the request is only linked
        /// to another one when a caller passes it.
        /// </summary>
        public WheelNetworkRequest GetFastPlayLeaderboard(
            string roomId,
            LeaderboardRequest leaderboardRequest,
            Action<GetLeaderboardResponse> callback,
            WheelNetworkRequest dependOnRequeset = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetFastPlayLeaderboard(roomId, leaderboardRequest, response =>
            {
                if (response.Error != null)
                {
                    AlertService.Instance.AlertGenericNetworkError(response.Error, () =>
                    {
                        callback.SafeCall(null);
                    });

                    return;
                }
                callback.SafeCall(response.Data);
            }, priority);

            request.DependsOn = dependOnRequeset;
            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// Clears the pending results in memory and on disk, which makes
        /// CanShowPendingTournamentResults false.
        /// </summary>
        public void DisplayedTournamentResults()
        {
            PendingTournamentResults = null;
            DiskBasedCache.Set(WheelCacheKeys.PendingTournamentResults, PendingTournamentResults);
        }

        /// <summary>
        /// Returns the first buddy leaderboard entry whose UserId matches the buddy. A null or
        /// empty id, a missing list or a null buddy returns null.
        /// </summary>
        public LeaderboardEntry FindBuddyLeaderboardEntry(string tournamentId, BasePlayer buddy)
        {
            if (tournamentId.NullOrEmpty()
                || !BuddiesLeaderboards.ContainsKey(tournamentId)
                || BuddiesLeaderboards[tournamentId] == null
                || buddy == null)
            {
                return null;
            }

            var leaderboardEntries = BuddiesLeaderboards[tournamentId].Where(x => (x.UserId == buddy.UserId)).ToList();
            if (leaderboardEntries.IsNullOrEmpty())
            {
                return null;
            }

            return leaderboardEntries[0];
        }

        /// <summary>
        /// Each of these helpers writes its whole collection under its own cache key, so they have
        /// to run after the in-memory change to persist it.
        /// </summary>
        void SaveTournaments()
        {
            DiskBasedCache.Set(WheelCacheKeys.Tournaments, Tournaments);
        }

        void OnLeaderboardUpdated()
        {
            DiskBasedCache.Set(WheelCacheKeys.Leaderboards, Leaderboards);
        }

        void OnBuddyLeaderboardUpdated()
        {
            DiskBasedCache.Set(WheelCacheKeys.BuddiesLeaderboard, BuddiesLeaderboards);
        }

        void OnPrizeRankStandingsUpdated()
        {
            DiskBasedCache.Set(WheelCacheKeys.TournamentStandings, Standings);
        }

        /// <summary>
        /// Raises one TournamentHeaderUpdatedEvent per current header, then persists the headers
        /// and the refresh time. After Reset, no events are raised and both are persisted as empty
        /// and default.
        /// </summary>
        void OnTournamentHeadersUpdated()
        {
            foreach(var kvp in TournamentHeaders)
            {
                DomainEvents.Raise(new TournamentHeaderUpdatedEvent(kvp.Value));
            }
            DiskBasedCache.Set(WheelCacheKeys.TournamentHeaders, TournamentHeaders);
            DiskBasedCache.Set(WheelCacheKeys.TournamentHeadersRefreshDue, TournamentHeadersRefreshDue);
        }

        void UnclaimedPrizesDidUpdate() {
            DiskBasedCache.Set(WheelCacheKeys.TournamentUnclaimedPrizes, UnclaimedPrizes);
        }

        /// <summary>
        /// Replaces every collection with a new empty one and persists each right away, so a later
        /// start does not restore the previous user's data.
        /// </summary>
        public void Reset()
        {
            Tournaments = new Dictionary<string, GetTournamentResponse>();
            SaveTournaments();

            TournamentHeaders = new Dictionary<string, TournamentHeader>();
            OnTournamentHeadersUpdated();

            PendingTournamentResults = null;

            Leaderboards = new Dictionary<string, List<LeaderboardEntry>>();
            OnLeaderboardUpdated();

            BuddiesLeaderboards = new Dictionary<string, List<LeaderboardEntry>>();
            OnBuddyLeaderboardUpdated();

            Standings = new Dictionary<string, GetStandingsResponse>();
            OnPrizeRankStandingsUpdated();

            UnclaimedPrizes = new List<PrizeTier>();
            UnclaimedPrizesDidUpdate();
        }

        /// <summary>
        /// Logout clears all tournament state through Reset.
        /// </summary>
        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }
    }
}
