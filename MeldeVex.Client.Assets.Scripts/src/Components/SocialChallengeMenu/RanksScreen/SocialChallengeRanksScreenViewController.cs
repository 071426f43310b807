/*
 * Builds the league ranks screen. It copies the ranks from the leaderboards service, sorts the
 * copy with the highest Rank value first, and creates one row per rank inside the grid. It then
 * scrolls so the local player's cached rank sits near the middle of the view. ViewDidLoad must
 * fill RankList before rows are built. Closing the screen goes through the DismissView action
 * instead of a pop event.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RanksScreen
{
    public class SocialChallengeRanksScreenViewController : ViewController
    {
        private List<SocialChallengeLeaderboardRank> RankList { get; set; }

        /// <summary>
        /// Invoked when the back button is pressed.
        /// </summary>
        public Action DismissView { get; set; }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = HeaderConfig.MinimizedCurrencies();
            return new NavigationHeaderStateRequest(headerConfig, false);
        }
        protected override void ViewDidLoad()
        {
            // RankList must exist before AddLeagueRewards walks it, and the panel is set up before
            // the rows are added.
            SetRankList();
            SetPanelDepth(702);
            AddLeagueRewards();
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengeRanksScreenView>();
            view.BackButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengeRanksScreenView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
        }

        /// <summary>
        /// If no controller panel exists yet, one is created at the given depth. Otherwise the
        /// existing panel's depth changes. BasePanelDepth is updated in both cases.
        /// </summary>
        public void SetPanelDepth(int depth)
        {
            if (ControllerPanel == null)
            {
                AddViewControllerPanel(depth);
            }
            else
            {
                ControllerPanel.depth = depth;
            }
            BasePanelDepth = depth;
        }

        private void AddLeagueRewards()
        {
            var view = GetView<SocialChallengeRanksScreenView>();
            SocialChallengeLeaderboardRank playerRank = Singleton<SocialChallengeLeaderboardsService>.Instance.GetCachedLocalPlayerRank();
            int? rankIndex = null;

            if (!RankList.IsNullOrEmpty())
            {
                // Rows are created in sorted order, so index i is also the row's grid position.
                // For ranks sorted as [5, 4, 3, 2, 1] and a player at rank 2, the index is 3.
                for (int i = 0; i < RankList.Count; i++)
                {
                    SocialChallengeLeaderboardRank rank = RankList[i];
                    if (rank.Rank == playerRank.Rank)
                    {
                        // If ranks share a value, the assert reports it and the last match becomes
                        // the index.
                        WoFDebug.Assert(!rankIndex.HasValue, "Multiple ranks have the same Rank value: " + playerRank.Rank);
                        rankIndex = i;
                    }
                    CreateRankEntryChild(rank);
                }
            }
            // When no rank matches the player's rank, the index stays null and the grid is only
            // laid out again, with no scroll.
            view.GridReposition(rankIndex);
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            DismissView.SafeCall();
        }

        private SocialChallengeRankEntryViewController CreateRankEntryChild(SocialChallengeLeaderboardRank rank)
        {
            var view = GetView<SocialChallengeRanksScreenView>();
            var entryViewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeRankEntryViewController>(null);
            entryViewController.gameObject.name = rank.Title;
            // Parenting the row under the grid before AddChild places it inside the layout that
            // GridReposition arranges.
            view.SetParentToGrid(entryViewController.transform);
            // Assigned before the row appears, because its ViewWillAppear reads Rank.
            entryViewController.Rank = rank;
            AddChild(entryViewController, entryViewController.transform);

            view.SetEntryViewControllerGrid(entryViewController);

            entryViewController.BaseDepth = 20;
            return entryViewController;
        }

        private void SetRankList()
        {
            List<SocialChallengeLeaderboardRank> ranks = Singleton<SocialChallengeLeaderboardsService>.Instance.Ranks;

            // Sorting a copy leaves the service's own Ranks list in its original order. Ranks must
            // not be null, since the List constructor throws on null.
            RankList = new List<SocialChallengeLeaderboardRank>(ranks);
            // Compares y to x, which sorts descending so the largest Rank value comes first.
            RankList.Sort((x, y) => y.Rank.CompareTo(x.Rank));
        }
    }
}
