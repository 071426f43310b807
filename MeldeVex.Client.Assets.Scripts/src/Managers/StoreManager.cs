/*
 * Runs the store UI and in-game spending through one shared instance. Views are created through
 * ViewControllerExtensions and shown through ViewManager. The manager keeps at most one store and
 * one out-of-tickets popup, and a non-null reference is its only open flag, so every close path
 * must clear it. A purchase goes from ConfirmPurchase, with or without a dialog, to
 * PayPriceOption. PayPriceOption checks the inventory count, sends a shortfall to the refill popup
 * or the could-not-afford alert, and otherwise debits on the server, debits locally or charges
 * nothing. GetPromptsReady must run before ShowPrompt, because ShowPrompt drains the list that
 * GetPromptsReady stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.Store.OutOfTicket;
using MeldeVex.Client.Assets.Scripts.Components.Store.PurchaseMoment;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    /// <summary>
    /// Opens and closes the store, the out-of-tickets popup and the purchase confirmation, pays a
    /// confirmed price from the wallet, and hands the store views their listings. As a map prompt
    /// provider it finishes purchases that were left pending (for example by a lost connection)
    /// and shows their purchase moments.
    /// </summary>
    public class StoreManager : Singleton<StoreManager>, IWorldTourMenuPromptProvider
    {
        /// <summary>
        /// Non-null exactly while this manager has a store open. IsStoreOpen reads it, and
        /// CloseStore clears it before tearing the view down.
        /// </summary>
        private StoreContainerViewController StoreVC { get; set; }
        /// <summary>
        /// Set when the out-of-tickets popup is shown and cleared in QuitOutOfTicketPopup.
        /// ShowOutOfTicketPopup returns early while it is set, and RefillTickets reads
        /// TicketRefillAmount from it.
        /// </summary>
        private OutOfTicketPopupViewController OutOfTicketVC { get; set; }
        /// <summary>
        /// Filled by GetPromptsReady and consumed from the front by ShowPrompt. It is null until
        /// the first restore returns, so ShowPrompt checks it with IsNullOrEmpty before indexing.
        /// </summary>
        private List<StoreListingSku> RestoredPurchases { get; set; }

        /// <summary>
        /// Passing true makes any direct construction a compile error, so the parameterless
        /// constructor cannot be called from code.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public StoreManager()
        {
        }

        public bool IsStoreOpen
        {
            get { return StoreVC != null; }
        }

        public bool IsOutOfTicketPopupVisible
        {
            get { return OutOfTicketVC != null; }
        }

        #region Store

        /// <summary>
        /// An open store only switches to the asked tab.
        /// </summary>
        public void OpenStore(StoreEnterInfo.StoreEnterContext openContext, StoreSettings.StoreTabCategory category = StoreSettings.StoreTabCategory.Diamonds)
        {
            // A second store is never stacked. The open view only switches tab and keeps the enter
            // context it was opened with.
            if (StoreVC != null)
            {
                StoreVC.CurrentStoreTabCategory = category;
                return;
            }

            StoreVC = ViewControllerExtensions.InstantiateUiViewController<StoreContainerViewController>();
            StoreVC.Init(openContext, category);
            // The view's own close request is routed through CloseStore. CloseStore unsubscribes,
            // so a reopened store never carries a second handler.
            StoreVC.StoreClosed += StoreClosedHandler;
            ViewManager.Instance.TransitionToViewController(StoreVC);
        }

        public void CloseStore(bool bigTransition = true)
        {
            if (StoreVC == null)
            {
                return;
            }

            // The field is cleared before the view is removed, so IsStoreOpen reports false at
            // once and a repeated call returns at the guard above.
            var storeVC = StoreVC;
            StoreVC = null;
            storeVC.StoreClosed -= StoreClosedHandler;

            // With bigTransition, the removal is queued with RemoveViewControllerPostTransition
            // and a parameterless transition is started; otherwise the view is removed directly.
            // StoreClosedHandler always takes the big-transition path.
            if (bigTransition)
            {
                ViewManager.Instance.RemoveViewControllerPostTransition(storeVC);
                ViewManager.Instance.TransitionToViewController();
            }
            else
            {
                ViewManager.Instance.RemoveViewController(storeVC);
            }
        }

        private void StoreClosedHandler(object sender, EventArgs args)
        {
            CloseStore();
        }

        /// <summary>
        /// Fetches the store; forceUpdate also rebuilds the listings from the cached store when
        /// the server sends nothing new, so expired offers drop out.
        /// </summary>
        public void UpdateStoreListings(Action<Error> onComplete, bool forceUpdate = false)
        {
            // The error from GetStore is passed straight through. As everywhere in this class, a
            // null error means success.
            PurchaseService.Instance.GetStore(error => onComplete.SafeCall(error), forceUpdate);
        }

        /// <summary>
        /// The listings of one store front that can still be bought.
        /// </summary>
        public List<StoreListingSku> GetStoreItemsForContext(string storeFrontContext)
        {
            // Listings whose CanBePurchased is false are dropped here. The banner and sale checks
            // below build on this method, so they see only buyable listings.
            return PurchaseService.Instance.GetAllStoreFrontStoreListingSkus(storeFrontContext).FindAll(sku => sku.CanBePurchased);
        }

        /// <summary>
        /// Marquee banners in the configured order; the fallback banners when no other banner is
        /// up.
        /// </summary>
        public List<StoreListingSku> GetStoreBanners()
        {
            var banners = new List<StoreListingSku>();
            // Each BannerOrder entry is one of two service keys or a store front context, and the
            // list order is the banner order. For example, [StarterPack, DiamondStore] yields the
            // starter packs first, then the buyable DiamondStore listings.
            foreach (var bannerContext in StoreConfigurations.Marquee.BannerOrder)
            {
                switch (bannerContext)
                {
                    case "StarterPack":
                        // StarterPacksForStore is taken whole. Only subscriptions and store front
                        // listings are filtered on CanBePurchased in this method.
                        banners.AddRange(StarterPackService.Instance.StarterPacksForStore.Cast<StoreListingSku>());
                        break;
                    case "Subscriptions":
                        banners.AddRange(SubscriptionsService.Instance.SubscriptionsForStore.Where(sku => sku.CanBePurchased).Cast<StoreListingSku>());
                        break;
                    default:
                        banners.AddRange(GetStoreItemsForContext(bannerContext));
                        break;
                }
            }

            // The fallback front is read only when every configured source gave nothing, so
            // fallback banners never mix with others.
            if (banners.Count == 0)
            {
                banners.AddRange(GetStoreItemsForContext("StoreFallBackBanner"));
            }

            return banners;
        }

        /// <summary>
        /// True when a tab (any tab when none is given) offers a listing on sale or one that runs
        /// out at a set time.
        /// </summary>
        public bool IsThereLimitedTimeOfferOrSale(StoreSettings.StoreTabCategory? tabCategory = null)
        {
            // With no tab given, both fronts are checked: Diamonds maps to DiamondStore and Gachas
            // to CraftingGachaStore.
            var storeFrontContexts = tabCategory.HasValue
                ? new[] { GetStoreFrontContext(tabCategory.Value) }
                : new[] { GetStoreFrontContext(StoreSettings.StoreTabCategory.Diamonds), GetStoreFrontContext(StoreSettings.StoreTabCategory.Gachas) };

            // Any buyable listing that is on sale or has an expiry makes the result true, and Any
            // stops at the first hit.
            return storeFrontContexts.Any(context => GetStoreItemsForContext(context).Any(sku => sku.IsOnSale || sku.Expiry.HasValue));
        }

        private static string GetStoreFrontContext(StoreSettings.StoreTabCategory tabCategory)
        {
            // Every tab other than Gachas, Diamonds included, maps to DiamondStore.
            return tabCategory == StoreSettings.StoreTabCategory.Gachas ? "CraftingGachaStore" : "DiamondStore";
        }

        public void ShowPurchaseMoment(StoreListingSku purchasedStoreListing, Action onComplete = null)
        {
            var purchaseMomentVC = ViewControllerExtensions.InstantiateUiViewController<StorePurchaseMomentViewController>();
            // When the moment signals it is done, the view removes itself. onComplete is handed to
            // RemoveViewController rather than called here, so ShowPrompt's next step hangs on
            // that removal.
            purchaseMomentVC.Init(purchasedStoreListing, () =>
            {
                ViewManager.Instance.RemoveViewController(purchaseMomentVC, onComplete);
            });
            ViewManager.Instance.AddViewController(purchaseMomentVC);
        }

        #endregion

        #region Purchase confirmation

        /// <summary>
        /// Asks the player to choose a price (at once when the info skips the dialog), pays it and
        /// calls onComplete with the paid option, or with null when the player cancels, cannot
        /// afford it or the payment fails.
        /// </summary>
        public void ConfirmPurchase(PurchaseInfo purchaseInfo, Action<PurchaseInfo.PriceOption> onComplete)
        {
            // SkipDialog pays the first option without asking. With no options, FirstOrDefault
            // gives null, PayPriceOption treats that as nothing to pay, and onComplete receives
            // null.
            if (purchaseInfo.SkipDialog)
            {
                PayPriceOption(purchaseInfo.PriceOptions.FirstOrDefault(), onComplete);
                return;
            }

            var popupVC = ViewControllerExtensions.InstantiateUiViewController<ConfirmPurchasePopupViewController>();
            // Categories and current amounts are parallel arrays in PriceOptions order, so index i
            // of each describes the same option.
            var priceCategories = purchaseInfo.PriceOptions.Select(option => option.Cost.CommodityKey).ToArray();

            var popupInfo = new PurchasePopupInfo
            {
                PurchaseInfo = purchaseInfo,
                PriceCategories = priceCategories,
                CurrentAmounts = priceCategories.Select(InventoryService.Instance.GetInventoryItemQuantity).ToArray(),
                PurchaseAction = (priceOption, skipDialog) =>
                {
                    // The popup is taken down, and the chosen option then goes through the same
                    // payment path as a skipped dialog. The view's skipDialog flag is not used.
                    ViewManager.Instance.RemoveViewController(popupVC);
                    PayPriceOption(priceOption, onComplete);
                },
                QuitAction = () =>
                {
                    // Quitting reports null, the same value a caller gets for an unaffordable or
                    // failed payment.
                    ViewManager.Instance.RemoveViewController(popupVC);
                    onComplete.SafeCall(null);
                }
            };

            ViewManager.Instance.AddViewController(popupVC);
            popupVC.OpenPopup(popupInfo);
        }

        /// <summary>
        /// Checks the inventory count, then pays according to CurrencyAdjustment. onComplete gets
        /// the option back when it was paid, was free, or has an adjustment type other than Normal
        /// or LocalOnly, and gets null otherwise.
        /// </summary>
        private void PayPriceOption(PurchaseInfo.PriceOption priceOption, Action<PurchaseInfo.PriceOption> onComplete)
        {
            // A missing or free price needs no payment.
            if (priceOption == null || priceOption.Cost == null || priceOption.Cost.Quantity <= 0)
            {
                // A quantity of zero or below counts as free, and the option is returned without
                // touching the inventory.
                onComplete.SafeCall(priceOption);
                return;
            }

            var cost = priceOption.Cost;
            // Example: a cost of 5 with 3 in the inventory falls short. With exactly 5, the
            // purchase proceeds.
            if (InventoryService.Instance.GetInventoryItemQuantity(cost.CommodityKey) < cost.Quantity)
            {
                // An Energy shortfall opens the ticket refill popup. Every other commodity gets
                // the store or direct-buy alert.
                if (cost.CommodityKey == CommodityKeys.Energy)
                {
                    ShowOutOfTicketPopup(priceOption);
                }
                else
                {
                    ShowCouldNotAffordMessage(priceOption);
                }

                // The caller hears null at once and does not wait for the popup or alert to be
                // answered.
                onComplete.SafeCall(null);
                return;
            }

            switch (priceOption.CurrencyAdjustment)
            {
                case PurchaseInfo.CurrencyAdjustmentType.Normal:
                    // The server debit decides the result. On error the player sees the generic
                    // network alert and onComplete gets null.
                    DebitWallet(priceOption, error =>
                    {
                        if (error != null)
                        {
                            AlertService.Instance.AlertGenericNetworkError(error);
                        }

                        onComplete.SafeCall(error == null ? priceOption : null);
                    });
                    break;

                case PurchaseInfo.CurrencyAdjustmentType.LocalOnly:
                    // LocalOnly changes only the local count, with no server call, and succeeds at
                    // once.
                    InventoryService.Instance.AdjustInventoryLocally(cost.CommodityKey, -cost.Quantity);
                    onComplete.SafeCall(priceOption);
                    break;

                default:
                    // Any other adjustment type succeeds without changing the inventory.
                    onComplete.SafeCall(priceOption);
                    break;
            }
        }

        /// <summary>
        /// Takes the price from the wallet on the server; bonus round buy-ins go through the
        /// bonus round routes of the show being played.
        /// </summary>
        private void DebitWallet(PurchaseInfo.PriceOption priceOption, Action<Error> onComplete)
        {
            var cost = priceOption.Cost;
            // The memo records the trigger source by enum name, for example "Purchase:
            // BonusRoundReplay".
            var memo = "Purchase: " + priceOption.TriggerSource;
            var currentShow = ShowService.Instance.CurrentShow;

            // Bonus round buy-ins take the bonus round route only while a show is current. With no
            // current show, they fall through to the plain InGameUse debit below.
            if (currentShow != null && (priceOption.TriggerSource == PurchaseInfo.StoreTriggerSource.BonusRoundAccess ||
                                        priceOption.TriggerSource == PurchaseInfo.StoreTriggerSource.BonusRoundReplay))
            {
                // Access and replay are logged under their own ledger entry types.
                var ledgerEntryType = priceOption.TriggerSource == PurchaseInfo.StoreTriggerSource.BonusRoundAccess
                    ? LedgerEntryType.BonusRoundAccess
                    : LedgerEntryType.BonusRoundReplay;

                // The show's tournament flag, location id and show id go with the debit, tying it
                // to that show.
                InventoryService.Instance.AdjustBonusRoundInventory(currentShow.ShowType == ShowType.Tournament, currentShow.Show.LocationId,
                    cost.CommodityKey, -cost.Quantity, ledgerEntryType, ReferenceType.Game, memo, currentShow.Show.ShowId, onComplete);
                return;
            }

            // Ordinary purchases send no reference id.
            InventoryService.Instance.AdjustInventory(cost.CommodityKey, -cost.Quantity, LedgerEntryType.InGameUse, ReferenceType.Game,
                memo, null, onComplete);
        }

        /// <summary>
        /// Offers the store, or a direct buy of the configured listing, for a price the player
        /// cannot pay; onComplete gets the option back once the alert is answered.
        /// </summary>
        public void ShowCouldNotAffordMessage(PurchaseInfo.PriceOption priceOption, Action<PurchaseInfo.PriceOption> onComplete = null)
        {
            // DirectPurchaseSKU may match no listing. If it matches, only the first match is
            // offered for direct buy.
            var directPurchaseListing = PurchaseService.Instance.FindStoreListingSkus(StoreConfigurations.General.DirectPurchaseSKU).FirstOrDefault();
            if (directPurchaseListing == null)
            {
                // Without a direct-buy listing, the player gets only an acknowledgment that names
                // the commodity key.
                AlertService.Instance.AlertUser(AlertType.Acknowledgment, "Not Enough " + priceOption.Cost.CommodityKey, string.Empty,
                    response => onComplete.SafeCall(priceOption));
                return;
            }

            AlertService.Instance.AlertUser(new OutOfItemAlertModel(directPurchaseListing), response =>
            {
                // Accept opens the store in the context that matches the trigger source, and
                // Custom starts buying the direct listing. Any other button counts as cancel, and
                // each choice is tracked.
                switch (response.ButtonTypePressed)
                {
                    case AlertButtonType.Accept:
                        AnalyticsService.Instance.TrackOutOfItemPopup(priceOption.Cost.CommodityKey, StoreSettings.OutOfItemPopupContext.GoToStore, priceOption.TriggerSource);
                        OpenStore(StoreEnterInfo.GetContextByStoreTriggerSource(priceOption.TriggerSource));
                        break;

                    case AlertButtonType.Custom:
                        AnalyticsService.Instance.TrackOutOfItemPopup(priceOption.Cost.CommodityKey, StoreSettings.OutOfItemPopupContext.DirectBuy, priceOption.TriggerSource);
                        PurchaseService.Instance.Purchase(directPurchaseListing);
                        break;

                    default:
                        AnalyticsService.Instance.TrackOutOfItemPopup(priceOption.Cost.CommodityKey, StoreSettings.OutOfItemPopupContext.Cancel, priceOption.TriggerSource);
                        break;
                }

                // Runs after any button with the same option, so it does not tell the caller
                // whether a purchase happened.
                onComplete.SafeCall(priceOption);
            });
        }

        #endregion

        #region Out of tickets

        /// <summary>
        /// Offers a ticket refill for diamonds (or a rewarded video); only one popup is open at a
        /// time.
        /// </summary>
        public void ShowOutOfTicketPopup(PurchaseInfo.PriceOption costPriceOption = null,
            PurchaseInfo.StoreTriggerSource storeTriggerSource = PurchaseInfo.StoreTriggerSource.Unknown)
        {
            // A request made while the popup is up is ignored, including its price option and
            // trigger source.
            if (OutOfTicketVC != null)
            {
                return;
            }

            OutOfTicketVC = ViewControllerExtensions.InstantiateUiViewController<OutOfTicketPopupViewController>();
            // The view's skipDialog flag is ignored, and every attempt goes through RefillTickets.
            OutOfTicketVC.AttemptPurchase = (priceOption, skipDialog) => RefillTickets(priceOption);
            OutOfTicketVC.QuitOutOfTicketPopup = QuitOutOfTicketPopup;
            ViewManager.Instance.AddViewController(OutOfTicketVC);
            // The view builds its own popup info from the triggering option and source, and either
            // may be left at its default.
            OutOfTicketVC.OpenPopup(OutOfTicketVC.GetOutOfTicketPurchasePopupInfo(costPriceOption, storeTriggerSource));
        }

        public void QuitOutOfTicketPopup()
        {
            if (OutOfTicketVC == null)
            {
                return;
            }

            // Cleared after removal so that ShowOutOfTicketPopup can open a new popup.
            ViewManager.Instance.RemoveViewController(OutOfTicketVC);
            OutOfTicketVC = null;
        }

        /// <summary>
        /// Pays the refill price in diamonds and fills the tickets up to their cap on the server.
        /// </summary>
        private void RefillTickets(PurchaseInfo.PriceOption priceOption)
        {
            // Reads the refill amount from the open popup. This method is reached only as that
            // popup's AttemptPurchase callback, while OutOfTicketVC is set.
            var refillAmount = OutOfTicketVC.TicketRefillAmount;
            var cost = priceOption.Cost;

            // With nothing to refill, the popup closes without charging.
            if (refillAmount <= 0)
            {
                QuitOutOfTicketPopup();
                return;
            }

            // A shortfall leaves the popup open and shows the could-not-afford alert.
            if (InventoryService.Instance.GetInventoryItemQuantity(cost.CommodityKey) < cost.Quantity)
            {
                ShowCouldNotAffordMessage(priceOption);
                return;
            }

            Services.UI.UIService.Instance.ShowActivityIndicator(StoreSettings.OutOfTicket.RefillActivityIndicatorText, true);
            // The debit gets no callback of its own. Its request is handed to RefillTickets as the
            // last argument, and only the refill callback below reports the outcome.
            var debitRequest = InventoryService.Instance.AdjustInventory(cost.CommodityKey, -cost.Quantity, LedgerEntryType.InGameUse,
                ReferenceType.Offer, "Ticket refill", null);
            InventoryService.Instance.RefillTickets(refillAmount, LedgerEntryType.InGameBonus, ReferenceType.Offer, "Ticket refill", null,
                error =>
                {
                    Services.UI.UIService.Instance.HideActivityIndicator();
                    // On error the popup stays open. The activity indicator is hidden in both
                    // cases.
                    if (error != null)
                    {
                        AlertService.Instance.AlertGenericNetworkError(error);
                        return;
                    }

                    QuitOutOfTicketPopup();
                }, debitRequest);
        }

        #endregion

        #region IWorldTourMenuPromptProvider

        public WorldTourMenuPromptProviderPriority Priority
        {
            get { return WorldTourMenuPromptProviderPriority.Critical; }
        }

        public void GetPromptsReady(Action onComplete)
        {
            // Each restore replaces the list from an earlier run, and onComplete fires only after
            // the restore returns.
            PurchaseService.Instance.RestorePendingTransactions(completedPurchases =>
            {
                RestoredPurchases = completedPurchases;
                onComplete.SafeCall();
            });
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            // With nothing restored, a false result is reported at once and no moment is shown.
            if (RestoredPurchases.IsNullOrEmpty())
            {
                onComplete.SafeCall(new WorldTourMenuPromptProviderResults(false));
                return;
            }

            // One purchase is taken from the front per call and removed before its moment is
            // shown, so no purchase is shown twice.
            var purchase = RestoredPurchases[0];
            RestoredPurchases.RemoveAt(0);
            // Repeat brings the next restored purchase until none is left.
            ShowPurchaseMoment(purchase, () => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, RestoredPurchases.Count > 0)));
        }

        #endregion
    }
}
