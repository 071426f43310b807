/*
 * Drives the gift box store window. It fills the view with one item per unexpired purchasable
 * listing, plus one per owned box not already shown, and rebuilds that list when store or
 * inventory domain events arrive. Init must supply the location and the dismiss callback, because
 * purchases and openings read the location id and closing calls the callback. Domain events and
 * the close button are hooked in ViewDidAppear and unhooked in ViewWillDisappear. A successful
 * purchase or opening closes the window and shows the reward screen, and store updates that arrive
 * during a purchase wait for its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.GiftBox;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxStoreViewController : ViewController,
        IDomainEventHandler,
        IDomainEventHandler<EntireInventoryUpdatedEvent>,
        IDomainEventHandler<InventoryItemUpdatedEvent>,
        IDomainEventHandler<StoreUpdatedEvent>
    {
        /// <summary>
        /// Set by Init; its location id is read on each purchase or opening, and it is passed to
        /// the reward screen.
        /// </summary>
        private LocationInfo CurrentLocationInfo
        {
            get;
            set;
        }

        /// <summary>
        /// True from the purchase request until its callback. While it is set, domain events don't
        /// rebuild the list, and only StoreUpdatedEvent records that a rebuild is owed.
        /// </summary>
        private bool IsPurchaseInProgress
        {
            get;
            set;
        }

        /// <summary>
        /// Set when a store update arrives during a purchase; the purchase callback then rebuilds,
        /// and UpdateStoreItems clears it again.
        /// </summary>
        private bool NeedUpdateItems
        {
            get;
            set;
        }

        /// <summary>
        /// Dismiss callback from Init; CloseWindow invokes it both for the close button and before
        /// a reward screen.
        /// </summary>
        private Action ViewDismissed
        {
            get;
            set;
        }

        /// <summary>
        /// Every item currently shown, in creation order; it is created in ViewDidLoad, and the
        /// rebuild and unregister loops iterate it directly.
        /// </summary>
        private List<GiftBoxStoreItemViewController> GiftBoxStoreItemViewControllers
        {
            get;
            set;
        }

        /// <summary>
        /// Zero when the list is null or empty, so it can be read before ViewDidLoad creates the
        /// list.
        /// </summary>
        protected int GiftBoxStoreItemsCount
        {
            get
            {
                return GiftBoxStoreItemViewControllers.IsNullOrEmpty() ? 0 : GiftBoxStoreItemViewControllers.Count;
            }
        }

        /// <summary>
        /// Passed to InstantiateUiViewController for every item; this class passes null, and the
        /// property is virtual so a subclass can supply another name.
        /// </summary>
        protected virtual string GiftBoxStoreItemViewCustomName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Stores the location used for purchases, openings and the reward screen, and the callback
        /// that CloseWindow invokes.
        /// </summary>
        internal void Init(LocationInfo locationInfo, Action viewDismissedCallback)
        {
            CurrentLocationInfo = locationInfo;
            ViewDismissed = viewDismissedCallback;
        }

        protected override void ViewDidLoad()
        {
            GiftBoxStoreItemViewControllers = new List<GiftBoxStoreItemViewController>();
            // The first build happens at load, before domain events are registered in
            // ViewDidAppear.
            UpdateStoreItems();
        }

        protected override void ViewDidAppear()
        {
            DomainEvents.RegisterDomainEventHandler(this);
            var view = GetView<GiftBoxStoreView>();
            view.CloseButtonPressed += CloseButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
            var view = GetView<GiftBoxStoreView>();
            view.CloseButtonPressed -= CloseButtonPressedHandler;
            // Item handlers are detached too, but the items stay in the list until the next
            // rebuild.
            UnregisterAllItemsEventHandlers();
        }

        private void CloseButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            ViewDismissed.SafeCall();
        }

        /// <summary>
        /// During a purchase the rebuild is deferred rather than dropped, by setting
        /// NeedUpdateItems.
        /// </summary>
        public void Handle(StoreUpdatedEvent evt)
        {
            if (!IsPurchaseInProgress)
            {
                UpdateStoreItems();
            }
            else
            {
                NeedUpdateItems = true;
            }
        }

        /// <summary>
        /// Rebuilds only for a single gift box key outside a purchase. Updates flagged as
        /// whole-inventory and other commodity keys are ignored, and nothing is deferred during a
        /// purchase.
        /// </summary>
        public void Handle(InventoryItemUpdatedEvent evt)
        {
            if (!IsPurchaseInProgress && !evt.EntireInventoryUpdated && evt.CommodityKey.IsCommodityKeyGiftBox())
            {
                UpdateStoreItems();
            }
        }

        /// <summary>
        /// Ignored, not deferred, while a purchase is in progress.
        /// </summary>
        public void Handle(EntireInventoryUpdatedEvent evt)
        {
            if (!IsPurchaseInProgress)
            {
                UpdateStoreItems();
            }
        }

        /// <summary>
        /// Rebuilds every item from scratch. Store listings come first, then owned boxes whose key
        /// matches no unexpired listing's first credited item, so a box that is both sold and owned appears
        /// once.
        /// </summary>
        private void UpdateStoreItems()
        {
            // Cleared first, so this rebuild settles any rebuild owed from a purchase.
            NeedUpdateItems = false;
            // Listings are fetched before the old items are removed; AddItems skips the expired
            // ones.
            var availableStoreItems = GiftBoxService.Instance.GetPurchasableBoxes();
            RemoveItems();
            AddItems(availableStoreItems);
            // Example: listings A (unexpired, first credited item X) and B (expired, Y), with
            // owned keys X, Y and Z, give row A followed by inventory rows for Y and Z; X appears
            // only once, as A.
            var inventoryBoxesKeys = InventoryService.Instance.GetAllOwnedGiftBoxCommodityKeys();
            foreach (var key in inventoryBoxesKeys)
            {
                // The match skips expired listings, so an owned box matching only an expired
                // listing still gets an inventory row.
                if (availableStoreItems.Find(item => !item.IsExpired && item.FirstCreditedItem.CommodityKey == key) == null)
                {
                    SetupInventoryItem(key);
                }
            }
            // Every rebuild ends by re-laying out the items and scrolling the view back.
            ResetScrollPosition();
        }

        /// <summary>
        /// Virtual so a subclass can change or drop the scroll reset that follows every rebuild.
        /// </summary>
        protected virtual void ResetScrollPosition()
        {
            GetView<GiftBoxStoreView>().ResetScrollPosition();
        }

        private void AddItems(List<GiftBoxStoreListing> items)
        {

            foreach (var item in items)
            {
                if (!item.IsExpired)
                {
                    SetupItem(item);
                }
            }
        }

        private void SetupItem(GiftBoxStoreListing item)
        {
            // The new item is parented to the view's container, initialised from the listing, made
            // a child of this controller with its widget depth offset by BaseDepth, wired to both
            // handlers and tracked in the list.
            var giftBoxItem = ViewControllerExtensions.InstantiateUiViewController<GiftBoxStoreItemViewController>(GiftBoxStoreItemViewCustomName, true);
            giftBoxItem.gameObject.InitTransform(GetView<GiftBoxStoreView>().StoreItemsContainer);
            giftBoxItem.Init(item);
            giftBoxItem.DeferRemovalUntilParentDidDisappear = true;
            AddChild(giftBoxItem);
            giftBoxItem.AddWidgetDepth(BaseDepth);
            RegisterItemEventHandlers(giftBoxItem);
            GiftBoxStoreItemViewControllers.Add(giftBoxItem);
        }

        private void SetupInventoryItem(string commodityKey)
        {
            // Same steps as SetupItem, but the item is built from an owned commodity key instead
            // of a listing.
            var giftBoxItem = ViewControllerExtensions.InstantiateUiViewController<GiftBoxStoreItemViewController>(GiftBoxStoreItemViewCustomName, true);
            giftBoxItem.gameObject.InitTransform(GetView<GiftBoxStoreView>().StoreItemsContainer);
            giftBoxItem.InitFromInventory(commodityKey);
            giftBoxItem.DeferRemovalUntilParentDidDisappear = true;
            AddChild(giftBoxItem);
            giftBoxItem.AddWidgetDepth(BaseDepth);
            RegisterItemEventHandlers(giftBoxItem);
            GiftBoxStoreItemViewControllers.Add(giftBoxItem);
        }

        private void RegisterItemEventHandlers(GiftBoxStoreItemViewController item)
        {
            item.GiftBoxOpenEvent += GiftBoxOpenEventHandler;
            item.GiftBoxPurchaseEvent += GiftBoxPurchaseEventHandler;
        }

        /// <summary>
        /// Must detach exactly the two handlers that RegisterItemEventHandlers attached.
        /// </summary>
        private void UnregisterItemEventHandlers(GiftBoxStoreItemViewController item)
        {
            item.GiftBoxOpenEvent -= GiftBoxOpenEventHandler;
            item.GiftBoxPurchaseEvent -= GiftBoxPurchaseEventHandler;
        }

        private void RemoveItems()
        {
            // Handlers are detached before RemoveChild, and the list is cleared only after the
            // loop, because changing a list inside its own foreach throws.
            foreach (var item in GiftBoxStoreItemViewControllers)
            {
                UnregisterItemEventHandlers(item);
                RemoveChild(item);
            }
            GiftBoxStoreItemViewControllers.Clear();
        }

        private void UnregisterAllItemsEventHandlers()
        {
            foreach (var item in GiftBoxStoreItemViewControllers)
            {
                UnregisterItemEventHandlers(item);
            }
        }

        private void GiftBoxPurchaseEventHandler(object sender, GiftBoxEventArgs args)
        {
            TutorialService.Instance.HidePrompt();
            var giftBox = args.GiftBox;
            // The key and location id are captured before the asynchronous call, so the callback
            // reports the values from the time of purchase.
            var boxCommodityKey = giftBox.FirstCreditedItem.CommodityKey;
            var locationId = CurrentLocationInfo.Location.Id;
            // Set before the request, so domain events raised while it runs are held back or
            // ignored.
            IsPurchaseInProgress = true;
            AnalyticsService.Instance.LastTransactionContext = TransactionInfo.TransactionContext.CollectibleMenu;
            GiftBoxService.Instance.PurchaseGiftBox(
                giftBox,
                locationId,
                (error, sku, prizes) =>
                {
                    // Cleared first, so later events and the rebuild check at the end of this
                    // callback see no purchase running.
                    IsPurchaseInProgress = false;
                    if (error == null)
                    {
                        // On success the store closes and the reward screen shows the prizes
                        // returned by the purchase.
                        TriggerBoxOpenMoment(boxCommodityKey, prizes);
                    }
                    else if (error.ErrorCode == TorneVik.Common.Errors.Economy.InsufficientFunds.ErrorCode)
                    {
                        // Purchase failure due to cannot afford
                        var priceOptionInfo = new PurchaseInfo.PriceOption(sku,
                            PurchaseInfo.CurrencyAdjustmentType.Normal, PurchaseInfo.StoreTriggerSource.GiftBoxPurchase);
                        // The popup receives the SKU from the callback, with normal currency
                        // adjustment and the gift box purchase trigger source.
                        UIService.Instance.ShowCannotAffordPopup(priceOptionInfo);
                    }
                    else
                    {
                        // Any other error goes to the shared purchase error handling.
                        error.HandleStandardPurchaseErrors();
                    }
                    // Tracked for every outcome, with success marked by a null error.
                    AnalyticsService.Instance.TrackGiftBoxPurchase(boxCommodityKey, prizes, locationId, giftBox.Cost, error == null);
                    // A store update held back during the purchase is applied now, after any
                    // reward screen has been triggered.
                    if (NeedUpdateItems)
                    {
                        UpdateStoreItems();
                    }
                });
        }

        private void GiftBoxOpenEventHandler(object sender, GiftBoxOpenEventArgs args)
        {
            var boxCommodityKey = args.CommodityKey;
            var locationId = CurrentLocationInfo.Location.Id;
            // show a blocker until we open the box, and get a result
            UIService.Instance.ShowActivityIndicator("Opening Gift Box");
            GiftBoxService.Instance.OpenGiftBox(boxCommodityKey, locationId, false,
                (GiftBoxOpenResponse data, Error error) =>
                {
                    // remove the blocker
                    UIService.Instance.HideActivityIndicator();
                    if (data != null)
                    {
                        // success, update the inventory locally
                        InventoryService.Instance.AdjustInventoryLocally(boxCommodityKey, -1);
                        TriggerBoxOpenMoment(boxCommodityKey, data.GiftBoxPrizes);
                        AnalyticsService.Instance.TrackGiftBoxOpen(boxCommodityKey, locationId, data.GiftBoxPrizes);
                    }
                    // failure, update the inventory from server
                    UpdateInventoryOnError(error);
                });
        }

        /// <summary>
        /// Does nothing when error is null, so calling it after every opening reloads inventory
        /// from the server only on failure; the "Loading" indicator stays up until that reload's
        /// callback.
        /// </summary>
        private void UpdateInventoryOnError(Error error)
        {
            if (error != null)
            {
                UIService.Instance.ShowActivityIndicator("Loading");
                InventoryService.Instance.UpdateInventory((Error Error) => UIService.Instance.HideActivityIndicator());
            }
        }

        /// <summary>
        /// Closes the store before showing the reward screen. The prizes travel in
        /// GiftBoxRewardsInfo, while the separate prize list passed is empty and the completion
        /// callback has an empty body.
        /// </summary>
        private void TriggerBoxOpenMoment(string giftBoxCommodityKey, List<Prize> prizes)
        {
            CloseWindow();
            var rewardInfo = new GiftBoxRewardsInfo(giftBoxCommodityKey, prizes);
            AudioManager.Instance.PlaySound(AudioClipName.Effects.IapDiamondsTickets);
            GameManager.Instance.ShowRewardScreen(false, new List<Prize>(), CurrentLocationInfo, () =>
            {
            }, rewardInfo);
        }
    }
}
