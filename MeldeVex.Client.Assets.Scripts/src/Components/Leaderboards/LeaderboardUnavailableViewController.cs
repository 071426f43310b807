/*
 * Fills an unavailable-leaderboard tab with a shrugging Pat popup that shows the given message.
 * Init defers its work through ExecuteWhenLoaded until the view exists. It then creates a PatSays
 * child under the view's PatContainer and initialises it there.
 */
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
    public class LeaderboardUnavailableViewController : LeaderboardsTabContentViewController
    {
        private PatSaysViewController PatSaysVC { get; set; }

        public void Init(string message)
        {
            ExecuteWhenLoaded(()=>
            {
                var view = GetView<LeaderboardUnavailableView>();

                // PatSaysVC is set once and never cleared, so a second Init would create a second
                // popup; the assert reports that case.
                WoFDebug.Assert(PatSaysVC == null, "PatSaysVC should be null! It looks like someone is calling Init twice :D");
                PatSaysVC = this.InstantiateChildUiViewController<PatSaysViewController>(view.PatContainer);
                PatSaysVC.Init(view.PatContainer, PatAssetHelper.PatSpriteType.Shrug, message, false);
            });
        }
    }
}
