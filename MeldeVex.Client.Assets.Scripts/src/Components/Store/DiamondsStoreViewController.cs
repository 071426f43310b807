/*
 * Builds and refreshes the diamonds tab of the store. It takes listings from StoreManager and
 * turns them into child view controllers under the view: one row per diamond listing, a banner
 * marquee and an offers row. A refresh that arrives while the view is hidden is only flagged in
 * NeedUpdateItems, and ViewDidBecomeVisible replays it and sends the store-open analytics event.
 * Domain events are received only between ViewDidAppear and ViewWillDisappear. Purchase events
 * from child rows and the marquee are re-raised through this controller's PurchaseMade.
 * ViewDidLoad creates the row list before the first rebuild, and ViewDidDisappear tears the
 * children down and nulls that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using TorneVik;
using TorneVik.Common;
using TorneVik.Client.Services;

using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

namespace MeldeVex.Client.Assets.Scripts.Components.Store {
    public class DiamondsStoreViewController : StoreTabContentViewController,
        IDomainEventHandler,
        IDomainEventHandler<StoreUpdatedEvent>,
        IDomainEventHandler<CraftingGachasOpeningAnimationComplete>,
        IDomainEventHandler<PurchaseCompleteEvent> {

        private StoreMarqueeViewController MarqueeVC { get; set; }
        private List<StoreItemViewController> StoreItemViewControllers { get; set; }
        private StoreItemOfferViewController StoreItemOfferViewController { get; set; }
        /// <summary>
        /// Set by Init and read only when the store-open analytics event is built.
        /// </summary>
        private StoreEnterInfo.StoreEnterContext OpenContext { get; set; }
        /// <summary>
        /// True from ViewWillBecomeVisible until ViewDidBecomeInvisible, and gates
        /// Handle(PurchaseCompleteEvent) so purchases are ignored while the tab is hidden.
        /// </summary>
        private bool CanHandlePurchaseComplete { get; set; }
        /// <summary>
        /// Set when a rebuild is requested while hidden, and cleared at the start of
        /// UpdateStoreItems.
        /// </summary>
        private bool NeedUpdateItems { get; set; }

        /// <summary>
        /// Raised with this controller as sender whenever any item row or the marquee reports a
        /// purchase.
        /// </summary>
        public event EventHandler PurchaseMade;
        public override StoreSettings.StoreTabCategory TabCategory { get { return StoreSettings.StoreTabCategory.Diamonds; } }

        public void Init(StoreEnterInfo.StoreEnterContext openContext) {
            this.OpenContext = openContext;
        }

        /// <summary>
        /// Rebuilds now if the view is visible, otherwise leaves the rebuild pending for
        /// ViewDidBecomeVisible.
        /// </summary>
        private void UpdateStoreItemsWhenVisible() {
            if (GetView<DiamondsStoreView>().IsVisible) {
                UpdateStoreItems();
            } else {
                NeedUpdateItems = true;
            }
        }

        /// <summary>
        /// Clears the pending flag first. Items and banners are read before ExecuteWhenLoaded, so
        /// the deferred rebuild uses the listings as they were at call time.
        /// </summary>
        private void UpdateStoreItems() {
            NeedUpdateItems = false;
            List<StoreListingSku> items = Singleton<StoreManager>.Instance.GetStoreItemsForContext("DiamondStore");
            List<StoreListingSku> banners = Singleton<StoreManager>.Instance.GetStoreBanners();
            ExecuteWhenLoaded(
                () => {
                    bool shouldPopulateItems = !items.IsNullOrEmpty();
                    bool shouldPopulateBanners = !banners.IsNullOrEmpty();

                    RemoveItems();
                    // If the marquee's current state already fits the banners, it is updated in
                    // place (or left alone when there are none); otherwise it is destroyed and
                    // recreated only if banners exist.
                    if (CanUpdateMarquee(banners)) {
                        if (shouldPopulateBanners) {
                            UpdateMarquee(banners);
                        }
                    } else {
                        RemoveMarquee();
                        if (shouldPopulateBanners) {
                            AddMarquee(banners);
                        }
                    }
                    if (shouldPopulateItems) {
                        AddItems(items);
                    }
                    // The offers row is rebuilt from scratch on every refresh, after the item
                    // rows.
                    RemoveOfferItem();
                    SetupOffers();
                    this.GetView<DiamondsStoreView>().ResetScrollPosition();
                });
        }

        /// <summary>
        /// Adds rows from index start to the end; with start at or past items.Count nothing is
        /// added.
        /// </summary>
        private void AddItems(List<StoreListingSku> items, int start = 0) {
            if (start >= items.Count) {
                return;
            }
            for (int i = start; i < items.Count; i++) {
                this.SetupItem(items[i]);
            }
        }
        /// <summary>
        /// Only DiamondStoreListing entries get a row, and any other listing type raises a debug
        /// assert and is skipped. Each row is parented under the table transform, initialised, has
        /// its PurchaseMade hooked, and is tracked so RemoveItems can undo all of this.
        /// </summary>
        private void SetupItem(StoreListingSku item) {
            DiamondStoreListing diamondStoreItem = item as DiamondStoreListing;
            if (diamondStoreItem != null) {
                StoreItemViewController storeItemVC = ViewControllerExtensions.InstantiateUiViewController<StoreItemViewController>(null);
                storeItemVC.gameObject.InitTransform(this.GetView<DiamondsStoreView>().StoreTableTransform);
                AddChild(storeItemVC);
                storeItemVC.Init(diamondStoreItem);

                RegisterItemEventHandlers(storeItemVC);
                StoreItemViewControllers.Add(storeItemVC);
            } else {
                WoFDebug.Assert(false, "Can't create the `" + item.Name + "` store banner for `" + item.StoreFrontContext + "` store context. Please implement an appropriate handler if that's not an error case.");
            }
        }

        /// <summary>
        /// Creates a new offers controller and overwrites the field, so RemoveOfferItem has to run
        /// first or the earlier one can no longer be reached through the field.
        /// </summary>
        private void SetupOffers() {
            StoreItemOfferViewController offersVC = ViewControllerExtensions.InstantiateUiViewController<StoreItemOfferViewController>(null);
            offersVC.gameObject.InitTransform(this.GetView<DiamondsStoreView>().StoreTableTransform);
            AddChild(offersVC);

            StoreItemOfferViewController = offersVC;
        }

        private void RegisterItemEventHandlers(StoreItemViewController item) {
            item.PurchaseMade += PurchaseMadeHandler;
        }

        /// <summary>
        /// Unhooks and removes every row from start to the end, then drops them from the list in
        /// one RemoveRange. With 5 rows and start 2, indices 2 to 4 are removed and RemoveRange(2,
        /// 3) is called. The list must not be null here.
        /// </summary>
        private void RemoveItems(int start = 0) {
            if (start >= StoreItemViewControllers.Count) {
                return;
            }
            int end = StoreItemViewControllers.Count;
            for (int i = start; i < end; i++) {
                StoreItemViewController itemVC = StoreItemViewControllers[i];
                UnregisterItemEventHandlers(itemVC);
                RemoveChild(itemVC);
            }
            // Removing after the loop keeps the indices valid while iterating.
            StoreItemViewControllers.RemoveRange(start, end - start);
        }

        private void RemoveOfferItem() {
            if (StoreItemOfferViewController != null) {
                this.RemoveChild(StoreItemOfferViewController);
                StoreItemOfferViewController = null;
            }
        }

        private void UnregisterItemsEventHandlers() {
            foreach (StoreItemViewController itemVC in StoreItemViewControllers) {
                UnregisterItemEventHandlers(itemVC);
            }
        }

        private void UnregisterItemEventHandlers(StoreItemViewController item) {
            item.PurchaseMade -= PurchaseMadeHandler;
        }

        /// <summary>
        /// True when no marquee exists and there are no banners (nothing to do), or when a marquee
        /// exists and there are banners (update in place). For example, an existing marquee with an
        /// empty banner list gives false, so the marquee is removed and none is added.
        /// </summary>
        private bool CanUpdateMarquee(List<StoreListingSku> banners) {
            return (MarqueeVC == null && banners.IsNullOrEmpty()) || (MarqueeVC != null && !banners.IsNullOrEmpty());
        }

        /// <summary>
        /// The marquee goes under the banner container rather than the table. It is initialised
        /// before it gets banners, and its handlers are hooked before it is shown.
        /// </summary>
        private void AddMarquee(List<StoreListingSku> banners) {
            MarqueeVC = ViewControllerExtensions.InstantiateUiViewController<StoreMarqueeViewController>(null);
            MarqueeVC.gameObject.InitTransform(this.GetView<DiamondsStoreView>().BannerContainerTransform);
            AddChild(MarqueeVC, MarqueeVC.transform);
            MarqueeVC.Init();
            MarqueeVC.UpdateBanners(banners);
            RegisterMarqueeEventHandlers();
            MarqueeVC.SetViewIsVisible(true);
        }

        private void RegisterMarqueeEventHandlers() {
            if (MarqueeVC != null) {
                MarqueeVC.TimerExpired += TimerExpiredHandler;
                MarqueeVC.PurchaseMade += PurchaseMadeHandler;
            }
        }

        /// <summary>
        /// An in-place update keeps the existing marquee and its event subscriptions.
        /// </summary>
        private void UpdateMarquee(List<StoreListingSku> banners) {
            if (MarqueeVC != null) {
                MarqueeVC.UpdateBanners(banners);
            }
        }

        /// <summary>
        /// Unhooks before removing, then nulls the field so CanUpdateMarquee and the handler
        /// helpers see no marquee.
        /// </summary>
        private void RemoveMarquee() {
            if (MarqueeVC != null) {
                UnregisterMarqueeEventHandlers();
                RemoveChild(MarqueeVC);
                MarqueeVC = null;
            }
        }

        private void UnregisterMarqueeEventHandlers() {
            if (MarqueeVC != null) {
                MarqueeVC.TimerExpired -= TimerExpiredHandler;
                MarqueeVC.PurchaseMade -= PurchaseMadeHandler;
            }
        }

        /// <summary>
        /// The row list must exist before UpdateDiamondsStore, because its callback may rebuild
        /// rows.
        /// </summary>
        protected override void ViewDidLoad() {
            StoreItemViewControllers = new List<StoreItemViewController>();
            UpdateDiamondsStore();
        }

        /// <summary>
        /// Domain events are received only while the view is on screen, and ViewWillDisappear
        /// unregisters them.
        /// </summary>
        protected override void ViewDidAppear() {
            GetView<DiamondsStoreView>().ResetScrollPosition();
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillBecomeVisible() {
            CanHandlePurchaseComplete = true;
        }

        /// <summary>
        /// The store-open analytics event is sent only here, when a rebuild was pending; a rebuild
        /// done directly while visible sends none.
        /// </summary>
        protected override void ViewDidBecomeVisible() {
            if (NeedUpdateItems) {
                UpdateStoreItems();
                SendAnalyticsStoreOpenEvent();
            }
        }

        protected override void ViewDidBecomeInvisible() {
            CanHandlePurchaseComplete = false;
        }

        /// <summary>
        /// Shows a blocking activity indicator and asks StoreManager to refresh listings, passing
        /// forceUpdate through. The callback hides the indicator and then either rebuilds (or
        /// defers) on success or shows a network alert. onUpdated receives the error in both cases.
        /// </summary>
        private void UpdateDiamondsStore(bool forceUpdate = false, Action<Error> onUpdated = null) {
            Singleton<MeldeVex.Client.Assets.Scripts.Services.UI.UIService>.Instance.ShowActivityIndicator("Loading", true, false);
            Singleton<StoreManager>.Instance.UpdateStoreListings(delegate(Error error) {
                Singleton<MeldeVex.Client.Assets.Scripts.Services.UI.UIService>.Instance.HideActivityIndicator();
                if (error == null) {
                    UpdateStoreItemsWhenVisible();
                } else {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }
                CoEx.SafeCall(onUpdated, error); // Give `null` when success
            }, forceUpdate);
        }

        /// <summary>
        /// Inventory quantities are read at send time. Banner names are joined with commas, so
        /// banners "A" and "B" give "A,B", and no banners give an empty string.
        /// </summary>
        private void SendAnalyticsStoreOpenEvent() {
            List<StoreListingSku> banners = Singleton<StoreManager>.Instance.GetStoreBanners();
            StoreEnterInfo eventInfo = new StoreEnterInfo(
                Singleton<InventoryService>.Instance.DiamondQuantity,
                Singleton<InventoryService>.Instance.DollarQuantity,
                Singleton<InventoryService>.Instance.TicketQuantity,
                this.OpenContext,
                this.TabCategory) {
                DiamondStoreName = Singleton<PurchaseService>.Instance.GetStoreFrontName("DiamondStore"),
                    Banner = banners.IsNullOrEmpty() ? string.Empty : banners.Select(sku => sku.Name).Join<string>(",")
                };
            Singleton<MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService>.Instance.LastStoreOpenningContext = this.OpenContext;
            Singleton<MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService>.Instance.TrackStoreOpen(eventInfo);
        }

        /// <summary>
        /// Unhooks domain, row and marquee events before teardown, so no handler runs while
        /// children are being removed.
        /// </summary>
        protected override void ViewWillDisappear() {
            DomainEvents.UnregisterDomainEventHandler(this);
            UnregisterItemsEventHandlers();
            UnregisterMarqueeEventHandlers();
        }

        /// <summary>
        /// The row list is left null here and is only recreated in ViewDidLoad.
        /// </summary>
        protected override void ViewDidDisappear() {
            RemoveItems();
            RemoveMarquee();
            RemoveOfferItem();
            StoreItemViewControllers = null;
        }

        #region Event Handlers

        /// <summary>
        /// A finished gacha opening forces a refetch of listings.
        /// </summary>
        public void Handle(CraftingGachasOpeningAnimationComplete evt) {
            UpdateDiamondsStore(true);
        }

        /// <summary>
        /// Ignored while hidden or when the event has no listing. A CraftingGachaBanner purchase
        /// returns without a refresh. Every other context, including ones not listed, falls through
        /// to a forced refresh, and a USP denomination also forces a configuration refresh.
        /// </summary>
        public void Handle(PurchaseCompleteEvent evt) {
            if (!CanHandlePurchaseComplete) {
                return;
            }
            StoreListingSku purchasedSku = evt.PurchasedStoreListing;
            if (purchasedSku == null) {
                return;
            }

            switch (purchasedSku.StoreFrontContext) {
            case "VanityFrames":
                // Takes the first credited item whose key is a vanity frame. If no such item
                // exists, nothing is shown; if the item is not found in inventory, a debug assert
                // is raised.
                LineItemAdjustmentDto purchasedVanityFrameItem = purchasedSku.CreditedItems.Find(item => item.CommodityKey.IsCommodityKeyVanityFrame());
                if (purchasedVanityFrameItem != null) {
                    VanityFrame purchasedVanityFrame = Singleton<InventoryService>.Instance.FindCommodity(purchasedVanityFrameItem.CommodityKey) as VanityFrame;
                    if (purchasedVanityFrame != null) {
                        purchasedVanityFrame.MarkAsOld();
                        Singleton<RewardMomentManager>.Instance.ShowFrameQuickRewardSummary(purchasedVanityFrame);
                    } else {
                        WoFDebug.AssertFormatted(false, "Could not find purchased vanity frame in Inventory: {0}, key: {1}", purchasedSku.Name, purchasedVanityFrameItem.CommodityKey);
                    }
                }
                break;
            case "CraftingGachaBanner":
                return;
            case "DiamondStore": // no break
            case "StoreFallBackBanner":
                // Both contexts share this purchase-moment display.
                Singleton<StoreManager>.Instance.ShowPurchaseMoment(evt.PurchasedStoreListing);
                break;
            }

            UpdateDiamondsStore(true);

            if (purchasedSku.IsDenominationUSP) {
                Singleton<ConfigurationService>.Instance.RefreshConfiguration(true);
            }
        }

        /// <summary>
        /// Rebuilds from StoreManager's current listings without fetching new ones.
        /// </summary>
        public void Handle(StoreUpdatedEvent evt) {
            UpdateStoreItemsWhenVisible();
        }

        /// <summary>
        /// Re-raises with this controller as sender, so the original sender and args are dropped.
        /// </summary>
        private void PurchaseMadeHandler(object sender, EventArgs args) {
            PurchaseMade.InvokeIfNotNull(this);
        }

        /// <summary>
        /// An expired marquee timer triggers a non-forced listing update.
        /// </summary>
        private void TimerExpiredHandler(object sender, EventArgs args) {
            UpdateDiamondsStore();
        }
        #endregion // Event Handlers
    }
}
