/*
 * Sets the season-start header, then fills the league and bonus from the service's current league.
 * If there is no current league, those widgets keep their prefab content.
 */
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsIntroPopupComponentViewController : ViewController
    {
        public void Init()
        {
            var view = GetView<WorldTourLeaderboardsIntroPopupComponentView>();
            view.Init();

            var currentLeague = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague();

            if (currentLeague != null)
            {
                view.League = currentLeague;
                view.LeagueWedgeBonus = currentLeague.LeagueWedgePayout;
            }
            
        }
    }
}
