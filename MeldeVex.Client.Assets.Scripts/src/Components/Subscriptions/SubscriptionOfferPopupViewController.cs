/*
 * Shows a subscription offer popup and reports the player's choice through two callbacks. Init
 * stores the callbacks and resolves the Subscription from the listing's first credited item. It
 * then defers filling the view until the view has loaded. The hero image and an optional vanity
 * frame texture arrive asynchronously and are applied only while both controller and view still
 * exist. ViewDidAppear and ViewWillDisappear attach and detach the button handlers, which forward
 * to the stored OnSubscribe and OnCancel actions.
 */
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionOfferPopupViewController : ViewController
    {
        public SubscriptionOfferPopupViewController()
        {
        }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }

        private Subscription Subscription
        {
            get;
            set;
        }

        private Action OnSubscribe
        {
            get;
            set;
        }

        private Action OnCancel
        {
            get;
            set;
        }

        /// <summary>
        /// All three header buttons are built in the Disabled state, and the false flag is passed
        /// unchanged to NavigationHeaderStateRequest.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var leaderboardsButton = ButtonConfig.Leaderboards(ButtonState.Disabled);
            var ticketsButton = ButtonConfig.Tickets(ButtonState.Disabled);
            var diamondsButton = ButtonConfig.Diamonds(ButtonState.Disabled);
            var headerConfig = new HeaderConfig(leaderboardsButton, ticketsButton, diamondsButton);

            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        /// <summary>
        /// Call this before the view appears. onCancel is optional and stays null when omitted.
        /// Subscription is resolved here, before the view loads, so a missing subscription stops
        /// setup early.
        /// </summary>
        internal void Init(SubscriptionStoreListing storeListing, Action onSubscribe, Action onCancel = null)
        {
            OnSubscribe = onSubscribe;
            OnCancel = onCancel;

            Subscription = SubscriptionsService.Instance.GetSubscription(storeListing.FirstCreditedItem.CommodityKey);
            // Without a subscription the assert fires and the method returns before
            // ExecuteWhenLoaded, so the view is never populated and its Init is never called.
            if (Subscription == null)
            {
                WoFDebug.Assert(false, "Subscription can't be null!");
                return;
            }

            // This runs only once the view has loaded, so GetView can be used inside it.
            // view.Init() runs last, after every property below has been assigned.
            ExecuteWhenLoaded(() =>
            {
                var view = GetView();
                view.Title = GetTitleText(storeListing);
                view.Buffs = Subscription.Grants;
                view.Badge = storeListing.BannerBadgeText;
                view.Expiry = storeListing.Expiry;
                // The image request runs as a coroutine, and its callback may run after the popup
                // has closed, so it rechecks both controller and view before assigning the
                // texture.
                StartCoroutine(ImageService.GetImageFromUrl(Subscription.ImageUrl, image =>
                {
                    if (this.IsInvalidOrDestroyed())
                    {
                        return;
                    }
                    var v = GetView();
                    if (v.IsInvalidOrDestroyed())
                    {
                        return;
                    }
                    v.ImageTexture = image;
                }));
                // Cleared first so that no frame shows unless a matching grant's texture finishes
                // loading.
                view.VanityFrameTexture = null;
                // Only the first grant that has a vanity-frame key and resolves in
                // InventoryService to a VanityFrame is requested, and the break ends the loop
                // after that request. A vanity-frame key that does not resolve to a VanityFrame is
                // skipped and the search continues.
                foreach (var grant in Subscription.Grants)
                {
                    if (grant.CommodityKey.IsCommodityKeyVanityFrame())
                    {
                        var item = InventoryService.Instance.FindCommodity(grant.CommodityKey);
                        var model = item as VanityFrame;
                        if (model != null)
                        {
                            VanityAssetHelper.Instance.GetTexture(model, (asset, m) =>
                            {
                                // Ignores a null asset, and a controller or view already destroyed
                                // by the time the texture loads.
                                if (asset == null || this.IsInvalidOrDestroyed() || View.IsInvalidOrDestroyed())
                                {
                                    return;
                                }
                                var v = GetView();
                                v.VanityFrameTexture = asset;
                            });
                            break;
                        }
                    }
                }
                // Trials show fixed text and never show sale pricing.
                if (Subscription.IsTrial)
                {
                    view.Price = "FREE TRIAL";
                }
                else
                {
                    // For example, a formatted price of 4.99 and a duration name of Month give
                    // 4.99/Month.
                    var durationStr = string.Format("/{0}", Subscription.GetDurationDisplayName());
                    view.Price = string.Concat(storeListing.GetDisplayPriceFormatted(true), durationStr);
                    // Sale fields are assigned only for listings on sale, and either may still be
                    // null: GetOldPriceText returns null without an OriginalListing, and
                    // GetDiscountText returns null for a zero discount.
                    if (storeListing.IsOnSale)
                    {
                        view.OldPrice = GetOldPriceText(storeListing);
                        view.Discount = GetDiscountText(storeListing);
                    }
                }
                view.Init();
            });
        }

        protected override void ViewDidLoad()
        {
            var panelDepth = 1000;
            AddViewControllerPanel(panelDepth, true);
        }

        /// <summary>
        /// Handlers are attached on every appearance and detached in ViewWillDisappear, so
        /// subscriptions stay balanced across repeated show and hide cycles.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var view = GetView();
            view.SubscribeButtonPressed += SubscribePressedHandler;
            view.CancelButtonPressed += CancelPressedHandler;

        }

        protected override void ViewWillDisappear()
        {
            var view = GetView();
            view.SubscribeButtonPressed -= SubscribePressedHandler;
            view.CancelButtonPressed -= CancelPressedHandler;
            view.CleanUp();
        }

        private SubscriptionOfferPopupView GetView()
        {
            return GetView<SubscriptionOfferPopupView>();
        }

        /// <summary>
        /// Falls back to the fixed title only when the listing's Title is null.
        /// </summary>
        private string GetTitleText(SubscriptionStoreListing sku)
        {
            return sku.Title ?? "VIP BACKSTAGE PASS";
        }

        private string GetOldPriceText(SubscriptionStoreListing sku)
        {
            return sku.OriginalListing != null ? sku.OriginalListing.GetDisplayPriceFormatted(true) : null;
        }

        /// <summary>
        /// A DiscountPercentage of 25 gives "25% \nOFF!", with a line break before OFF!, while 0
        /// gives null.
        /// </summary>
        private string GetDiscountText(SubscriptionStoreListing sku)
        {
            int discount = sku.DiscountPercentage;
            return discount != 0 ? string.Format("{0}% \nOFF!", discount) : null;
        }

        /// <summary>
        /// Presses only forward to the callbacks given to Init; this controller does not dismiss
        /// itself.
        /// </summary>
        private void SubscribePressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(OnSubscribe);
        }

        private void CancelPressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(OnCancel);
        }
    }
}
