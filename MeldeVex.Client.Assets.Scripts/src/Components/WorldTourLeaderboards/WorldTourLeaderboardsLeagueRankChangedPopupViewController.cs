/*
 * League rank-drop popup inside the shared leaderboards popup frame. ViewDidLoad creates the body
 * controller, gives it the stored ranks and attaches it to the frame's body container. The accept
 * button, labelled "LEADERBOARDS", dismisses the popup and opens the leaderboards menu. The ranks
 * must be set through Init or the properties before the view loads.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    internal class WorldTourLeaderboardsLeagueRankChangedPopupViewController : WorldTourLeaderboardsPopupViewController
    {
        internal long PreviousRank { get; set; }
        internal long NewRank { get; set; }
        private WorldTourLeaderboardsLeagueRankChangedPopupComponentViewController LeagueRankChangedPopupVC { get; set; }

        protected override string AcceptButtonText
        {
            get { return "LEADERBOARDS"; }
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var view = GetView<WorldTourLeaderboardsPopupView>();

            LeagueRankChangedPopupVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsLeagueRankChangedPopupComponentViewController>();
            // The ranks are passed before AddChild, so the body has them whenever its ViewDidLoad
            // runs.
            LeagueRankChangedPopupVC.Init(PreviousRank, NewRank);
            AddChild(LeagueRankChangedPopupVC, view.BodyContainer);
        }
        
        protected override void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            CoEx.SafeCall(DismissView);
            GameManager.Instance.StartWorldTourLeaderboardsMenu();
        }
        
        internal void Init(long previousRank, long newRank)
        {
            PreviousRank = previousRank;
            NewRank = newRank;
        }
    }
}
