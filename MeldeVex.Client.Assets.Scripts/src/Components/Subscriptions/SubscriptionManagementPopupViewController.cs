/*
 * Controls the subscription management popup. Init works out whether the player holds an active or
 * trial subscription, picks a fallback store listing to offer, and hands both to the view once it
 * has loaded. Events from the view are attached while it is on screen, then detached along with
 * the view's CleanUp when it is about to disappear. Purchase, offer expiry and back each dismiss
 * through the callback given to Init, while the action button chooses between dismissing, buying
 * the fallback listing and opening the store.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
	public class SubscriptionManagementPopupViewController : ViewManagement.ViewController
	{
        private Action OnDismiss { get; set; }
        private bool IsSubscriptionActive { get; set; }
        private bool IsSubscriptionTrial { get; set; }
        private SubscriptionStoreListing FallbackStoreListing { get; set; }
        public override NavigationContentType NavigationContentType => NavigationContentType.ClaimControl;

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden());
        }

        public void Init(SubscriptionBannerDescription bannerDescription, Action onDismiss)
        {
            OnDismiss = onDismiss;

            // Applies the same active and trial rules as the view, kept here so
            // ActionButtonPressedHandler can branch without reaching into the view.
            IsSubscriptionActive = bannerDescription != null && bannerDescription.UserSubscription != null && !bannerDescription.UserSubscription.IsUserSubscriptionExpired();
            IsSubscriptionTrial = IsSubscriptionActive && bannerDescription.Subscription.IsTrial;

            //Priority 1 - full version of the active trial
            SubscriptionStoreListing fallbackStoreListing = null;
            if (IsSubscriptionTrial)
            {
                // A trial offers its full version first; this listing may itself be null, which
                // falls through to the next rule.
                fallbackStoreListing = bannerDescription.FullSubscriptionDescription.SubscriptionStoreListing;
            }

            //Priority 2 - first purchasable subscription
            if (fallbackStoreListing == null)
            {
                // Otherwise takes the first store subscription that can be purchased. If none can,
                // the listing stays null and the action button opens the store instead.
                fallbackStoreListing = Singleton<SubscriptionsService>.Instance.SubscriptionsForStore.Find(x => x.CanBePurchased);
            }

            FallbackStoreListing = fallbackStoreListing;

            // Deferred because the view may not exist yet when Init runs.
            ExecuteWhenLoaded(() =>
            {
                var view = GetView<SubscriptionManagementPopupView>();
                view.Init(bannerDescription, FallbackStoreListing);
            });
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(1040);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SubscriptionManagementPopupView>();
            // Purchase and offer expiry share the back handler, since each of them just closes the
            // popup.
            view.PurchaseMade += BackButtonPressedHandler;
            view.OfferTimerExpired += BackButtonPressedHandler;
            view.BackButtonPressed += BackButtonPressedHandler;
            view.ActionButtonPressed += ActionButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SubscriptionManagementPopupView>();
            view.PurchaseMade -= BackButtonPressedHandler;
            view.OfferTimerExpired -= BackButtonPressedHandler;
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.ActionButtonPressed -= ActionButtonPressedHandler;
            view.CleanUp();
        }

        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            OnDismiss.SafeCall();
        }

        private void ActionButtonPressedHandler(object sender, EventArgs e)
        {
            if (IsSubscriptionActive && !IsSubscriptionTrial)
            {
                OnDismiss.SafeCall();
            }
            else if (FallbackStoreListing != null)
            {
                // The dismiss callback is passed to the purchase call instead of being invoked
                // here.
                Singleton<SubscriptionManager>.Instance.PurchaseFromPopup(FallbackStoreListing, null, OnDismiss);
            }
            else
            {
                // With no listing to buy, the store opens on its Diamonds tab and the popup
                // closes.
                Singleton<UIService>.Instance.OpenStore(StoreEnterInfo.StoreEnterContext.SubscriptionPopup, StoreSettings.StoreTabCategory.Diamonds);
                OnDismiss.SafeCall();
            }
        }
    }
}
