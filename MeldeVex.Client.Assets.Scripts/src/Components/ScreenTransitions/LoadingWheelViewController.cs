/*
 * Shows and hides a loading wheel as a child view. It becomes visible when it is about to appear
 * and hides once it has disappeared, and the static helper creates it as a UI child of a given
 * controller, placed under a given transform.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    public class LoadingWheelViewController : ViewController
    {

        public bool Animating { get; private set; }

        protected override void ViewWillAppear()
        {
            DeferRemovalUntilParentDidDisappear = true;
            ShowLoadingAnimation(true);
        }

        protected override void ViewDidDisappear()
        {
            ShowLoadingAnimation(false);
        }

        public void ShowLoadingAnimation(bool show)
        {
            // Calls that repeat the current value return here, so SetViewIsVisible runs only when
            // the value changes.
            if (Animating == show) return;
            Animating = show;
            SetViewIsVisible(show);
        }

        public static LoadingWheelViewController ShowLoadingAnimation(ViewController parent, Transform parentTransform)
        {
            return parent.InstantiateChildUiViewController<LoadingWheelViewController>(parentTransform);
        }

    }

}
