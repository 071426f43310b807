/*
 * Thin controller for the timer popup body. Init reads the current league and the player's league
 * rank from the leaderboards service and passes them to the view. The two update methods forward
 * already formatted strings to the view.
 */
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsTimerPopupComponentViewController : ViewController
    {
        #region Methods

        public void Init()
        {
            // Needs the view to be loaded; the parent calls Init after adding this controller.
            var view = GetView<WorldTourLeaderboardsTimerPopupComponentView>();

            var league = WorldTourLeaderboardsService.Instance.GetCurrentWorldTourLeague();
            var rank = WorldTourLeaderboardsService.Instance.PlayerLeagueRank;
            view.Init(league, rank);
        }

        public void UpdateClockTimer(string timeRemaining)
        {
            GetView<WorldTourLeaderboardsTimerPopupComponentView>().UpdateClockTimer(timeRemaining);
        }

        public void UpdateWarningMessage(string timeRemaining)
        {
            GetView<WorldTourLeaderboardsTimerPopupComponentView>().UpdateWarningMessage(timeRemaining);
        }

        #endregion
    }
}
