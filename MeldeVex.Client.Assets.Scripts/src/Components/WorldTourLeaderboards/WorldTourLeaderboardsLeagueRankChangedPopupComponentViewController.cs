/*
 * Stores the previous and new rank until the view loads, then passes them to the view's Init.
 * Init, or the property setters, must run before ViewDidLoad.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    internal class WorldTourLeaderboardsLeagueRankChangedPopupComponentViewController : ViewController
    {
        internal long PreviousRank { get; set; }
        internal long NewRank { get; set; }

        protected override void ViewDidLoad()
        {
            var view = GetView<WorldTourLeaderboardsLeagueRankChangedPopupComponentView>();
            view.Init(PreviousRank, NewRank);
        }

        internal void Init(long previousRank, long newRank)
        {
            PreviousRank = previousRank;
            NewRank = newRank;
        }
    }
}
