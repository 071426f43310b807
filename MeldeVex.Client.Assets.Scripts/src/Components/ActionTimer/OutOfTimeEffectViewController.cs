/*
 * Loads the out-of-time effect on its own panel at the out-of-time depth and places an
 * InputBlockerViewController child under the effect view's transform.
 */
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionTimer
{
    using UnityEngine;

    public class OutOfTimeEffectViewController : ViewController
    {
        protected override void ViewDidLoad()
        {
            this.AddViewControllerPanel(UISettings.BaseDepths.ShowDepths.OutOfTimeEffectPanelDepth, true);
            var view = this.GetView<OutOfTimeEffectView>();
            this.InstantiateChildUiViewController<InputBlockerViewController>(view.transform, true, null);
        }
    }
}
