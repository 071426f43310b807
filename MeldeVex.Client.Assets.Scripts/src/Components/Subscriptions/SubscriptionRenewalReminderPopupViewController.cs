/*
 * Controls the subscription renewal reminder popup by turning its two view events into
 * caller-supplied callbacks. Init stores onDismiss and onRenew and defers the view's banner setup
 * until the view has loaded. ViewDidAppear subscribes to the view events and ViewWillDisappear
 * unsubscribes, so presses are forwarded only while the popup is shown.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionRenewalReminderPopupViewController : ViewController
    {
        public SubscriptionRenewalReminderPopupViewController()
        {
        }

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
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }

        /// <summary>
        /// The player header is hidden while this popup is shown.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = HeaderConfig.Hidden();
            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        public void Init(SubscriptionBannerDescription subscriptionBannerDescription, Action onDismiss, Action onRenew)
        {
            OnDismiss = onDismiss;
            OnRenew = onRenew;

            // Deferred so that the banner is instantiated into a view that has already loaded.
            ExecuteWhenLoaded(() =>
            {
                var view = GetView<SubscriptionRenewalReminderPopupView>();
                view.Init(subscriptionBannerDescription);
            });
        }

        protected override void ViewDidLoad()
        {
            // Same depth the view assigns to its BasePanelDepth in Init.
            var panelDepth = 900;
            AddViewControllerPanel(panelDepth, true);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SubscriptionRenewalReminderPopupView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.ActionButtonPressed += ActionButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SubscriptionRenewalReminderPopupView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.ActionButtonPressed -= ActionButtonPressedHandler;
        }

        /// <summary>
        /// Decline, cancel and hardware back all arrive here and go to OnDismiss; the controller
        /// itself does not close the popup.
        /// </summary>
        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(OnDismiss);
        }

        /// <summary>
        /// Only the action button reaches OnRenew.
        /// </summary>
        private void ActionButtonPressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(OnRenew);
        }
    }
}
