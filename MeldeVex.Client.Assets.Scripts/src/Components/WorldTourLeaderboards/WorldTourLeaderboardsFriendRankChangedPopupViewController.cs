/*
 * Wraps the friend-rank popup body in the shared leaderboards popup frame. ViewDidLoad lets the
 * base build the frame, creates the body controller, gives it the stored rank and entries, and
 * attaches it to the frame's body container. The accept button, labelled "LEADERBOARDS", dismisses
 * the popup and opens the leaderboards menu. Init must be called before the view loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsFriendRankChangedPopupViewController : WorldTourLeaderboardsPopupViewController
    {
        private WorldTourLeaderboardsFriendRankChangedPopupComponentViewController FriendRankChangedPopupComponentVC { get; set; }
        private long PlayerRank { get; set; }
        private List<LeaderboardEntry> Entries { get; set; }

        protected override string AcceptButtonText
        {
            get { return "LEADERBOARDS"; }
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var view = GetView<WorldTourLeaderboardsPopupView>();

            FriendRankChangedPopupComponentVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsFriendRankChangedPopupComponentViewController>();
            // The body controller receives its data before AddChild, so the values are in place
            // whenever its ViewDidLoad reads them.
            FriendRankChangedPopupComponentVC.Init(PlayerRank, Entries);
            AddChild(FriendRankChangedPopupComponentVC, view.BodyContainer);
        }

        protected override void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            // DismissView goes through CoEx.SafeCall before the menu is started.
            CoEx.SafeCall(DismissView);
            GameManager.Instance.StartWorldTourLeaderboardsMenu();
        }

        internal void Init(long playerRank, List<LeaderboardEntry> entries)
        {
            PlayerRank = playerRank;
            Entries = new List<LeaderboardEntry>(entries);
        }
    }
}
