/*
 * Relays the view's dismiss button as RewardMomentDismissed, with this controller as sender. The
 * handler is attached in ViewDidAppear and removed in ViewWillDisappear, so a view that appears
 * again does not collect duplicate subscriptions.
 */
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public abstract class RewardMomentViewControllerBase : ViewController
    {
        public event EventHandler RewardMomentDismissed;

        protected override void ViewDidAppear()
        {
            GetView<RewardMomentViewBase>().DismissButtonPressed += DismissButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            GetView<RewardMomentViewBase>().DismissButtonPressed -= DismissButtonPressedHandler;
        }

        protected void DismissButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            if (RewardMomentDismissed != null)
            {
                RewardMomentDismissed(this, null);
            }
        }
    }
}
