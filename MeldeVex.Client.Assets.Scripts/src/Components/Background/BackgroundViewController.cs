/*
 * Controller for a background view. On load it defers its removal until its parent has disappeared
 * and defers prefab destruction by one frame, and it forwards depth and active-state changes to
 * its BackgroundView.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Background
{
    public class BackgroundViewController : ViewController
    {
        protected override void ViewDidLoad()
        {
            this.DeferRemovalUntilParentDidDisappear = true;
            this.DeferPrefabDestructionOneFrame = true;
        }
        
        public void SetBackgroundDepth(int depth, UIPanel parentPanel = null)
        {
            this.GetView<BackgroundView>().SetDesiredDepth(depth, parentPanel);
        }
        
        internal void SetBackgroundActive(bool active)
        {
            this.GetView<BackgroundView>().gameObject.SafeSetActive(active);
        }
    }
}
