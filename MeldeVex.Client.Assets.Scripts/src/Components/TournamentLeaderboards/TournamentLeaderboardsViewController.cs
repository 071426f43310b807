/*
 * Drives the tournament leaderboard screen. It builds a global and a buddy scroll list as child
 * controllers behind a tab controller, fetches standings and leaderboards from the tournament
 * service, and feeds the results into the view. TournamentHeader must be set before the view
 * loads, because loading passes it to both lists and every later step reads it. While the screen
 * is shown, one timer updates the remaining-time label and closes entry when it expires. A second
 * timer then counts to the tournament end, and when it fires the screen pops and TournamentReset
 * is raised. Navigation away always pops this controller first and raises the target event from
 * the pop callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TorneVik.Client.Services;
using TorneVik.Common;

using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class TournamentLeaderboardsViewController : ViewController, IDomainEventHandler, IStackViewController, IDomainEventHandler<FacebookConnectedEvent>
    {
        public enum LeaderboardType { Global, Buddy, Fast }; // ordering must match the TournamentLeaderboardsView.LeaderboardTab enum & tabs order

        public TournamentHeader TournamentHeader { get; set; }

        /// <summary>
        /// Indexed by LeaderboardType. Slot 0 is the global list and slot 1 the buddy list, as
        /// built in ViewDidLoad.
        /// </summary>
        private List<TournamentLeaderboardScrollViewController> LeaderboardViewControllers { get; set; }
        private TournamentTimer Timer { get; set; }
        private DateTimeTimerModel TournamentEntryClosedTimer { get; set; }
        /// <summary>
        /// Tracks which list is active. The top-ranks and your-rank buttons act on its ActiveVC.
        /// </summary>
        private TabController<TournamentLeaderboardScrollViewController> TabController { get; set; }

        public event EventHandler<PopViewControllerEventArgs> PopViewController;
        public event EventHandler<GoToLeaderboardRewardsEventArgs> GoToLeaderboardRewards;
        public event EventHandler<BasicTournamentInfoEventArgs> GoToTournamentDetails;
        public event EventHandler<BasicTournamentInfoEventArgs> TournamentReset;

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Collapsed());
        }

        #region View Life Cycle

        /// <summary>
        /// Runs once. It builds both lists with the global one visible, points the tab controller
        /// at the global index, then starts the network requests. RequestLeaderboardsInfo must come
        /// after the list is built, because it indexes into it.
        /// </summary>
        protected override void ViewDidLoad()
        {
            ResizeChildren = true;

            var view = GetView<TournamentLeaderboardsView>();
            view.Init();

            LeaderboardViewControllers = new List<TournamentLeaderboardScrollViewController>
            {
                CreateLeaderboard(LeaderboardType.Global, "GlobalLeaderboardViewController", true),
                CreateLeaderboard(LeaderboardType.Buddy, "BuddyLeaderboardViewController", false)
            };

            TabController = new TabController<TournamentLeaderboardScrollViewController>(LeaderboardViewControllers, view.Tabs, (int)LeaderboardType.Global);

            RequestLeaderboardsInfo();
        }

        /// <summary>
        /// Creates a list controller and hands it the type and the current header. It then names
        /// its game object, parents it under the view's scroll container and resets its transform
        /// against that container.
        /// </summary>
        private TournamentLeaderboardScrollViewController CreateLeaderboard(LeaderboardType type, string objectName, bool startVisible)
        {
            var vc = ViewControllerExtensions.InstantiateUiViewController<TournamentLeaderboardScrollViewController>(null, startVisible);
            vc.Init(type, TournamentHeader);
            vc.name = objectName;

            var view = GetView<TournamentLeaderboardsView>();

            AddChild(vc, view.ScrollViewSpawnContainer, false);
            vc.ResetTransformToNewParent(view.ScrollViewSpawnContainer);

            return vc;
        }

        /// <summary>
        /// Runs on each appearance. It subscribes to Facebook connection, fills the title, cost,
        /// prize and rank panels, and creates fresh timers. The timers must exist before
        /// CloseTournament runs, because it starts the entry-closed timer; a tournament that is no
        /// longer playable is closed right away.
        /// </summary>
        protected override void ViewWillAppear()
        {
            DomainEvents.RegisterDomainEventHandler((IDomainEventHandler<FacebookConnectedEvent>)this);

            var view = GetView<TournamentLeaderboardsView>();
            view.TournamentTitle = TournamentHeader.Name;
            view.PlayButton.Cost = TournamentService.Instance.GetTournamentShowCost(TournamentHeader);

            ShowLeaderboards();
            AnalyticsService.Instance.TrackTournamentLeaderboardShow(TournamentHeader.Id);

            Timer = new TournamentTimer(TournamentHeader);
            Timer.TimerTick += TimerTickHandler;
            Timer.TimerExpired += TimerExpiredHandler;

            TournamentEntryClosedTimer = new DateTimeTimerModel(" : ");
            TournamentEntryClosedTimer.TimerTick += TournamentEndedTimerTickHandler;
            TournamentEntryClosedTimer.TimerExpired += TournamentEndedTimerExpiredHandler;

            if (!TournamentService.IsTournamentTimePlayable(TournamentHeader))
            {
                CloseTournament();
            }
        }

        /// <summary>
        /// View events are hooked here and unhooked in ViewWillDisappear. Keeping the two lists
        /// matched stops duplicate handlers from piling up across repeated visits.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var view = GetView<TournamentLeaderboardsView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.GlobalTabButtonPressed += GlobalTabButtonPressedHandler;
            view.FriendsTabButtonPressed += FriendsTabButtonPressedHandler;
            view.RewardsButtonPressed += RewardsButtonPressedHandler;
            view.YourRankButtonPressed += YourRankButtonPressedHandler;
            view.TopRanksButtonPressed += TopRanksButtonPressedHandler;
            view.PlayButtonPressed += PlayButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<TournamentLeaderboardsView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.GlobalTabButtonPressed -= GlobalTabButtonPressedHandler;
            view.FriendsTabButtonPressed -= FriendsTabButtonPressedHandler;
            view.RewardsButtonPressed -= RewardsButtonPressedHandler;
            view.YourRankButtonPressed -= YourRankButtonPressedHandler;
            view.TopRanksButtonPressed -= TopRanksButtonPressedHandler;
            view.PlayButtonPressed -= PlayButtonPressedHandler;

            DomainEvents.UnregisterDomainEventHandler((IDomainEventHandler<FacebookConnectedEvent>)this);
        }

        /// <summary>
        /// Only unsubscribes. New timer objects are created on the next ViewWillAppear.
        /// </summary>
        protected override void ViewDidDisappear()
        {
            Timer.TimerTick -= TimerTickHandler;
            Timer.TimerExpired -= TimerExpiredHandler;
            TournamentEntryClosedTimer.TimerTick -= TournamentEndedTimerTickHandler;
            TournamentEntryClosedTimer.TimerExpired -= TournamentEndedTimerExpiredHandler;
        }

        private void RequestLeaderboardsInfo()
        {
            // Standings go Alone (pausing the rest) so the next-reward panel can fill before the lists,
            // which are requested at High.
            TournamentService.Instance.GetStandings(TournamentHeader.Id, PrizeRankStandingsUpdatedHandler, NetworkRequestPriority.Alone);
            TournamentService.Instance.RefreshLeaderboards(TournamentHeader.Id, GlobalLeaderboardsUpdatedHandler, BuddyLeaderboardsUpdatedHandler, NetworkRequestPriority.High);

            WoFDebug.Assert(!LeaderboardViewControllers.IsNullOrEmpty(),
                "How are you requesting leaderboard info without any scroll view children existing?");
            // Tells the global list that a refresh is under way; its data arrives later through
            // GlobalLeaderboardsUpdatedHandler.
            LeaderboardViewControllers[(int) LeaderboardType.Global].RefreshingLeaderboards();
        }

        private void ShowLeaderboards()
        {
            var view = GetView<TournamentLeaderboardsView>();
            WoFDebug.Assert(TournamentHeader != null, "Somehow you arrived at Tournament Leaderboards without a Tournament " +
                                                        "Header!");

            // Prize slots are only touched when the header lists rank prizes. SetPrizes also
            // leaves them alone when there are fewer ranks than slots.
            if (!TournamentHeader.RankPrizes.IsNullOrEmpty())
            {
                view.SetPrizes(TournamentHeader.RankPrizes);
            }

            UpdateDevicePlayerRank();
            SetPrizeRankInfo();
        }

        /// <summary>
        /// Issues a standings request. Whatever its outcome, the callback then asks the service for
        /// the next-to-unlock standing and passes it to the view, where a null result shows the
        /// max-reward state. The callback uses the view fetched before the request was made.
        /// </summary>
        private void SetPrizeRankInfo()
        {
            var view = GetView<TournamentLeaderboardsView>();

            TournamentService.Instance.GetStandings(TournamentHeader.Id, (response, error) =>
            {
                var nextRewardRank = TournamentService.Instance.GetNextToUnlockRankPrizeStanding(TournamentHeader.Id);
                view.SetRanks(nextRewardRank);

            }, NetworkRequestPriority.High);
        }

        private void UpdateDevicePlayerRank()
        {
            var view = GetView<TournamentLeaderboardsView>();

            var entry = TournamentService.Instance.GetUserGlobalLeaderboardEntry(TournamentHeader.Id);
            // No global entry means the player has no rank yet, so the view shows "--" and
            // disables the your-rank button.
            view.PlayerRank = entry == null ? (long?) null : entry.Rank;
        }
        #endregion

        #region Tournament Timing

        /// <summary>
        /// Marks entry closed in the view and, when the header has an end time, starts the second
        /// timer toward that end. Without an end time the screen stays closed and nothing counts
        /// down. It returns early when the view is gone, since it can be reached from a timer.
        /// </summary>
        private void CloseTournament()
        {
            var view = GetView<TournamentLeaderboardsView>();
            if (view == null)
            {
                return;
            }

            view.SetTournamentEntryClosed(true);

            if (TournamentHeader.End.HasValue)
            {
                TournamentEntryClosedTimer.Start(TournamentHeader.End.Value);
            }
        }

        #endregion

        #region Domain Event Handlers


        /// <summary>
        /// Callback for the Alone-priority standings request, and it does nothing once the view is
        /// gone. An error is raised as NetworkRequestFailEvent, and a non-null response triggers
        /// SetPrizeRankInfo to refresh the next-reward panel.
        /// </summary>
        private void PrizeRankStandingsUpdatedHandler(GetStandingsResponse responseData, Error error)
        {
            if (GetView<TournamentLeaderboardsView>() == null)
            {
                return;
            }

            if (error != null)
            {
                DomainEvents.Raise(new NetworkRequestFailEvent(error));
                return;
            }

            if (responseData != null)
            {
                SetPrizeRankInfo();
            }
        }

        /// <summary>
        /// Both rank buttons act on whichever list is currently active.
        /// </summary>
        private void TopRanksButtonPressedHandler(object sender, EventArgs args)
        {
            TabController.ActiveVC.GoToTopFive();
        }

        private void YourRankButtonPressedHandler(object sender, EventArgs args)
        {
            TabController.ActiveVC.GoToDevicePlayer();
        }

        /// <summary>
        /// Pops this screen first and raises GoToTournamentDetails from the pop callback, so the
        /// details request follows the pop.
        /// </summary>
        private void BackButtonPressedHandler(object sender, EventArgs evt)
        {
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
            {
                GoToTournamentDetails.InvokeIfNotNull(this, new BasicTournamentInfoEventArgs(TournamentHeader));
            }));
        }

        /// <summary>
        /// Uses the same pop-then-navigate pattern as back, and passes Leaderboards as the go-back
        /// type to the rewards event.
        /// </summary>
        private void RewardsButtonPressedHandler(object sender, EventArgs args)
        {
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
            {
                GoToLeaderboardRewards.InvokeIfNotNull(this, new GoToLeaderboardRewardsEventArgs(TournamentHeader, TournamentLeaderboardRewards.TournamentLeaderboardRewardsViewController.GoBackType.Leaderboards));
            }));
        }

        /// <summary>
        /// ActivateTab resets the list that is still active, which is the one being left, before
        /// the switch happens. The global tab always shows the rank buttons.
        /// </summary>
        private void GlobalTabButtonPressedHandler(object sender, EventArgs args)
        {
            ActivateTab();
            TabController.Activate((int)LeaderboardType.Global);

            var view = GetView<TournamentLeaderboardsView>();
            view.SetRankButtonsVisible(true);
        }

        private void FriendsTabButtonPressedHandler(object sender, EventArgs args)
        {
            ActivateTab();
            TabController.Activate((int)LeaderboardType.Buddy);

            var view = GetView<TournamentLeaderboardsView>();
            // The buddy list offers rank jumps only when Facebook is connected; Handle turns them
            // on once a connection event arrives.
            view.SetRankButtonsVisible(FacebookService.Instance.IsFacebookConnected);
        }

        private void PlayButtonPressedHandler(object sender, EventArgs args)
        {
            TournamentService.Instance.PurchaseAndEnterTournamentShow(TournamentHeader.Id);
        }

        #endregion

        #region Leaderboard Updated

        /// <summary>
        /// Ignores updates for another tournament, or those that arrive after the view or header is
        /// gone. Otherwise it forwards to the global list and refreshes the player's rank.
        /// </summary>
        private void GlobalLeaderboardsUpdatedHandler(String tournamentId)
        {
            var view = GetView<TournamentLeaderboardsView>();
            if ((view == null) || TournamentHeader == null || (TournamentHeader.Id != tournamentId))
                return;

            LeaderboardViewControllers[(int)LeaderboardType.Global].GlobalLeaderboardsUpdated(tournamentId);

            UpdateDevicePlayerRank();
        }

        private void BuddyLeaderboardsUpdatedHandler(String tournamentId)
        {
            var view = GetView<TournamentLeaderboardsView>();
            if (view == null || TournamentHeader == null || TournamentHeader.Id != tournamentId)
                return;

            LeaderboardViewControllers[(int)LeaderboardType.Buddy].BuddyLeaderboardsUpdated(tournamentId);

            // The rank shown always comes from the global entry, even after a buddy update.
            UpdateDevicePlayerRank();
        }

        #endregion

        /// <summary>
        /// Shows the rank buttons whichever tab is active.
        /// </summary>
        public void Handle(FacebookConnectedEvent evt)
        {
            var view = GetView<TournamentLeaderboardsView>();
            view.SetRankButtonsVisible(true);
        }

        #region Tab Logic

        private void ActivateTab()
        {
            TabController.ActiveVC.ResetScrollView();
        }

        #endregion

        #region Timer
        /// <summary>
        /// Rewrites the countdown label on each tick of the play timer.
        /// </summary>
        protected void TimerTickHandler(object sender, EventArgs args)
        {
            var view = GetView<TournamentLeaderboardsView>();
            view.SetTournamentTimer(Timer.FormattedTimeRemaining());
        }

        private void TimerExpiredHandler(object sender, EventArgs args)
        {
            var view = GetView<TournamentLeaderboardsView>();

            CloseTournament();
        }

        private void TournamentEndedTimerTickHandler(object sender, EventArgs e)
        {
            var view = GetView<TournamentLeaderboardsView>();

            if (TournamentHeader.End.HasValue)
            {
                // Rounds up, so any part of a minute counts. With 2 min 10 s left, 2.17 becomes 3;
                // at 30 s past the end, ceil(-0.5) gives 0.
                int minutes = (int) Math.Ceiling((TournamentHeader.End.Value - DateTime.UtcNow).TotalMinutes);
                view.UpdateTournamentEntryClosedLabel(minutes);
            }
        }

        /// <summary>
        /// When the tournament end is reached, the screen pops and TournamentReset fires from the
        /// pop callback with the same header.
        /// </summary>
        private void TournamentEndedTimerExpiredHandler(object sender, EventArgs e)
        {
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
            {
                TournamentReset.InvokeIfNotNull(this, new BasicTournamentInfoEventArgs(TournamentHeader));
            }));
        }
        #endregion
    }
}
