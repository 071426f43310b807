/*
 * Shows the prize list for the world tour leaderboards, taking league prizes or global season
 * prizes according to `TabType`, which must be set before the view loads. `ViewDidLoad` reads the
 * prizes from `WorldTourLeaderboardsService` and passes them to
 * `WorldTourLeaderboardsPrizesView.Init`. The view's back and leader button events are subscribed
 * in `ViewDidAppear` and unsubscribed in `ViewWillDisappear`. Both buttons run the owner-supplied
 * `DismissView` action.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsPrizesViewController : ViewController
    {
        /// <summary>
        /// Supplied by the owner and run by both button handlers, so it is the single way this
        /// screen closes itself.
        /// </summary>
        internal Action DismissView { private get; set; }

        internal Action LeaderButtonPressedCallback { private get; set; }

        /// <summary>
        /// Read only in `ViewDidLoad`, so changing it after load has no effect; a value other than
        /// `League` or `Global` matches no case and the view's `Init` is never called.
        /// </summary>
        internal WorldTourLeaderboardsView.WorldTourLeaderboardsTabType TabType { private get; set; }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = HeaderConfig.MinimizedCurrencies();
            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(702, true);

            var worldTourLeaderboardsPrizesView = GetView<WorldTourLeaderboardsPrizesView>();
            switch (TabType)
            {
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
                    {
                        // League prizes come from the player's current league, which is passed
                        // along so the view can show league details next to the prizes.
                        var currentLeague = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague();
                        WoFDebug.Assert(null != currentLeague, "Player is not in any league!");
                        var leaguePrizes = currentLeague.Prizes;
                        WoFDebug.Assert(!leaguePrizes.IsNullOrEmpty(), "No Prizes!");
                        worldTourLeaderboardsPrizesView.Init(TabType, currentLeague, leaguePrizes);
                        break;
                    }

                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
                    {
                        var globalPrizes = Singleton<WorldTourLeaderboardsService>.Instance.ActiveSeason.GlobalPrizes;
                        WoFDebug.Assert(!globalPrizes.IsNullOrEmpty(), "No Prizes!");
                        // Global prizes belong to the active season rather than a league, so the
                        // league argument is null.
                        worldTourLeaderboardsPrizesView.Init(TabType, null, globalPrizes);
                        break;
                    }
            }
        }

        protected override void ViewDidAppear()
        {
            var worldTourLeaderboardsPrizesView = GetView<WorldTourLeaderboardsPrizesView>();
            // Subscribing here and removing the same handlers in `ViewWillDisappear` keeps them
            // from stacking up when the view appears more than once.
            worldTourLeaderboardsPrizesView.BackButtonPressed += BackButtonPressedHandler;
            worldTourLeaderboardsPrizesView.LeaderButtonPressed += LeaderButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var worldTourLeaderboardsPrizesView = GetView<WorldTourLeaderboardsPrizesView>();
            worldTourLeaderboardsPrizesView.BackButtonPressed -= BackButtonPressedHandler;
            worldTourLeaderboardsPrizesView.LeaderButtonPressed -= LeaderButtonPressedHandler;
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            CoEx.SafeCall(DismissView);
        }

        private void LeaderButtonPressedHandler(object sender, EventArgs args)
        {
            // The screen is dismissed before the leader callback runs, so whatever the callback
            // opens comes after this view is gone.
            CoEx.SafeCall(DismissView);
            CoEx.SafeCall(LeaderButtonPressedCallback);
        }
    }
}
