/*
 * Once its view has loaded, hands the UI service's shared world-space camera to the bonus star
 * view, which needs it before its container can be parented under that camera.
 */
using MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions.Bonus
{
    public class BonusTransitionStarViewController : ViewController
    {
        protected override void ViewDidLoad()
        {
            var view = GetView<BonusTransitionStarView>();
            view.Init(Singleton<UIService>.Instance.WorldSpaceCamera);
        }
    }
}
