/*
 * Controls the subscription renewed popup, which has a single outcome: the action button, the
 * cancel button and the hardware back button all end in the onDismiss callback given to Init. The
 * view's banner is set up once the view has loaded. The event handlers are attached in
 * ViewDidAppear and detached in ViewWillDisappear.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionRenewedPopupViewController : ViewController
    {
        public SubscriptionRenewedPopupViewController()
        {
        }

        private Action OnDismiss
        {
            get;
            set;
        }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }

        /// <summary>
        /// The header is hidden for as long as this popup is shown.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = HeaderConfig.Hidden();
            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        public void Init(SubscriptionBannerDescription subscriptionBannerDescription, Action onDismiss)
        {
            OnDismiss = onDismiss;

            ExecuteWhenLoaded(() =>
            {
                var view = GetView<SubscriptionRenewedPopupView>();
                view.Init(subscriptionBannerDescription);
            });
        }

        protected override void ViewDidLoad()
        {
            var panelDepth = 900;
            AddViewControllerPanel(panelDepth, true);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SubscriptionRenewedPopupView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            // The action button is wired to the dismiss handler as well, because this controller
            // holds no separate action callback.
            view.ActionButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SubscriptionRenewedPopupView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.ActionButtonPressed -= BackButtonPressedHandler;
        }

        /// <summary>
        /// Only forwards to the stored callback; closing the popup is left to the caller's
        /// onDismiss.
        /// </summary>
        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(OnDismiss);
        }
    }
}
