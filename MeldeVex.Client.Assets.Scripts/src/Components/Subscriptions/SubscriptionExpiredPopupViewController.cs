/*
 * Drives the subscription-expired popup. Init stores the dismiss and renew callbacks and sets up
 * the view once it has loaded, and the appear and disappear hooks attach and detach the view's
 * events. A purchase and the back or cancel button all lead to the dismiss callback, while the
 * action button calls the renew callback.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    using System;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Services.Rewards;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SubscriptionExpiredPopupViewController : ViewController
    {
        #region Properties

        private Action OnDismiss
        {
            get;
            set;
        }

        private Action OnRenew
        {
            get;
            set;
        }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        #endregion

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // The navigation header is hidden while this popup is shown.
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden(), false);
        }

        public void Init(SubscriptionBannerDescription subscriptionBannerDescription, Action onDismiss, Action onRenew)
        {
            OnDismiss = onDismiss;
            OnRenew = onRenew;

            // The view may not exist yet when Init runs, so its setup is deferred until loading
            // completes.
            ExecuteWhenLoaded(() =>
            {
                var view = this.GetView<SubscriptionExpiredPopupView>();
                view.Init(subscriptionBannerDescription);
            });            
        }

        protected override void ViewDidLoad()
        {
            // Uses the same depth of 900 that the view sets as its BasePanelDepth.
            AddViewControllerPanel(900, true);
        }

        protected override void ViewDidAppear()
        {
            var view = this.GetView<SubscriptionExpiredPopupView>();
            // A completed purchase goes to the same handler as the back button, so it also calls
            // OnDismiss.
            view.PurchaseMade += BackButtonPressedHandler;
            view.BackButtonPressed += BackButtonPressedHandler;
            view.ActionButtonPressed += ActionButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            // Removes the same three handlers that ViewDidAppear added, so repeated appearances do
            // not stack duplicate subscriptions.
            var view = this.GetView<SubscriptionExpiredPopupView>();
            view.PurchaseMade -= BackButtonPressedHandler;
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.ActionButtonPressed -= ActionButtonPressedHandler;
            // Detaches the view from its banner after the controller's own handlers are removed.
            view.CleanUp();
        }

        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            OnDismiss.SafeCall();
        }

        private void ActionButtonPressedHandler(object sender, EventArgs e)
        {
            // Calls the renew callback that was passed to Init.
            OnRenew.SafeCall();
        }
    }
}
