using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Ads;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using static MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Hints
{
    using System;

    using UnityEngine;

    using global::TorneVik.Client.Services;
    using global::TorneVik.Common;
    using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

    /// <summary>
    /// Raised as soon as an incentivized hint video finishes, before the reward has been saved to
    /// the inventory.
    /// </summary>
    public class VideoAdsCompleteEvent : IDomainEvent
    {
    }

    /// <summary>
    /// Static entry points for using, buying and earning hints; at most one get-more-hints popup is
    /// tracked at a time through GetMoreHintsVC.
    /// </summary>
    public class HintsHelper
    {
        /// <summary>
        /// Gets or sets the get more hints view controller.
        /// </summary>
        private static GetMoreHintsViewController GetMoreHintsVC { get; set; }
        
        /// <summary>
        /// True while the get-more-hints popup is open; the dismiss callback clears it before
        /// tearing the popup down.
        /// </summary>
        public static bool IsGetMoreHintsOpen
        {
            get
            {
                return GetMoreHintsVC != null;
            }
        }
        
        /// <summary>
        /// Gets the hints store listing from the catalog
        /// </summary>
        /// <returns></returns>
        public static StoreListingSku GetHintListingSku()
        {
            var skus = Singleton<PurchaseService>.Instance.FindStoreListingSkus("HintPacks", "Hints");
            WoFDebug.Assert(!skus.IsNullOrEmpty(),
                            "There are no Hints in HintPacks StoreFront or the HintPacks StoreFront is not configured.");
            // The first SKU found is treated as the hint pack. The assert only reports an empty
            // list, so indexing can still throw after it.
            return skus[0];
        }

        /// <summary>
        /// Gets the player's hints quantity, the value will be changed when the inventory is updated.
        /// </summary>
        public static int HintsQuantity
        {
            get
            {
                return Singleton<InventoryService>.Instance.HintsQuantity;
            }
        }

        /// <summary>
        /// Consume one hint from the player's inventory and update the inventory after done
        /// </summary>
        /// <param name="onComplete">The action invoked when the player's hint quantity is updated</param>
        private static void ConsumeHint(Action<Error> onComplete)
        {
            Singleton<InventoryService>.Instance.UseHint(LedgerEntryType.InGameUse, 
                                                         ReferenceType.SinglePlayerLevel, 
                                                         "Used Hint",
                                                         Singleton<ShowService>.Instance.CurrentShow.Show.ShowId, 
                                                         onComplete);
        }
        
        /// <summary>
        /// Checks whether the player has a hint that can be used. If not, give the player a chance to
        /// buy hints or watch an ad to get hints.
        /// </summary>
        /// <param name="onComplete">The action invoked when the state of the purchase is known</param>
        public static void PrepareForHintUse(Action<PrepareForHintUseResult> onComplete)
        {
            WoFDebug.Log(string.Format("HintsHelper.UseHint(): player has {0} hints", HintsQuantity));
            
            // if the player already has hints, invoke the action then return
            if (HintsQuantity > 0)
            {
                // No popup is opened in this case, so ShownStore is false and the callback runs
                // synchronously.
                onComplete.Invoke(new PrepareForHintUseResult(success: true, shownStore: false));
            }
            else
            {
                var hintSku = GetHintListingSku();
                GetMoreHintsVC = ViewControllerExtensions.InstantiateUiViewController<GetMoreHintsViewController>();
                GetMoreHintsVC.StartVideoAds += StartVideoAdsHandler;
                GetMoreHintsVC.Init(
                    hintSku.FirstCreditedItem.Quantity,
                    hintSku.Cost,
                    success =>
                    {
                        // The reference is captured and the static cleared first, so
                        // IsGetMoreHintsOpen is already false when onComplete runs and the popup
                        // can still be unhooked and removed afterwards.
                        var getMoreHintsVC = GetMoreHintsVC;
                        GetMoreHintsVC = null;
                        Singleton<AnalyticsService>.Instance.TrackHintPurchasePopup(userAcceptedPurchase: success);
                        onComplete.Invoke(new PrepareForHintUseResult(success, true));
                        // Unsubscribed before removal so the static handler does not keep a
                        // removed controller alive or receive its events.
                        getMoreHintsVC.StartVideoAds -= StartVideoAdsHandler;
                        Singleton<ViewManager>.Instance.RemoveViewController(getMoreHintsVC);
                    });

                Singleton<ViewManager>.Instance.AddViewController(GetMoreHintsVC);
            }
        }

        /// <summary>
        /// Returns the <see cref="PrepareForHintUseResult"/> yielded as a result of <see cref="PrepareForHintUse"/>
        /// </summary>
        public class PrepareForHintUseResult
        {
            public PrepareForHintUseResult(bool success, bool shownStore)
            {
                Success = success;
                ShownStore = shownStore;
            }

            /// <summary>
            /// Represents whether the player can use a hint
            /// </summary>
            public bool Success { get; private set; }

            /// <summary>
            /// Represents whether the store was shown
            /// </summary>
            public bool ShownStore { get; private set; }
        }

        /// <summary>
        /// Purchases the hints package.
        /// </summary>
        /// <param name="showModel">
        /// The show model.
        /// </param>
        /// <param name="onDone">
        /// if set to <c>true</c>  the purchase succeeded
        /// </param>
        public static void PurchaseHintsPackage(ShowModel showModel, Action<bool> onDone)
        {
            Singleton<UIService>.Instance.ShowActivityIndicator("Purchasing");
            var hintSku = GetHintListingSku();
            var packCost = hintSku.Cost;
            // Balance is checked locally first, so an unaffordable pack shows the can't-afford
            // popup without any purchase request.
            if (Singleton<InventoryService>.Instance.GetInventoryItemQuantity(packCost.CommodityKey) >=
                packCost.Quantity)
            {
                Singleton<PurchaseService>.Instance.Purchase(
                    hintSku,
                    (error, purchasedStoreListingSku) =>
                        {
                            Singleton<UIService>.Instance.HideActivityIndicator();
                            if (error != null)
                            {
                                // onDone(false) runs only through the standard error handling,
                                // after any error UI it shows.
                                error.HandleStandardPurchaseErrors(() => onDone.Invoke(false));
                            }
                            else
                            {
                                var hintQuantity = purchasedStoreListingSku.FirstCreditedItem.Quantity;
                                Singleton<AnalyticsService>.Instance.TrackHintPurchased(
                                    hintQuantity,
                                    packCost,
                                    "OutOfItemPopup",
                                    showModel);
                                onDone.Invoke(true);
                            }

                            // Runs after both success and failure, so the hint and currency counts
                            // are refreshed from the server either way.
                            Singleton<InventoryService>.Instance.UpdateInventory();
                        });
            }
            else
            {

                Singleton<UIService>.Instance.HideActivityIndicator();
                ShowCantAffordPackagePopup(onDone);
            }
        }
        
        /// <summary>
        /// Shows a modal view controller telling the player that they cannot afford the hint package.
        /// </summary>
        public static void ShowCantAffordPackagePopup(Action<bool> onDone)
        {
            var cost = GetHintListingSku().Cost;
            var purchaseInfo = new PriceOption(
                    cost,
                    CurrencyAdjustmentType.Normal,
                    StoreTriggerSource.HintsPurchase);
            // Whichever option the player picks, onDone receives false; the pack is never bought
            // from here.
            Singleton<UIService>.Instance.ShowCannotAffordPopup(
                purchaseInfo,
                option => onDone.Invoke(false));
        }
        
        /// <summary>
        /// Use one hint. If the hint was already used, do nothing.
        /// </summary>
        /// <param name="showModel">Current show model</param>
        /// <param name="onComplete">The action invoked when the hint is used or fail to use</param>
        public static void UseHint(ShowModel showModel, Action<bool> onComplete)
        {
            // Decrement and send tracking
            ConsumeHint(
            error =>
            {
                if (error == null)
                {
                    Singleton<AnalyticsService>.Instance.TrackHintUsed(showModel);
                    onComplete.Invoke(true);
                }
                else
                {
                    // An accepted retry calls UseHint again recursively, with no limit, until it
                    // succeeds or the player declines.
                    Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(
                        error,
                        response =>
                        {
                            if (response.ButtonTypePressed == AlertButtonType.Accept)
                            {
                                // if the player wants to retry, try again
                                UseHint(showModel, onComplete);
                            }
                            else
                            {
                                onComplete.Invoke(false);
                            }
                        });
                }
            } );
        }

        private static void StartVideoAdsHandler(object obj, StartVideoAdsEventArgs args)
        {
            Singleton<AdsService>.Instance.StartIncentVideo(
                () =>
                    {
                        DomainEvents.Raise(new VideoAdsCompleteEvent());
                        
                        // The reward amount comes from StoreConfigurations, not from the hint SKU,
                        // so video rewards and pack sizes can differ.
                        var prize = new Prize("Hints", StoreConfigurations.IncentivizedItem.HintQuantity);
                        Singleton<UIService>.Instance.ShowActivityIndicator("Saving Your Rewards");
                        Singleton<InventoryService>.Instance.AdjustInventory(
                            prize.CommodityKey,
                            prize.Quantity,
                            LedgerEntryType.IncentivizedVideoWatched,
                            ReferenceType.Offer,
                            "Watch incentivized video for Hint",
                            null,
                            error =>
                            {
                                Singleton<UIService>.Instance.HideActivityIndicator();
                                if (error != null)
                                {
                                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                                }
                                else
                                {
                                    Singleton<AnalyticsService>.Instance.TrackIncentAd(AdInfo.AdLocation.HintPopup, prize);
                                }
                                // The popup is dismissed with the outcome whether or not saving
                                // the reward succeeded, and only after the activity indicator is
                                // hidden.
                                args.OnComplete.SafeCall(error == null);
                                Singleton<InventoryService>.Instance.UpdateInventory();
                            });
                    },
                IncentivizedVideoPlacement.hint);
        }
    }
}
