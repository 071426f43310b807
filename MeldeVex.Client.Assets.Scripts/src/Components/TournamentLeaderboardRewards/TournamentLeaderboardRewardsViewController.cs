/*
 * Drives the leaderboard rewards view for one tournament. Init stores the tournament header and
 * which screen back should return to, and each appearance loads standings, starts countdown timers
 * and prices the play button. Standings come from the tournament service cache when present, and
 * otherwise from an asynchronous request whose callback fills the view later. View button events
 * are subscribed from ViewDidAppear to ViewWillDisappear, and timer events from ViewWillAppear to
 * ViewDidDisappear. When the tournament is no longer playable, entry is marked closed and a second
 * timer counts down to the tournament's end in minutes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using TorneVik;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboardRewards
{
    public class TournamentLeaderboardRewardsViewController : ViewController, IStackViewController
    {
        /// <summary>
        /// Selects which navigation event the back callback raises.
        /// </summary>
        public enum GoBackType
        {
            TournamentDetails,
            Leaderboards
        }

        public event System.EventHandler<PopViewControllerEventArgs> PopViewController;
        public event System.EventHandler<BasicTournamentInfoEventArgs> GoToTournamentDetails;
        public event System.EventHandler<BasicTournamentInfoEventArgs> GoToLeaderboards;

        public TournamentHeader TournamentHeader
        {
            get;
            private set;
        }

        private GetTournamentResponse TournamentResponse
        {
            get;
            set;
        }

        private List<PrizeRankStanding> Standings
        {
            get;
            set;
        }

        private GoBackType GoBackScreen
        {
            get;
            set;
        }

        private TournamentTimer Timer
        {
            get;
            set;
        }

        private DateTimeTimerModel TournamentEntryClosedTimer
        {
            get;
            set;
        }

        /// <summary>
        /// This is null until a cached tournament response exists, and a null player makes the view
        /// skip highlighting.
        /// </summary>
        private WheelTournamentPlayer Player => TournamentResponse?.TournamentPlayer;

        public override NavigationContentType NavigationContentType => NavigationContentType.ClaimControl;

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Collapsed(), true);
        }

        public void Init(TournamentHeader header, GoBackType type)
        {
            TournamentHeader = header;
            GoBackScreen = type;

            // The view may not be loaded yet at this point, in which case CloseTournament returns
            // early; ViewWillAppear repeats the check once the view exists.
            if (!TournamentService.IsTournamentTimePlayable(header))
            {
                CloseTournament();
            }
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            view.Init();
        }

        protected override void ViewWillAppear()
        {
            WoFDebug.Assert(TournamentHeader != null, "How did you get to LeaderboardRewards with a null TournamentHeader?");

            AddRewardCells();

            // Fresh timers are created on every appearance, and ViewDidDisappear only detaches the
            // handlers from them.
            Timer = new TournamentTimer(TournamentHeader);
            Timer.TimerTick += TimerTickHandler;
            Timer.TimerExpired += TimerExpiredHandler;

            TournamentEntryClosedTimer = new DateTimeTimerModel(" : ");
            TournamentEntryClosedTimer.TimerTick += TournamentEndedTimerTickHandler;

            var view = GetView<TournamentLeaderboardRewardsView>();
            view.PlayButton.Cost = TournamentService.Instance.GetTournamentShowCost(TournamentHeader);

            // This check comes after the timers are created because CloseTournament starts
            // TournamentEntryClosedTimer, which must already exist.
            if (!TournamentService.IsTournamentTimePlayable(TournamentHeader))
            {
                CloseTournament();
            }
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            // Button events are attached only while the view is fully shown and are detached in
            // ViewWillDisappear, so presses during transitions reach no handler.
            view.BackButtonPressed += BackButtonPressedHandler;
            view.PlayButtonPressed += PlayButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.PlayButtonPressed -= PlayButtonPressedHandler;
        }

        protected override void ViewDidDisappear()
        {
            Timer.TimerTick -= TimerTickHandler;
            Timer.TimerExpired -= TimerExpiredHandler;

            TournamentEntryClosedTimer.TimerTick -= TournamentEndedTimerTickHandler;
        }

        private void AddRewardCells()
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            // Standings and the player's tournament data are read from the service cache first.
            Standings = TournamentService.Instance.GetCacheStandings(TournamentHeader.Id);
            TournamentResponse = TournamentService.Instance.GetCachedTournamentForHeader(TournamentHeader);

            //If no cached standings, requesting from service, so when it returns, we can set up the leaderboard Rewards
            if (Standings == null)
            {
                // With no cached standings, the view stays empty until StandingsUpdatedHandler
                // receives the reply.
                TournamentService.Instance.GetStandings(TournamentHeader.Id, StandingsUpdatedHandler);
            }
            else
            {
                view.SetLeaderboardRewards(TournamentHeader, Standings, Player);
            }
        }

        private void CloseTournament()
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            // Guards calls made before the view is loaded, such as the one from Init.
            if (view == null)
            {
                return;
            }

            view.SetTournamentEntryClosed(true);

            if (TournamentHeader.End != null)
            {
                // With no end time, entry is marked closed but no minute countdown starts.
                TournamentEntryClosedTimer.Start(TournamentHeader.End.Value);
            }            
        }

        private void TimerTickHandler(object sender, System.EventArgs args)
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            view.SetTournamentTimer(Timer.FormattedTimeRemaining());
        }

        private void TimerExpiredHandler(object sender, System.EventArgs args)
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            // Expiry of the main countdown switches the screen to the closed-entry state.
            CloseTournament();
        }

        private void BackButtonPressedHandler(object sender, System.EventArgs evt)
        {
            // Raises the pop with a callback that, when invoked, raises the navigation event
            // chosen by GoBackScreen with the same header.
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
            {
                switch (GoBackScreen)
                {
                    case GoBackType.TournamentDetails:
                        GoToTournamentDetails.InvokeIfNotNull(this, new BasicTournamentInfoEventArgs(TournamentHeader));
                        break;
                    case GoBackType.Leaderboards:
                        GoToLeaderboards.InvokeIfNotNull(this, new BasicTournamentInfoEventArgs(TournamentHeader));
                        break;
                }
            }));
        }

        private void TournamentEndedTimerTickHandler(object sender, System.EventArgs e)
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            if (TournamentHeader.End != null)
            {
                // Minutes are rounded up, so 2.5 minutes left shows 3; once End has passed by less
                // than a minute the value is 0, and after that it goes negative.
                var minutesRemaining = (int)System.Math.Ceiling((TournamentHeader.End.Value - System.DateTime.UtcNow).TotalMinutes);
                view.UpdateTournamentEntryClosedLabel(minutesRemaining);
            }
        }

        private void PlayButtonPressedHandler(object sender, System.EventArgs args)
        {
            TournamentService.Instance.PurchaseAndEnterTournamentShow(TournamentHeader.Id);
        }

        private void StandingsUpdatedHandler(GetStandingsResponse responseData, TorneVik.Common.Error error)
        {
            var view = GetView<TournamentLeaderboardRewardsView>();
            if (view == null)
            {
                //Sometimes the view was being destroyed in Scene Transition when getting a Player Rank Response
                // Rare case that we are trying to get leaderboards when giving server some time to update ranks, and we load view in another service. (exit before reponse)
                return;
            }

            if (error != null)
            {
                // On a network error an alert is shown and the view keeps whatever cells it had.
                AlertService.Instance.AlertGenericNetworkError(error);
                return;
            }

            if (responseData != null)
            {
                // The reply replaces Standings and rebuilds the cells, using the player data that
                // AddRewardCells cached.
                Standings = responseData.Standings;
                view.SetLeaderboardRewards(TournamentHeader, Standings, Player);
            }
        }
    }
}
