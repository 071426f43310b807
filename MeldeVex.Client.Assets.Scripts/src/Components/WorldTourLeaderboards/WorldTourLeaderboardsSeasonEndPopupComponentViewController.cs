/*
 * Child controller that hosts the season-end reward body. Init hands the prizes to the base reward
 * controller at once. Once the view has loaded, it formats the league name as "<name> League",
 * looks up the badge sprite, and passes these with the global rank and the prizes to the view.
 * Transfer particles are switched on when the view loads, and the header is fully collapsed while
 * this content shows.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.WorldTourLeague;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsSeasonEndPopupComponentViewController : RewardViewController
    {
        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.CollapsedAll());
        }

        public override bool ShowTransferParticles { get; set; }

        #region Overrides

        protected override void ViewDidLoad()
        {
            ShowTransferParticles = true;
        }

        internal void Init(WorldTourLeagueSeasonResults pendingResult, WorldTourLeague playerLeague, List<Prize> prizes)
        {
            // Only asserts; pendingResult and playerLeague are still dereferenced later, in the
            // deferred callback.
            WoFDebug.Assert(pendingResult != null && playerLeague != null, "Pending result or League is null!");

            Init(prizes);
            ExecuteWhenLoaded(() =>
            {
                var view = GetView<WorldTourLeaderboardsSeasonEndPopupComponentView>();
                var leagueName = string.Format("{0} League", playerLeague.Name);

                view.Init(leagueName,
                    WorldTourLeaderboardsConstants.GetBadgeSpriteName(playerLeague),
                    pendingResult.PlayerStatus.GlobalRank,
                    prizes);
            });
        }

        #endregion
    }
}
