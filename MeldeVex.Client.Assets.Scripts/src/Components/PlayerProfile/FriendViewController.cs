/*
 * Fills a FriendView with one friend: it sets the name label and creates a child
 * PlayerViewController under the avatar transform, opened with the ProfilePage analytics context.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class FriendViewController : ViewController
    {
        private PlayerViewController PlayerVC { get; set; }

        #region Initialization/Cleanup

        public void Init(BasePlayer player)
        {
            ExecuteWhenLoaded(() =>
            { 
                // The work starts after the view has loaded and is then deferred once more to the
                // end of that frame.
                GameManager.Instance.DeferToEndOfFrame(() =>
                {
                    var view = GetView<FriendView>();

                    view.PlayerName = player.DisplayName;
                    PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerAvatarPosition, true);
                    PlayerVC.Init(player, true, null, false, AnalyticModels.PlayerProfileInfo.OpenContext.ProfilePage);
                });
            });
        }

        #endregion

    }
}
