/*
 * Decides which World Tour league popups to show from the world tour menu, builds and tears down
 * their view controllers, and opens the leaderboard, rewards, prizes and social challenge rank
 * screens. Popup gating reads season dates, ranks and queued results from
 * WorldTourLeaderboardsService, and keeps a per-season trigger model that is saved to the disk
 * cache after every change. The menu calls GetPromptsReady before ShowPrompt: the first call
 * creates and refreshes the trigger model that the timer and intro checks read. If season data is
 * still loading, that refresh waits until Handle receives a PlayerStatusUpdatedEvent.
 * ShowLeaderboardsPopups then tries the season-end, intro and timer popups in that order, and
 * shows at most one.
 */
using UnityEngine;
using JetBrains.Annotations;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.Model;
using static MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.WorldTourLeaderboardsView;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RanksScreen;
using TorneVik.Common;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class WorldTourLeaderboardsManager : Singleton<WorldTourLeaderboardsManager>, IDomainEventHandler, IWorldTourMenuPromptProvider, IDomainEventHandler<PlayerStatusUpdatedEvent>
    {
        #region Properties

        /// <summary>
        /// Always reads through to the service, so a season change there shows up here with no
        /// separate refresh.
        /// </summary>
        WorldTourLeagueSeason ActiveSeason
        {
            get
            {
                return WorldTourLeaderboardsService.Instance.ActiveSeason;
            }
        }

        LeaderboardsTabViewController LeaderboardsVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsIntroPopupViewController WorldTourLeaderboardsIntroPopupVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsTimerPopupViewController WorldTourLeaderboardsTimerPopupVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsSeasonEndPopupViewController WorldTourLeaderboardsSeasonEndPopupVC
        {
            get;
            set;
        }

        LeagueRewardsScrollViewController LeagueRewardsScrollVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsPrizesViewController WorldTourLeaderboardsPrizesVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsLeagueRankChangedPopupViewController WorldTourLeaderboardsLeagueRankChangedPopupVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsFriendRankChangedPopupViewController WorldTourLeaderboardsFriendRankChangedPopupVC
        {
            get;
            set;
        }

        WorldTourLeaderboardsLeagueUpdatePopupViewController WorldTourLeaderboardsLeagueUpdatePopupVC
        {
            get;
            set;
        }

        SocialChallengeRanksScreenViewController SocialChallengeRanksScreenVC
        {
            get;
            set;
        }

        /// <summary>
        /// Minutes before the season end date that mark the latest window in which timer popups may
        /// appear.
        /// </summary>
        int TimeBeforeSeasonExpiredToShowPopups
        {
            get;set;
        }

        /// <summary>
        /// Minutes-before-end thresholds for the timer popup, sorted ascending in the constructor
        /// so the smallest window is tried first.
        /// </summary>
        List<int> TimerPopupShowTimes
        {
            get;set;
        }

        /// <summary>
        /// Intro popup window, in minutes after the season start date.
        /// </summary>
        int TimeAfterSeasonStartedToShowIntroPopup
        {
            get;set;
        }

        /// <summary>
        /// The intro popup is blocked once fewer than this many minutes remain before the season
        /// end date.
        /// </summary>
        int TimeBeforeSeasonExpiredToShowIntroPopup
        {
            get;set;
        }

        /// <summary>
        /// Minimum minutes that must pass after the intro popup was last shown before it can show
        /// again.
        /// </summary>
        int TimeSinceLastSeenIntroPopup
        {
            get;set;
        }

        /// <summary>
        /// Friends board compared against the saved previous board to find friends who passed the
        /// local player; it is also copied into the trigger model as the next baseline.
        /// </summary>
        List<LeaderboardEntry> CurrentFriendsLeaderboard
        {
            get;set;
        }

        /// <summary>
        /// Persisted record of the season id, last popup dates, previous league rank and previous
        /// friends board; it is null when the disk cache holds nothing or outside an active season
        /// after ShowPrompt.
        /// </summary>
        WorldTourLeaderboardsPopupShowTriggerModel PopupShowTriggerModel
        {
            get;set;
        }

        /// <summary>
        /// Holds at most one deferred refresh, queued by GetPromptsReady and run once by Handle.
        /// </summary>
        System.Action SeasonDataUpdated
        {
            get;
            set;
        }

        bool InActiveSeason
        {
            get
            {
                return WorldTourLeaderboardsService.Instance.InActiveSeason;
            }
        }

        /// <summary>
        /// Priority this provider reports to the world tour menu prompt system.
        /// </summary>
        public WorldTourMenuPromptProviderPriority Priority
        {
            get
            {
                return WorldTourMenuPromptProviderPriority.Major;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// The Obsolete attribute with error set to true makes a direct new of this class fail to
        /// compile, so it is reached through the singleton instance.
        /// </summary>
        [System.Obsolete("Use instance property to access singleton", true)]
        public WorldTourLeaderboardsManager()
        {
            TimeBeforeSeasonExpiredToShowPopups = GameConfigurations.WorldTourLeagues.TimeBeforeSeasonExpiredToShowPopups;
            TimerPopupShowTimes = GameConfigurations.WorldTourLeagues.TimerPopupShowTimes;
            // Sorts the configured list in place, so TriggerShowTimerPopup gets the thresholds in
            // ascending order; for example, 1440 and 60 become 60 then 1440.
            TimerPopupShowTimes.Sort();
            TimeAfterSeasonStartedToShowIntroPopup = GameConfigurations.WorldTourLeagues.TimeAfterSeasonStartedToShowIntroPopup;
            TimeBeforeSeasonExpiredToShowIntroPopup = GameConfigurations.WorldTourLeagues.TimeBeforeSeasonExpiredToShowIntroPopup;
            TimeSinceLastSeenIntroPopup = GameConfigurations.WorldTourLeagues.TimeSinceLastSeenIntroPopup;
            // The cached model may be null or may belong to an earlier season;
            // UpdatePopupTriggerModelData replaces it in both cases.
            PopupShowTriggerModel = DiskBasedCache.Get<WorldTourLeaderboardsPopupShowTriggerModel>(WheelCacheKeys.WorldTourLeaderboardsPopupShowTriggerModel);
            // Registration lets Handle run the refresh that GetPromptsReady deferred.
            DomainEvents.RegisterDomainEventHandler<PlayerStatusUpdatedEvent>(this);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Makes sure the trigger model matches the active season and records the current league
        /// rank and friends board as the baseline for later rank-change checks; it does nothing
        /// when there is no active season.
        /// </summary>
        void UpdatePopupTriggerModelData()
        {
            if (ActiveSeason == null)
            {
                return;
            }

            // A season id mismatch discards the old dates and baselines, so the popup limits start
            // fresh each season.
            if (PopupShowTriggerModel == null || PopupShowTriggerModel.SeasonId != ActiveSeason.Id)
            {
                PopupShowTriggerModel = new WorldTourLeaderboardsPopupShowTriggerModel(ActiveSeason.Id);
            }
            
            // Rank and friends board overwrite the baseline only when present, so an unavailable
            // rank or empty board keeps the older baseline.
            var leagueRank = WorldTourLeaderboardsService.Instance.PlayerLeagueRank;
            if (leagueRank.HasValue)
            {
                PopupShowTriggerModel.PreviousLeagueRank = leagueRank.Value;
            }
            if (CurrentFriendsLeaderboard.IsNullOrEmpty() == false)
            {
                PopupShowTriggerModel.PreviousFriendsLeaderboard = CurrentFriendsLeaderboard;
            }
            // Saves even when nothing changed, so the on-disk copy always matches the in-memory
            // model.
            SavePopupShowTimeModel();
        }

        void SavePopupShowTimeModel()
        {
            DiskBasedCache.Set(WheelCacheKeys.WorldTourLeaderboardsPopupShowTriggerModel, PopupShowTriggerModel);
        }

        /// <summary>
        /// Shows at most one popup and reports through onComplete as (popup shown, repeat); repeat
        /// is true for the season-end and intro popups and false for timer popups, and it fires on
        /// dismissal when a popup appears, or at once with (false, false) when none does.
        /// </summary>
        void ShowLeaderboardsPopups([CanBeNull]System.Action<bool,bool> onComplete = null)
        {
            var showedPopup = false;

            // Season-end results are checked first and even outside an active season, because they
            // describe a season that has already finished.
            showedPopup = TriggerSeasonEndPopup(isPopupShown =>
            {
                onComplete.SafeCall(isPopupShown, /*repeat?*/ true);
            });
            
            // With no active season, only the season-end popup is possible; the other checks read
            // ActiveSeason and the trigger model, which may be null here.
            if (!InActiveSeason && !showedPopup)
            {
                onComplete.SafeCall(false, false);
                return;
            }

            if (!showedPopup)
            {
                showedPopup = TriggerShowIntroPopup(isPopupShown =>
                {
                    onComplete.SafeCall(isPopupShown, /*repeat?*/ true);
                });
            }

            // Each threshold is tried in ascending order and the loop stops at the first popup
            // shown; since all thresholds share the once-per-day LastShownDate check, at most one
            // timer popup can appear per UTC day.
            if (!showedPopup && TimerPopupShowTimes.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < TimerPopupShowTimes.Count && !showedPopup; i++)
                {
                    showedPopup = TriggerShowTimerPopup(TimerPopupShowTimes[i], isPopupShown =>
                    {
                        onComplete.SafeCall(isPopupShown, /*repeat?*/ false);
                    });
                }
            }

            // Reached only when no trigger fired, so onComplete is called exactly once on this
            // path.
            if (!showedPopup)
            {
                onComplete.SafeCall(false, false);
            }
        }

        /// <summary>
        /// Shows the league rank popup when the saved rank and the service's current rank are both
        /// known and differ, then stamps and saves LastShownDate; it leaves PreviousLeagueRank as
        /// it is, and UpdatePopupTriggerModelData moves that baseline.
        /// </summary>
        bool TriggerShowLeagueRankChangedPopup()
        {
            var previousRank = PopupShowTriggerModel.PreviousLeagueRank;
            var currentRank = WorldTourLeaderboardsService.Instance.PlayerLeagueRank;
            if (previousRank.HasValue == false || currentRank.HasValue == false || previousRank.Value == currentRank.Value)
            {
                return false;
            }

            ShowLeagueRankChangedPopup(previousRank.Value, currentRank.Value);
            PopupShowTriggerModel.LastShownDate = System.DateTime.UtcNow;
            SavePopupShowTimeModel();
            return true;
        }

        /// <summary>
        /// Shows the time awareness popup only for qualified players near the season end, at most
        /// once per UTC day; showTime is a threshold in minutes before EndDate.
        /// </summary>
        bool TriggerShowTimerPopup(int showTime, [CanBeNull] System.Action<bool> onComplete = null)
        {
            var league = WorldTourLeaderboardsService.Instance.PlayerStatusForActiveSeason;

            // Worked case: with EndDate 30 minutes away and showTime 60, now+60 is not before
            // EndDate, so the first test passes; the popup also needs the player Qualified,
            // LastShownDate on an earlier UTC day, and fewer than
            // TimeBeforeSeasonExpiredToShowPopups minutes left before EndDate.
            if (System.DateTime.UtcNow.AddMinutes(showTime) < ActiveSeason.EndDate
                || league != PlayerStatusInWTSeason.Qualified
                || PopupShowTriggerModel.LastShownDate.Date == System.DateTime.UtcNow.Date
                || System.DateTime.UtcNow.AddMinutes(TimeBeforeSeasonExpiredToShowPopups) <= ActiveSeason.EndDate)
            {
                return false;
            }

            // LastShownDate is stamped right after the popup opens, not when it closes, so a
            // second call on the same day is already blocked.
            ShowTimeAwarenessPopup(onComplete);
            PopupShowTriggerModel.LastShownDate = System.DateTime.UtcNow;
            SavePopupShowTimeModel();
            return true;
        }

        /// <summary>
        /// Finds friends who were below the local player on the saved board and now have a higher
        /// score, and shows them in the friend rank popup along with the player's current 1-based
        /// position.
        /// </summary>
        bool TriggerFriendRankChangedPopup()
        {
            var previousList = PopupShowTriggerModel.PreviousFriendsLeaderboard;

            // Reference equality: when the saved baseline is the same list instance as the current
            // board, nothing can have changed, so the comparison is skipped.
            if (CurrentFriendsLeaderboard.IsNullOrEmpty() || previousList.IsNullOrEmpty() || CurrentFriendsLeaderboard == previousList)
            {
                return false;
            }

            long? currentPlayerRank = null;
            int localUserId = PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId;

            // Writes 1-based positions into the current board's entries in place; Rank comes from
            // IndexOf, which matches i+1 as long as the list holds each entry once.
            for(int i = 0; i < CurrentFriendsLeaderboard.Count; i++)
            {
                LeaderboardEntry entry = CurrentFriendsLeaderboard[i];
                entry.Rank = CurrentFriendsLeaderboard.IndexOf(entry) + 1;

                if (entry.UserId == localUserId)
                {
                    currentPlayerRank = entry.Rank;
                }
            }

            // Without the local player on the current board there is no score to compare, so no
            // popup is shown.
            if (currentPlayerRank == null)
            {
                return false;
            }

            var playersWhoPassedMe = new List<LeaderboardEntry>();
            LeaderboardEntry currentPlayerEntry = CurrentFriendsLeaderboard.Find(entry => entry.UserId == localUserId);
            // Walks the saved board upward from the bottom and stops at the player's old slot; for
            // example, old board [A, Me, B, C] with C's new score above the player's gives [C],
            // while A is never checked.
            for (int i = previousList.Count - 1; i > 0; i--)
            {
                if (previousList[i].UserId == localUserId)
                {
                    break;
                }

                //now check if new global board sorting list has this player lower than us
                var otherPlayerEntry = CurrentFriendsLeaderboard.Find(entry => entry.UserId == previousList[i].UserId && entry.Score > currentPlayerEntry.Score);
                // Find matches only entries with a strictly higher score than the player's current
                // entry, so ties do not count as passing.
                if (otherPlayerEntry != null)
                {
                    playersWhoPassedMe.Add(otherPlayerEntry);
                }
            }

            if (playersWhoPassedMe.IsNullOrEmpty())
            {
                return false;
            }

            // Passed players are added bottom-up from the old board, so the popup receives them in
            // that order.
            ShowFriendRankChangedPopup(currentPlayerRank.Value, playersWhoPassedMe);
            PopupShowTriggerModel.LastShownDate = System.DateTime.UtcNow;
            SavePopupShowTimeModel();
            return true;
        }

        /// <summary>
        /// Shows the intro popup early in a season, for players who have a current league, when
        /// enough time is left and the cooldown has passed; it stamps both the shared LastShownDate
        /// and the intro-specific date.
        /// </summary>
        bool TriggerShowIntroPopup([CanBeNull] System.Action<bool> onComplete = null)
        {
            // Worked case: with TimeAfterSeasonStartedToShowIntroPopup at 1440, the popup is
            // possible only during the season's first day; it also needs at least
            // TimeBeforeSeasonExpiredToShowIntroPopup minutes left and TimeSinceLastSeenIntroPopup
            // minutes since the last intro.
            if (WorldTourLeaderboardsService.Instance.GetCurrentWorldTourLeague() == null
                || System.DateTime.UtcNow  > ActiveSeason.StartDate.AddMinutes(TimeAfterSeasonStartedToShowIntroPopup)
                || System.DateTime.UtcNow.AddMinutes(TimeBeforeSeasonExpiredToShowIntroPopup) > ActiveSeason.EndDate
                || System.DateTime.UtcNow < PopupShowTriggerModel.IntroPopupLastShownDate.AddMinutes(TimeSinceLastSeenIntroPopup))
            {
                return false;
            }

            ShowIntroPopup(onComplete);

            PopupShowTriggerModel.LastShownDate = System.DateTime.UtcNow;
            PopupShowTriggerModel.IntroPopupLastShownDate = System.DateTime.UtcNow;
            SavePopupShowTimeModel();
            return true;
        }

        /// <summary>
        /// Opens the season-end popup for the first queued result that resolves to a player league;
        /// returns false when that popup is already open so it is never stacked.
        /// </summary>
        bool TriggerSeasonEndPopup([CanBeNull] System.Action<bool> onComplete = null)
        {
            if (WorldTourLeaderboardsSeasonEndPopupVC != null)
            {
                return false;
            }

            WorldTourLeagueSeasonResults pendingResult = WorldTourLeaderboardsService.Instance.FirstPendingResult;
            WorldTourLeague league = WorldTourLeaderboardsService.Instance.PendingResultPlayerLeague(pendingResult);

            // Queued results with no resolvable league are removed permanently from the service
            // queue, so they are never shown later.
            while (pendingResult != null && league == null)
            {
                WorldTourLeaderboardsService.Instance.PendingResults.RemoveFirst();

                pendingResult = WorldTourLeaderboardsService.Instance.FirstPendingResult;
                league = WorldTourLeaderboardsService.Instance.PendingResultPlayerLeague(pendingResult);
            }

            if (league == null)
            {
                return false;
            }

            ShowSeasonEndPopup(pendingResult, league, onComplete);

            return true;
        }

        /// <summary>
        /// Creates the intro popup from the shared popup prefab and adds it on top of the current
        /// view; onComplete runs with true after the popup is dismissed.
        /// </summary>
        void ShowIntroPopup([CanBeNull] System.Action<bool> onComplete = null)
        {
            // Debug assert only; in a build where it does not stop execution, the stored
            // controller reference is overwritten.
            WoFDebug.Assert(WorldTourLeaderboardsIntroPopupVC == null, "World Tour Leaderboards Intro Popup is already running.");

            WorldTourLeaderboardsIntroPopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsIntroPopupViewController>(
                "WorldTourLeaderboardsPopupView");

            WorldTourLeaderboardsIntroPopupVC.DismissView = () =>
            {
                DismissIntroPopup();
                onComplete.SafeCall(/*showed prompt*/true);
            };

            ViewManager.Instance.AddViewController(WorldTourLeaderboardsIntroPopupVC);
        }

        /// <summary>
        /// Safe to call when no intro popup is open; it clears the reference so a later
        /// ShowIntroPopup can create a new one.
        /// </summary>
        void DismissIntroPopup()
        {
            if (WorldTourLeaderboardsIntroPopupVC != null)
            {
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsIntroPopupVC);
                WorldTourLeaderboardsIntroPopupVC = null;
            }
        }

        /// <summary>
        /// Same lifecycle as ShowIntroPopup, using the timer popup controller.
        /// </summary>
        void ShowTimeAwarenessPopup([CanBeNull] System.Action<bool> onComplete = null)
        {
            WoFDebug.Assert(WorldTourLeaderboardsTimerPopupVC == null, "World Tour Leaderboards Time Awareness Popup is already running.");

            WorldTourLeaderboardsTimerPopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsTimerPopupViewController>(
                "WorldTourLeaderboardsPopupView");

            WorldTourLeaderboardsTimerPopupVC.DismissView = () =>
            {
                DismissTimeAwarenessPopup();
                onComplete.SafeCall(/*showed prompt*/true);
            };

            ViewManager.Instance.AddViewController(WorldTourLeaderboardsTimerPopupVC);
        }

        void DismissTimeAwarenessPopup()
        {
            // Tests the controller through its implicit bool conversion rather than a null
            // comparison.
            if (WorldTourLeaderboardsTimerPopupVC)
            {
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsTimerPopupVC);
                WorldTourLeaderboardsTimerPopupVC = null;
            }
        }

        /// <summary>
        /// Creates the season-end popup for one queued result; its DismissView steps through the
        /// rest of the queue before the popup closes.
        /// </summary>
        void ShowSeasonEndPopup(WorldTourLeagueSeasonResults pendingResult, WorldTourLeague league, [CanBeNull] System.Action<bool> onComplete = null)
        {
            WorldTourLeaderboardsSeasonEndPopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsSeasonEndPopupViewController>(
                "WorldTourLeaderboardsPopupView");

            WorldTourLeaderboardsSeasonEndPopupVC.DismissView = () =>
            {
                DismissSeasonEndPopup();
                // Runs after every dismissal, including those where DismissSeasonEndPopup keeps
                // the popup open for the next queued result.
                onComplete.SafeCall(/*showed prompt*/true);
            };

            WorldTourLeaderboardsSeasonEndPopupVC.Init(pendingResult, league, league.Prizes);
            ViewManager.Instance.AddViewController(WorldTourLeaderboardsSeasonEndPopupVC);
        }

        /// <summary>
        /// Reuses the open popup for the next result instead of creating a new controller.
        /// </summary>
        void UpdateSeasonEndPopup(WorldTourLeagueSeasonResults pendingResults, WorldTourLeague playerLeague)
        {
            WorldTourLeaderboardsSeasonEndPopupVC.Init(pendingResults, playerLeague, playerLeague.Prizes);
        }

        /// <summary>
        /// Removes the head of the pending results queue, which the open popup is showing; if
        /// another usable result follows, the same popup is re-initialised with it and stays open,
        /// otherwise it is removed.
        /// </summary>
        void DismissSeasonEndPopup()
        {
            if (WorldTourLeaderboardsSeasonEndPopupVC != null)
            {
                WorldTourLeaderboardsService.Instance.PendingResults.RemoveFirst();

                if (WorldTourLeaderboardsService.Instance.PendingResults.Count > 0)
                {
                    WorldTourLeagueSeasonResults pendingResults = WorldTourLeaderboardsService.Instance.FirstPendingResult;
                    WorldTourLeague playerLeague = WorldTourLeaderboardsService.Instance.PendingResultPlayerLeague(pendingResults);
                    // A null result or league ends the chain and closes the popup, leaving the
                    // remaining queued results for a later TriggerSeasonEndPopup.
                    if (pendingResults == null || playerLeague == null)
                    {
                        WoFDebug.LogError("PendingResult or League is null!");
                    }
                    else
                    {
                        UpdateSeasonEndPopup(pendingResults, playerLeague);
                        return;
                    }
                }
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsSeasonEndPopupVC);
                WorldTourLeaderboardsSeasonEndPopupVC = null;
            }
        }

        #endregion

        #region Leaderboards Backbone

        /// <summary>
        /// Goes straight to the leaderboards view.
        /// </summary>
        internal void OpenLeaderboardsMenu()
        {
            // Closes every popup first; if the season-end popup is open, its dismissal also
            // removes its result from the queue and may re-show it with the next result instead of
            // closing it.
            DismissTimeAwarenessPopup();
            DismissFriendRankChangedPopup();
            DismissLeagueRankChangedPopup();
            DismissSeasonEndPopup();
            DismissIntroPopup();

            // Transitions only when no leaderboards controller exists, so repeated calls do not
            // stack screens.
            if (LeaderboardsVC == null)
            {
                LeaderboardsVC = ViewControllerExtensions.InstantiateUiViewController<LeaderboardsTabViewController>();
                LeaderboardsVC.DismissView = () =>
                {
                    CloseLeaderboardsView();
                };

                ViewManager.Instance.TransitionToViewController(LeaderboardsVC);
            }
        }

        /// <summary>
        /// Returns to the game's root state through a view transition; it does not clear
        /// LeaderboardsVC, which CloseLeaderboardsMenu does.
        /// </summary>
        void CloseLeaderboardsView()
        {
            if (LeaderboardsVC != null)
            {
                ViewManager.Instance.ManualTransition(() =>
                {
                    GameManager.Instance.ReturnToRootState();
                });
            }
        }

        /// <summary>
        /// Removes the leaderboards controller and clears the reference so OpenLeaderboardsMenu can
        /// create it again.
        /// </summary>
        internal void CloseLeaderboardsMenu()
        {
            if (LeaderboardsVC != null)
            {
                ViewManager.Instance.RemoveViewController(LeaderboardsVC);
                LeaderboardsVC = null;
            }
        }

        #endregion

        #region League Rank Changed Popup

        /// <summary>
        /// Opens the popup only when none is open; a second call while it is showing is ignored,
        /// along with its ranks.
        /// </summary>
        public void ShowLeagueRankChangedPopup(long previousRank, long newRank)
        {
            if (WorldTourLeaderboardsLeagueRankChangedPopupVC == null)
            {
                WorldTourLeaderboardsLeagueRankChangedPopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsLeagueRankChangedPopupViewController>(
                    "WorldTourLeaderboardsPopupView");
                WorldTourLeaderboardsLeagueRankChangedPopupVC.Init(previousRank, newRank);

                WorldTourLeaderboardsLeagueRankChangedPopupVC.DismissView = () =>
                {
                    DismissLeagueRankChangedPopup();
                };

                ViewManager.Instance.AddViewController(WorldTourLeaderboardsLeagueRankChangedPopupVC);
            }
        }

        void DismissLeagueRankChangedPopup()
        {
            if (WorldTourLeaderboardsLeagueRankChangedPopupVC)
            {
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsLeagueRankChangedPopupVC);
                WorldTourLeaderboardsLeagueRankChangedPopupVC = null;
            }
        }

        #endregion

        #region Friend League Rank Changed Popup

        /// <summary>
        /// As with the league rank popup, a call while the popup is already open is ignored.
        /// </summary>
        public void ShowFriendRankChangedPopup(long playerRank, List<LeaderboardEntry> entries)
        {
            if (WorldTourLeaderboardsFriendRankChangedPopupVC == null)
            {
                WorldTourLeaderboardsFriendRankChangedPopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsFriendRankChangedPopupViewController>(
                    "WorldTourLeaderboardsPopupView");
                WorldTourLeaderboardsFriendRankChangedPopupVC.Init(playerRank, entries);

                WorldTourLeaderboardsFriendRankChangedPopupVC.DismissView = () =>
                {
                    DismissFriendRankChangedPopup();
                };

                ViewManager.Instance.AddViewController(WorldTourLeaderboardsFriendRankChangedPopupVC);
            }
        }

        void DismissFriendRankChangedPopup()
        {
            if (WorldTourLeaderboardsFriendRankChangedPopupVC)
            {
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsFriendRankChangedPopupVC);
                WorldTourLeaderboardsFriendRankChangedPopupVC = null;
            }
        }

        #endregion

        #region League Update Popup

        /// <summary>
        /// Shows the league popup initialised with isPromoted; a call while one is open is ignored.
        /// </summary>
        public void ShowLeagueUpdatePopup(WorldTourLeague league, bool isPromoted)
        {
            if (WorldTourLeaderboardsLeagueUpdatePopupVC == null)
            {
                WorldTourLeaderboardsLeagueUpdatePopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsLeagueUpdatePopupViewController>(
                    "WorldTourLeaderboardsPopupView");
                WorldTourLeaderboardsLeagueUpdatePopupVC.Init(league, isPromoted);

                WorldTourLeaderboardsLeagueUpdatePopupVC.DismissView = () =>
                {
                    DismissLeagueUpdatePopup();
                };

                ViewManager.Instance.AddViewController(WorldTourLeaderboardsLeagueUpdatePopupVC);
            }
        }

        void DismissLeagueUpdatePopup()
        {
            if (WorldTourLeaderboardsLeagueUpdatePopupVC)
            {
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsLeagueUpdatePopupVC);
                WorldTourLeaderboardsLeagueUpdatePopupVC = null;
            }
        }

        #endregion

        #region World tour menu

        /// <summary>
        /// Refreshes the trigger model, then calls onComplete; outside an active season while the
        /// service is still updating, both wait for the next PlayerStatusUpdatedEvent.
        /// </summary>
        public void GetPromptsReady([CanBeNull]System.Action onComplete)
        {
            var ensurePopupTriggerModelData = new System.Action(() =>
            {
                UpdatePopupTriggerModelData();
                onComplete.SafeCall();
            });

            // A second deferred call overwrites the first, so only the latest onComplete is kept
            // and run.
            if (!InActiveSeason && WorldTourLeaderboardsService.Instance.Updating)
            {
                SeasonDataUpdated = ensurePopupTriggerModelData;
            }
            else
            {
                ensurePopupTriggerModelData.SafeCall();
            }
        }

        /// <summary>
        /// Outside an active season, clears the in-memory trigger model without writing to disk,
        /// then reports the popup outcome to the menu.
        /// </summary>
        public void ShowPrompt([CanBeNull]System.Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            if (!InActiveSeason)
            {
                PopupShowTriggerModel = null;
            }

            ShowLeaderboardsPopups(
                (showedPopup, repeat) =>
                {
                    // Maps ShowLeaderboardsPopups' (shown, repeat) pair onto the menu result, with
                    // a constant true between them.
                    onComplete.SafeCall(new WorldTourMenuPromptProviderResults(
                        showedPopup, true, repeat));
                });
        }

        /// <summary>
        /// Runs the refresh deferred by GetPromptsReady, if any, and clears it so each deferral
        /// runs once.
        /// </summary>
        public void Handle(PlayerStatusUpdatedEvent evt)
        {
            SeasonDataUpdated.SafeCall();
            SeasonDataUpdated = null;
        }

        #endregion

        #region Social Challenge Ranks

        /// <summary>
        /// When the screen is already open, onComplete runs at once instead of waiting for the view
        /// to be added.
        /// </summary>
        public void ShowSocialChallengeRanksMenu(System.Action onComplete = null)
        {
            if (SocialChallengeRanksScreenVC == null)
            {
                SocialChallengeRanksScreenVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeRanksScreenViewController>();

                SocialChallengeRanksScreenVC.DismissView = () =>
                {
                    DismissSocialChallengeRanksMenu();
                };

                ViewManager.Instance.AddViewController(SocialChallengeRanksScreenVC, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void DismissSocialChallengeRanksMenu()
        {
            if (SocialChallengeRanksScreenVC != null)
            {
                ViewManager.Instance.RemoveViewController(SocialChallengeRanksScreenVC);
                SocialChallengeRanksScreenVC = null;
            }
        }

        #endregion

        #region League Rewards

        /// <summary>
        /// Same open-once rule as the social challenge ranks screen; onComplete is passed to
        /// ViewManager when the view is added.
        /// </summary>
        public void ShowLeagueRewardsMenu(System.Action onComplete = null)
        {
            if (LeagueRewardsScrollVC == null)
            {
                LeagueRewardsScrollVC = ViewControllerExtensions.InstantiateUiViewController<LeagueRewardsScrollViewController>();

                LeagueRewardsScrollVC.DismissView = DismissLeagueRewardsMenu;

                ViewManager.Instance.AddViewController(LeagueRewardsScrollVC, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void DismissLeagueRewardsMenu()
        {
            if (LeagueRewardsScrollVC != null)
            {
                ViewManager.Instance.RemoveViewController(LeagueRewardsScrollVC);
                LeagueRewardsScrollVC = null;
            }
        }

        /// <summary>
        /// Ignores calls while the prizes screen is open, including their tab type and callback.
        /// </summary>
        public void ShowPrizesMenu(WorldTourLeaderboardsTabType tabType, System.Action leaderButtonPressedCallback = null)
        {
            if (WorldTourLeaderboardsPrizesVC == null)
            {
                WorldTourLeaderboardsPrizesVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsPrizesViewController>();

                WorldTourLeaderboardsPrizesVC.DismissView = DismissPrizesMenu;
                WorldTourLeaderboardsPrizesVC.LeaderButtonPressedCallback = leaderButtonPressedCallback;
                WorldTourLeaderboardsPrizesVC.TabType = tabType;
                ViewManager.Instance.AddViewController(WorldTourLeaderboardsPrizesVC);
            }
        }

        /// <summary>
        /// Clears the reference so ShowPrizesMenu can open the screen again with new settings.
        /// </summary>
        public void DismissPrizesMenu()
        {
            if (WorldTourLeaderboardsPrizesVC != null)
            {
                ViewManager.Instance.RemoveViewController(WorldTourLeaderboardsPrizesVC);
                WorldTourLeaderboardsPrizesVC = null;
            }
        }

        #endregion
    }
}
