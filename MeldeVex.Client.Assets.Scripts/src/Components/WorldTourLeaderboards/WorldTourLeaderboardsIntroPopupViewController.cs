/*
 * Season-start popup inside the shared leaderboards popup frame. ViewDidLoad attaches the intro
 * body controller to the frame's body container and then initialises it. The accept button
 * dismisses the popup, opens the leaderboards menu and records an "season_start" Engage event. The
 * back button runs the base handling and records a Close event under the same popup name.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsIntroPopupViewController : WorldTourLeaderboardsPopupViewController
    {
        private WorldTourLeaderboardsIntroPopupComponentViewController IntroPopupComponentVC { get; set; }
        private WorldTourLeaderboardsTimer Timer { get; set; }

        protected override string AcceptButtonText
        {
            get { return "LEADERBOARDS"; }
        }
        
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var view = GetView<WorldTourLeaderboardsPopupView>();

            IntroPopupComponentVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsIntroPopupComponentViewController>();
            // Here the body is attached before Init, because this body's Init reads its view
            // through GetView rather than waiting for its own ViewDidLoad.
            AddChild(IntroPopupComponentVC, view.BodyContainer);

            IntroPopupComponentVC.Init();
        }

        protected override void ViewWillAppear()
        {
            base.ViewWillAppear();

            WorldTourLeagueSeason season = Singleton<WorldTourLeaderboardsService>.Instance.ActiveSeason;
        }

        protected override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
        }

        protected override void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            CoEx.SafeCall(DismissView);
            GameManager.Instance.StartWorldTourLeaderboardsMenu();
            // Tracking happens after the dismiss and the menu start, and is tied to the
            // "season_start" popup name.
            Singleton<WorldTourLeaderboardsService>.Instance.TrackPopup("season_start", WorldTourNotificationAction.Engage);
        }
        
        protected override void BackButtonPressedHandler(object sender, EventArgs args)
        {
            base.BackButtonPressedHandler(sender, args);
            // The base back handling runs first, then the close is recorded.
            Singleton<WorldTourLeaderboardsService>.Instance.TrackPopup("season_start", WorldTourNotificationAction.Close);
        }
    }
}
