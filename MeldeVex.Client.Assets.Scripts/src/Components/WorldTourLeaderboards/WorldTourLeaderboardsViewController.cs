/*
 * Runs a tabbed leaderboard screen for the player's current league. On load it builds one scroll
 * view controller per tab enum value, wires their update events back to this controller, and hands
 * the list to a MultiViewController that opens on StartTabType, which defaults to League. While
 * the screen is visible it listens for season-updated domain events and rebuilds two countdown
 * timers, one for the season end and one for the league cycle end. Their ticks write the remaining
 * time into the view, and their expiry can alert the user and then dismiss the screen. A League
 * tab update starts a chain of three tutorial prompts, and the subtype and view-option buttons
 * cycle the active tab and that tab's display option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsViewController : LeaderboardsViewController, IDomainEventHandler<ActiveSeasonUpdatedEvent>
    {
        /// <summary>
        /// Tab to show first; it can be set before the view loads. ViewDidLoad replaces null with
        /// League, and its integer value becomes the starting index into
        /// TabbedScrollViewControllers.
        /// </summary>
        internal WorldTourLeaderboardsView.WorldTourLeaderboardsTabType? StartTabType { get; set; }

        /// <summary>
        /// Holds one controller per tab, in enum order. Code below compares list indexes with (int)
        /// tab type values, so it relies on each tab's enum value equalling its position here.
        /// </summary>
        private List<WorldTourLeaderboardsScrollViewController> TabbedScrollViewControllers { get; set; }
        private MultiViewController<WorldTourLeaderboardsScrollViewController> MultiViewController { get; set; }

        /// <summary>
        /// Counts down to the active season's end date. It is null outside an active season and
        /// after CleanupSeasonTimers.
        /// </summary>
        private WorldTourLeaderboardsTimer SeasonTimer { get; set; }
        /// <summary>
        /// Counts down to the current cycle's end. It is also left null when the cycle has already
        /// ended within an active season.
        /// </summary>
        private WorldTourLeaderboardsTimer LeagueUpdateTimer { get; set; }

        private WorldTourLeague League { get; set; }

        /// <summary>
        /// Stores the selected view-option index for each tab, indexed by
        /// MultiViewController.ActiveIndex. It is filled with three entries in ViewDidLoad, so it
        /// covers exactly three tabs.
        /// </summary>
        protected List<int> ActiveTabViewOptions { get; set; }

        /// <summary>
        /// Added to the tutorial target's local position so the arrow sits 150 units below the
        /// target.
        /// </summary>
        private readonly Vector3 _tutorialArrowPositionOffset = new Vector3(0, -150, 0);
        /// <summary>
        /// Keeps the tutorial chain from starting twice. It is set when the chain starts and
        /// cleared only in the final prompt's completion callback.
        /// </summary>
        private bool IsTutorialPromptShown { get; set; }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            TabbedScrollViewControllers = new List<WorldTourLeaderboardsScrollViewController>();

            // The league is read once here and is then used for the header text, the standings
            // title and the tutorial text.
            League = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague();
            WoFDebug.Assert(League != null, "Player is not in any league!");

            // Enum.GetValues returns values in ascending order, so the list order follows the
            // enum's numeric order.
            foreach (var tabType in (WorldTourLeaderboardsView.WorldTourLeaderboardsTabType[]) Enum.GetValues(typeof (WorldTourLeaderboardsView.WorldTourLeaderboardsTabType)))
            {
                CreateScrollViewController(tabType);
            }

            // The callback ignores both the status and the error and refreshes every tab's player
            // status either way.
            Singleton<WorldTourLeaderboardsService>.Instance.GetWorldTourLeaderboardPlayerStatus((playerStatus, error) =>
            {
                foreach (var scrollViewController in TabbedScrollViewControllers)
                {
                    scrollViewController.UpdatePlayerStatus();
                }
            });

            if (StartTabType == null) StartTabType = WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League;

            MultiViewController = new MultiViewController<WorldTourLeaderboardsScrollViewController>(TabbedScrollViewControllers, (int)StartTabType, true);

            // Index 0 starts on option 0, and indexes 1 and 2 start on option 1.
            ActiveTabViewOptions = new List<int> {0, 1, 1};

            ShowTabCategoryContent();
        }

        private void CreateScrollViewController(WorldTourLeaderboardsView.WorldTourLeaderboardsTabType tabType)
        {
            var spawnParent = GetView<WorldTourLeaderboardsView>().ScrollViewsSpawnContainer;

            // The Friends tab loads the named friends scroll view, while every other tab passes
            // null.
            var scrollViewController = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsScrollViewController>(
                tabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Friends ? "WorldTourLeaderboardsFriendsScrollView" : null, false);

            scrollViewController.TabType = tabType;
            scrollViewController.name = tabType + "ScrollViewController";

            scrollViewController.LeaderboardUpdated += LeaderboardUpdatedHandler;
            scrollViewController.LeaderboardHeaderInfoUpdated += LeaderboardHeaderInfoUpdatedHandler;

            // Lets a scroll view close this whole screen.
            scrollViewController.DismissWTLView = DismissView;

            scrollViewController.gameObject.InitTransform(spawnParent);
            AddChild(scrollViewController, scrollViewController.transform, false);

            TabbedScrollViewControllers.Add(scrollViewController);
        }

        protected override void ViewWillAppear()
        {
            // Registered here and unregistered in ViewWillDisappear, so season updates reach this
            // controller only while it is shown.
            DomainEvents.RegisterDomainEventHandler<ActiveSeasonUpdatedEvent>(this);

            // Setup cleans up any existing timers first, so calling it again on each appearance
            // does not stack handlers.
            SetupSeasonTimers();

            // Marks the "opened leaderboard" prompt complete every time the screen appears.
            Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.OpenedWorldTourLeaderboard, true);
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            var view = GetView<WorldTourLeaderboardsView>();
            // Subscribed here and removed in ViewWillDisappear, which keeps the subscriptions
            // paired across repeated appearances.
            view.LeaguesButtonPressed += LeaguesButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            DomainEvents.UnregisterDomainEventHandler<ActiveSeasonUpdatedEvent>(this);

            var view = GetView<WorldTourLeaderboardsView>();
            view.LeaguesButtonPressed -= LeaguesButtonPressedHandler;

            // Detaches the timer handlers so no tick or expiry writes to this view or raises an
            // alert after it is hidden.
            CleanupSeasonTimers();

            // Closes the league rewards and prizes menus that can be opened from this screen.
            Singleton<WorldTourLeaderboardsManager>.Instance.DismissLeagueRewardsMenu();
            Singleton<WorldTourLeaderboardsManager>.Instance.DismissPrizesMenu();
        }

        private void LeaguesButtonPressedHandler(object sender, EventArgs args)
        {
            Singleton<WorldTourLeaderboardsManager>.Instance.ShowLeagueRewardsMenu(null);
        }

        private void SeasonTimerTickHandler(object sender, EventArgs args)
        {
            GetView<WorldTourLeaderboardsView>().SeasonTimeRemaining = SeasonTimer.FormattedTimeRemaining();
        }

        private void LeagueUpdateTimerTickHandler(object sender, EventArgs args)
        {
            GetView<WorldTourLeaderboardsView>().LeagueUpdateTimeRemaining = LeagueUpdateTimer.FormattedTimeRemaining();
        }

        private void SeasonTimerExpiredHandler(object sender, EventArgs args)
        {
            // After the user acknowledges, any tutorial prompt is hidden before the screen is
            // dismissed.
            Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "Season Ended", "Return to world map",
                response =>
                {
                    Singleton<TutorialService>.Instance.HidePrompt();
                    CoEx.SafeCall(DismissView);
                });
        }

        private void LeagueUpdateTimerExpiredHandler(object sender, EventArgs args)
        {
            // Outside an active season this handler shows nothing.
            if (Singleton<WorldTourLeaderboardsService>.Instance.InActiveSeason)
            {
                Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "League updated", "Return to world map",
                    response =>
                    {
                        Singleton<TutorialService>.Instance.HidePrompt();
                        CoEx.SafeCall(DismissView);
                    });
            }
        }

        private void LeaderboardUpdatedHandler(object sender, EventArgs args)
        {
            var updatedScrollViewController = sender as WorldTourLeaderboardsScrollViewController;

            // The chain runs only for League tab updates while no chain is in progress. Each step
            // either calls its continuation at once when its prompt was already completed, or
            // passes the continuation to the tutorial service.
            if (updatedScrollViewController.TabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League && !IsTutorialPromptShown)
            {
                IsTutorialPromptShown = true;
                ShowMyLeagueTutorialPrompt(() =>
                {
                    ShowMyRankTutorialPrompt(() =>
                    {
                        ShowReturnToMapTutorialPrompt(() =>
                        {
                            IsTutorialPromptShown = false;
                        });
                    });
                });
            }
        }

        private void LeaderboardHeaderInfoUpdatedHandler(object sender, EventArgs args)
        {
            var updatedScrollViewController = sender as WorldTourLeaderboardsScrollViewController;

            var promotionType = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentPlayerPromotionType();

            // The promotion is shown only when the service returns a type and the update came from
            // the League tab. Otherwise the default value is passed together with false.
            GetView<WorldTourLeaderboardsView>().SetPromotion(promotionType.GetValueOrDefault(), promotionType != null && updatedScrollViewController.TabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League);
        }

        #region ViewController Logic

        /// <summary>
        /// A season change rebuilds both timers from the new season and cycle data.
        /// </summary>
        public void Handle(ActiveSeasonUpdatedEvent evt)
        {
            SetupSeasonTimers();
        }

        private void SetupSeasonTimers()
        {
            // Clearing first detaches the handlers of any earlier timers before new ones are made.
            CleanupSeasonTimers();

            WorldTourLeaderboardsView worldTourLeaderboardsView = GetView<WorldTourLeaderboardsView>();

            if (Singleton<WorldTourLeaderboardsService>.Instance.InActiveSeason)
            {
                var season = Singleton<WorldTourLeaderboardsService>.Instance.ActiveSeason;

                SeasonTimer = new WorldTourLeaderboardsTimer(season.EndDate, false, true);
                SeasonTimer.TimerTick += SeasonTimerTickHandler;
                SeasonTimer.TimerExpired += SeasonTimerExpiredHandler;

                var cycleSchedule = Singleton<WorldTourLeaderboardsService>.Instance.CurrentCycleSchedule;

                // While the cycle runs, the league timer targets the cycle end. The enlarged timer
                // is used only when the season and the cycle end at the same moment.
                if (!cycleSchedule.IsCycleEnded())
                {
                    LeagueUpdateTimer = new WorldTourLeaderboardsTimer(cycleSchedule.EndDateTime, false, true);
                    LeagueUpdateTimer.TimerTick += LeagueUpdateTimerTickHandler;
                    LeagueUpdateTimer.TimerExpired += LeagueUpdateTimerExpiredHandler;

                    worldTourLeaderboardsView.UseEnlargedTimer = season.EndDate.Equals(cycleSchedule.EndDateTime);
                }
                else
                {
                    // The cycle has ended but the season has not, so no league timer is made and a
                    // placeholder is shown instead.
                    worldTourLeaderboardsView.LeagueUpdateTimeRemaining = "Updating...";
                    worldTourLeaderboardsView.UseEnlargedTimer = true;
                }
            }
            else
            {
                // With no active season, no timers exist and both labels read zero.
                worldTourLeaderboardsView.SeasonTimeRemaining = "00:00:00";
                worldTourLeaderboardsView.LeagueUpdateTimeRemaining = "00:00:00";
                worldTourLeaderboardsView.UseEnlargedTimer = true;
            }
        }

        private void CleanupSeasonTimers()
        {
            // Either timer may be null, because setup can skip creating one or both.
            if (SeasonTimer != null)
            {
                SeasonTimer.TimerTick -= SeasonTimerTickHandler;
                SeasonTimer.TimerExpired -= SeasonTimerExpiredHandler;
                SeasonTimer = null;
            }

            if (LeagueUpdateTimer != null)
            {
                LeagueUpdateTimer.TimerTick -= LeagueUpdateTimerTickHandler;
                LeagueUpdateTimer.TimerExpired -= LeagueUpdateTimerExpiredHandler;
                LeagueUpdateTimer = null;
            }
        }

        #endregion

        #region ViewController Tutorial

        private void ShowMyLeagueTutorialPrompt(Action onComplete = null)
        {
            if (Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.MyLeagueInWorldTourLeaderboard))
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            var view = GetView<WorldTourLeaderboardsView>();

            var parent = view.MyLeagueContainer;
            // The league name fills the prompt's text format.
            var formatArgs = new[] { WorldTourLeaderboardsConstants.GetLeagueName(League) };

            Singleton<TutorialService>.Instance.ShowPromptCustomTextArgs("Tut_MyLeagueInWorldTourLeaderboard", onComplete, target: parent, customTextArgs: formatArgs);
            // The prompt is recorded as completed right after it is shown, so it never appears
            // again.
            Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.MyLeagueInWorldTourLeaderboard, true);
        }

        private void ShowMyRankTutorialPrompt(Action onComplete = null)
        {
            // The rank step is skipped, and the chain continues, when the active tab has no rank,
            // has no player entry, or the prompt is already done.
            if (MultiViewController.ActiveVC.PlayerRank == null || Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.MyRankInWorldTourLeaderboard) || MultiViewController.ActiveVC.PlayerEntryVC == null)
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            var entryVC = MultiViewController.ActiveVC.PlayerEntryVC;
            if (entryVC != null)
            {
                var arrowTarget = entryVC.transform;
                // Converts the entry's world position into this controller's local space and then
                // applies the offset. For example, a local point of (0, 200, 0) places the arrow
                // at (0, 50, 0).
                var arrowPosition = transform.InverseTransformPoint(arrowTarget.position) + _tutorialArrowPositionOffset;
                // The profile button is disabled while the prompt is up and re-enabled in the
                // completion callback before the chain continues.
                entryVC.PlayerProfileButtonEnabled = false;
                Singleton<TutorialService>.Instance.ShowPromptWithTarget("Tut_MyRankInWorldTourLeaderboard", arrowTarget, arrowPosition, () =>
                {
                    if (entryVC != null)
                    {
                        entryVC.PlayerProfileButtonEnabled = true;
                    }
                    CoEx.SafeCall(onComplete);
                },
                    () =>
                    {
                        entryVC.ParentDidChange();
                    });
            }
            Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.MyRankInWorldTourLeaderboard, true);
        }

        private void ShowReturnToMapTutorialPrompt(Action onComplete = null)
        {
            if (Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.ReturnFromWorldTourLeaderboard))
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            // The arrow points at the player header element that the UI service returns for this
            // prompt.
            var arrowTarget = Singleton<UIService>.Instance.GetPlayerHeaderTutorialTarget(TutorialPrompt.ReturnFromWorldTourLeaderboard);
            var arrowPosition = transform.InverseTransformPoint(arrowTarget.position) + _tutorialArrowPositionOffset;
            Singleton<TutorialService>.Instance.ShowPromptCustomTextArgs("Tut_ReturnFromWorldTourLeaderboard", onComplete, target: arrowTarget, customArrowUIPosition: arrowPosition, customTextArgs: new[] { "Make sure to check Wheel Championships often to see what prizes you are eligible for!\n\nYou can return to the map by tapping the Back button." });
            Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.ReturnFromWorldTourLeaderboard, true);
        }

        #endregion

        #region ViewController UI Updates

        protected override void UpdatePlayerInfoHeader(Player player)
        {
            var view = GetView<WorldTourLeaderboardsView>();

            // A null league name leaves PlayerScope unchanged. A name such as "Gold" would become
            // "GOLD LEAGUE".
            string leagueName = WorldTourLeaderboardsConstants.GetLeagueName(League);
            if (leagueName != null)
            {
                view.PlayerScope = string.Format("{0} LEAGUE", leagueName.ToUpper());
            }

            view.PlayerScopeBadgeSpriteName = WorldTourLeaderboardsConstants.GetBadgeSpriteName(League);
        }

        protected override void UpdateLeaderboardSubtypeButton(bool changeSubtypeBeforeUpdate)
        {
            var view = GetView<WorldTourLeaderboardsView>();

            // When asked, the controller advances to the next tab before reading the index, so the
            // label and scores below describe the new tab.
            if (changeSubtypeBeforeUpdate) MultiViewController.ActivateNext(true);

            int activeIndex = MultiViewController.ActiveIndex;

            // The subtype name list is indexed by tab index, so it needs one entry per tab.
            view.LeaderboardSubtypeButtonLabel = LeaderboardsConstants.LeaderboardsUI.WorldTourSubtypeNames[activeIndex];

            // The League tab shows current-cycle earnings and the league's title. Other tabs show
            // season earnings, or 0 when no player status has loaded yet.
            if (activeIndex == (int)WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League)
            {
                view.PlayerScore = Singleton<WorldTourLeaderboardsService>.Instance.PlayerCurrentCycleEarnings;

                string leagueName = WorldTourLeaderboardsConstants.GetLeagueName(League);
                view.ScrollFrameTitle = leagueName != null
                    ? string.Format("{0} League Standings", leagueName)
                    : "Championship Standings";
            }
            else
            {
                var status = Singleton<WorldTourLeaderboardsService>.Instance.PlayerStatus;
                view.PlayerScore = status != null ? status.SeasonEarnings : 0;
                view.ScrollFrameTitle = "Championship Standings";
            }

            // A missing rank is shown as 0.
            view.PlayerRanking = TabbedScrollViewControllers[activeIndex].PlayerRank.GetValueOrDefault();

            // Refreshes the option button for the newly active tab without advancing its option.
            UpdateLeaderboardViewOptionButton(false);
        }

        protected override void UpdateLeaderboardViewOptionButton(bool changeOptionBeforeUpdate)
        {
            int activeTabViewIndex = MultiViewController.ActiveIndex;

            // The League tab draws from the option list that includes the goal, and the other tabs
            // use the plain list.
            var options = activeTabViewIndex == (int)WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League ?
                LeaderboardsConstants.LeaderboardsUI.TabViewOptionNamesWithGoal :
                LeaderboardsConstants.LeaderboardsUI.TabViewOptionNames;

            // The index wraps to 0 when it reaches the list length. With 3 options, index 2
            // advances to 3 and resets to 0. This also catches a stored index that is too large
            // for the chosen list.
            if (changeOptionBeforeUpdate) ActiveTabViewOptions[activeTabViewIndex]++;

            if (ActiveTabViewOptions[activeTabViewIndex] >= options.Length)
            {
                ActiveTabViewOptions[activeTabViewIndex] = 0;
            }

            WorldTourLeaderboardsView view = GetView<WorldTourLeaderboardsView>();

            view.LeaderboardViewOptionButtonLabel = options[ActiveTabViewOptions[activeTabViewIndex]];

            // The stored index is cast directly to the tab view option enum, so the option name
            // order must match that enum's order.
            MultiViewController.ActiveVC.ApplyLeaderboardViewOption((LeaderboardsConstants.LeaderboardsTabViewOption)ActiveTabViewOptions[activeTabViewIndex]);
        }

        #endregion
    }
}
