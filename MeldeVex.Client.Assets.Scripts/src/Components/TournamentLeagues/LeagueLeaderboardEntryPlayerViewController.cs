/*
 * Fills one league leaderboard row. When the view loads, it creates a child player controller
 * under the view's player slot. Setting LeaderboardEntry copies the entry's name, rank and score
 * onto the view and hands the entry's player to that child. Setting Grid stretches the row to the
 * grid's width. ViewDidLoad must run before LeaderboardEntry is set, because the setter uses the
 * child controller.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class LeagueLeaderboardEntryPlayerViewController : ViewController
    {
        private PlayerViewController PlayerViewController { get; set; }

        protected override void ViewDidLoad()
        {
            Transform playerTransform = GetView<LeagueLeaderboardEntryPlayerView>().PlayerTransform;
            // The child is created once per view load and reused for every entry assigned
            // afterwards.
            PlayerViewController = this.InstantiateChildUiViewController<PlayerViewController>(playerTransform);
        }

        public string CellName { set { GetView<LeagueLeaderboardEntryPlayerView>().gameObject.name = value; } }

        public LeaderboardEntry LeaderboardEntry
        {
            set
            {
                LeagueLeaderboardEntryPlayerView view = GetView<LeagueLeaderboardEntryPlayerView>();
                view.PlayerName = value.Player.Name;
                view.Rank = value.Rank;
                view.Score = value.Score;
                // The same child controller is re-initialised with each new entry's player, then
                // shown.
                PlayerViewController.Init(value.Player, false, null, false, PlayerProfileInfo.OpenContext.MainMenu);
                PlayerViewController.SetViewIsVisible(true, false);
            }
        }

        public UIGrid Grid { set { GetView<LeagueLeaderboardEntryPlayerView>().GridCellStretch.StretchToWidth(value.transform); } }
    }
}
