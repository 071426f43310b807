/*
 * Drives one leaderboard row. The caller sets Entry, BoardType and Promotion before the view
 * loads. ViewDidLoad spawns a child player controller inside the row, fills the row and works out
 * its prize. ViewDidAppear then initialises that child with the entry's player and sets the league
 * badge. PlayerVC exists only after ViewDidLoad, so ProfileVanityFrame and
 * PlayerProfileButtonEnabled must not be set before then.
 */
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsEntryViewController : ViewController
    {
        internal LeaderboardEntry Entry { get; set; }
        internal WorldTourLeaderboardsView.WorldTourLeaderboardsTabType BoardType { get; set; }
        private PlayerViewController PlayerVC { get; set; }
        internal VanityFrame ProfileVanityFrame { set => PlayerVC.EquippedVanityFrame = value; }
        internal bool PlayerProfileButtonEnabled { set => PlayerVC.EnablePlayerPress = value; }
        /// <summary>
        /// Both accessors go through GetView on every use, so they need the view to exist.
        /// </summary>
        internal bool MyGoalLabelActive { get => GetView<WorldTourLeaderboardsEntryView>().MyGoalLabelActive; set => GetView<WorldTourLeaderboardsEntryView>().MyGoalLabelActive = value; }

        internal string MyGoalLabelText
        {
	        set => GetView<WorldTourLeaderboardsEntryView>().MyGoalLabelText = value;
        }
        
        internal WorldTourLeaderboardsPromotionType Promotion { get; set; }
       
        protected override void ViewDidLoad()
        {
            ResizeChildren = true;

            var view = GetView<WorldTourLeaderboardsEntryView>();

            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerViewContainer);

            // The promotion border is offered only on the League tab.
            view.SetLeaderboardEntryData(Entry, Promotion, BoardType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League);
            SetPrizeInfo();
        }

        protected override void ViewDidAppear()
        {
            // Avatar setup is deferred until the view appears and needs PlayerVC from ViewDidLoad.
            PlayerVC.Init(Entry.Player, true, badgeMode: null, isHighResSocialBadge: false, openContext: PlayerProfileInfo.OpenContext.Leaderboard);
            SetLeagueBadge();
        }

        /// <summary>
        /// Lets the avatar refresh its material after the row is reparented.
        /// </summary>
        internal void ParentDidChange()
        {
            PlayerVC.UpdatePlayerAvatarMaterial();
        }

        private void SetPrizeInfo()
        {
            var view = GetView<WorldTourLeaderboardsEntryView>();
            if (view != null)
            {
                // A prize is always looked up, but the view shows it only on the Global tab.
                var globalPrizesAvailable = BoardType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global;

                var leaguePrizes = Singleton<WorldTourLeaderboardsService>.Instance.ActiveSeason.GlobalPrizes;
                // Sort reorders the list returned by GlobalPrizes in place, by ascending
                // threshold, so the next step finds the tightest bracket.
                leaguePrizes.Sort((x, y) => x.RankThreshold.CompareTo(y.RankThreshold));
                // The chosen prize is the first threshold at or above the rank. For thresholds 1,
                // 10 and 100, rank 7 gets the 10 bracket. Rank 150 gets null, which the view shows
                // as "no reward".
                var rankPrize = leaguePrizes.FirstOrDefault(prize => prize.RankThreshold >= Entry.Rank);

                view.SetPlayerReward(globalPrizesAvailable, rankPrize);
            }
        }

        private void SetLeagueBadge()
        {
            var view = GetView<WorldTourLeaderboardsEntryView>();
            if (view != null)
            {
                string leagueBadge = null;
                WorldTourLeagueBadge badge = Entry.Player.WorldTourLeagueBadgeV2;
                // The badge is shown only off the Global tab and only when the player has a badge
                // with a non-empty image URI. In every other case null is passed, which hides the
                // badge.
                if (BoardType != WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global && badge != null && !string.IsNullOrEmpty(badge.ImageUri))
                {
                    leagueBadge = WorldTourLeaderboardsConstants.GetBadgeSpriteNameByLeagueBadgeUri(badge.ImageUri);
                }
                view.LeagueBadge = leagueBadge;
            }
        }
    }
}
