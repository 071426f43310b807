/*
 * Controller for one matchmaking player slot. Init stores the player and the label text, and
 * ViewDidLoad, which needs Init to have run first, fills in the view's name and level. It then
 * nests a PlayerViewController for the avatar under the view's player transform.
 */
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.MatchMaking
{
    public class MatchMakingPlayerViewController : ViewController
    {
        #region Init
        public void Init(Player player, string playerText, bool formatPlayerText)
        {
            Player = player;
            PlayerText = playerText;
            FormatText = formatPlayerText;
        }
        #endregion Init

        private Player Player { get; set; }

        private string PlayerText { get; set; }

        private bool FormatText { get; set; }

        #region ViewController

        protected override void ViewDidLoad()
        {
            // Player must already be set by Init, because Player.Level is read just below and the
            // player is also passed to the avatar controller.
            WoFDebug.Assert(Player != null, "Player is somehow null upon ViewDidLoad!");

            var view = GetView<MatchMakingPlayerView>();
            view.SetName(PlayerText, FormatText);
            view.Level = Player.Level;
            BaseDepth = UISettings.BaseDepths.ShowDepths.MatchMakingPlayerDepth;

            // Player Avatar

            var viewController = view.PlayerTransform.InstantiateViewController<PlayerViewController>();
            // The avatar controller becomes a child of this controller and gets the same
            // matchmaking player base depth.
            AddChild(viewController, viewController.transform);
            viewController.BaseDepth = UISettings.BaseDepths.ShowDepths.MatchMakingPlayerDepth;
            viewController.Init(Player, false, null, false, PlayerProfileInfo.OpenContext.MainMenu);
        }

        #endregion ViewController
    }
}
