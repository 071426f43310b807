/*
 * Fills one tournament leaderboard row from a LeaderboardEntry. On load, it spawns a player view
 * controller inside the row. Each time the row appears, it writes the name, rank, score and
 * highlight, then initializes that player view. LeaderboardEntry must be set before the row
 * appears.
 */
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.Users;
    using TorneVik.Common;

    public class TournamentLeaderboardEntryViewController : ViewController
    {

        public LeaderboardEntry LeaderboardEntry { get; set; }

        private PlayerViewController PlayerVC { get; set; }

        public TournamentLeaderboardsViewController.LeaderboardType LeaderboardType { get; set; }

        /// <summary>
        /// Write-only: assigning a grid stretches this row's cell to the grid's width.
        /// </summary>
        public UIGrid Grid
        {
            set
            {
                GridCellStretch gridCellStretch = GetView<TournamentLeaderboardEntryView>().GetComponent<GridCellStretch>();
                gridCellStretch.StretchToWidth(value.transform);
            }
        }

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;

            TournamentLeaderboardEntryView view = GetView<TournamentLeaderboardEntryView>();
            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerSpawnContainer);
            PlayerVC.OpenContext = PlayerProfileInfo.OpenContext.Leaderboard;
        }

        protected override void ViewWillAppear()
        {
            WoFDebug.Assert(LeaderboardEntry != null, "Somehow you are creating a TournamentLeaderboardEntryView without a LeaderboardEntry!");

            TournamentLeaderboardEntryView view = GetView<TournamentLeaderboardEntryView>();
            // The name check compares the entry's UserId with the device user's id, and a match
            // shows "You" instead of the display name. The highlight check below compares the
            // Player's UserId instead.
            view.SetName(LeaderboardEntry.UserId == Singleton<UserService>.Instance.DeviceUserDtoId ? "You" : LeaderboardEntry.Player.SafeDisplayName());
            view.SetRank(LeaderboardEntry.Rank);
            view.SetScore(LeaderboardEntry.Score);
            view.SetHighlightActive(LeaderboardEntry.Player.UserId == Singleton<UserService>.Instance.DeviceUserDtoId);
            PlayerVC.Init(LeaderboardEntry.Player, true, null, false, PlayerProfileInfo.OpenContext.MainMenu);
            // Chat is allowed only for fast leaderboards.
            PlayerVC.AllowChat = (LeaderboardType == TournamentLeaderboardsViewController.LeaderboardType.Fast);
        }
    }
}
