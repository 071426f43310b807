/*
 * Holds the player's rank and a copy of the friend entries until the view loads, then passes both
 * to the view's Init. Init must therefore run before ViewDidLoad.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsFriendRankChangedPopupComponentViewController : ViewController
    {
        private long PlayerRank { get; set; }
        private List<LeaderboardEntry> Entries { get; set; }

        protected override void ViewDidLoad()
        {
            var view = GetView<WorldTourLeaderboardsFriendRankChangedPopupComponentView>();
            view.Init(PlayerRank, Entries);
        }

        internal void Init(long playerRank, List<LeaderboardEntry> entries)
        {
            PlayerRank = playerRank;
            // The list is copied, so changes the caller makes later do not reach the popup.
            Entries = new List<LeaderboardEntry>(entries);
        }
    }
}
