/*
 * Drives one purchasable crafting gacha tile in the store. Init must supply the listing before the
 * view loads, because ViewDidLoad fills the title, icon, buy buttons, footer and owned-count badge
 * from it. ViewDidAppear and ViewWillDisappear pair up the domain event registration and the
 * view's button subscriptions, and the disappear step also tears down the countdown. A buy press
 * goes through PurchaseGacha to the gacha service. A successful purchase or open plays the pack
 * opening animation, and the animation's buy-again choice can loop back into PurchaseGacha. For a
 * listing with an expiry, a countdown rewrites the footer on each tick and raises TimerExpired
 * when it runs out.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using DateTime = System.DateTime;
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    public class CraftingGachaItemViewController :
        ViewController,
        IDomainEventHandler<OwnedCraftingGachasCountUpdatedEvent>
    {
        /// <summary>
        /// Raised when the listing's expiry countdown finishes, after the timer has been cleaned
        /// up. The sender is this controller.
        /// </summary>
        public event EventHandler TimerExpired;

        /// <summary>
        /// Set only by Init. Every setup step and handler reads it, so Init has to run before
        /// ViewDidLoad.
        /// </summary>
        private CraftingGachaStoreListing CraftingGachaItem { get; set; }
        /// <summary>
        /// Holds a value only while a countdown runs; CleanUpTimer unsubscribes it, resets it and
        /// sets it to null.
        /// </summary>
        private WeekLeftTimer WeekLeftTimer { get; set; }
        /// <summary>
        /// True from the start of a purchase until the service callback runs. While it is set,
        /// owned-count events leave the badge alone.
        /// </summary>
        private bool IsPurchaseInProgress { get; set; }

        private string FooterPrefixText
        {
            // Falls back to "Limited time!" when the listing has no banner text, so the countdown
            // footer always has a prefix.
            get { return (string.IsNullOrEmpty(CraftingGachaItem.BannerText)) ? "Limited time!" : CraftingGachaItem.BannerText; }
        }

        /// <summary>
        /// True when the player owns at least one of the commodity that the listing credits first.
        /// The count is read from the gacha service on every access.
        /// </summary>
        private bool HasStoredQuantity
        {
            get
            {
                StoreListingSku listingSku = CraftingGachaItem;
                string commodityKey = listingSku.FirstCreditedItem.CommodityKey;
                int quantityForItem = Singleton<CraftingGachaService>.Instance.GetPlayerCraftingGachaCountByCommodityKey(commodityKey);
                return 0 < quantityForItem;
            }
        }

        private bool NeedShowBuyAgainButton
        {
            // Evaluated when the purchase callback runs. Buy-again is offered only if the
            // configuration switch is on and the listing can still be bought at that moment.
            get { return StoreConfigurations.CraftingGacha.OpenAnimation.BuyAgainButtonEnabled && CraftingGachaItem.CanBePurchased; }
        }

        public void Init(CraftingGachaStoreListing item)
        {
            CraftingGachaItem = item;
        }

        private void SetupTitleAndDescriptionView()
        {
            var view = GetView<CraftingGachaItemView>();
            view.Title = CraftingGachaItem.Title;
            view.Info = CraftingGachaItem.Subtitle;
        }

        private void SetupGachaIcon()
        {
            var view = GetView<CraftingGachaItemView>();
            CraftingGachaAssetHelper.GetGachaIcon(CraftingGachaItem, (texture) =>
            {
                // The icon arrives through a callback, so the view may already be destroyed by
                // then; this guard stops writes to it.
                if (view.IsInvalidOrDestroyed()) return;

                view.IconTexture = texture;
            });
        }

        private void SetupBuyButtons()
        {
            var view = GetView<CraftingGachaItemView>();
            // Number of items credited by one purchase of the main listing. It becomes the "x{n}"
            // part of the label.
            int quantityForItem = CraftingGachaItem.FirstCreditedItem.Quantity;
            Cost price = CraftingGachaItem.Cost;
            bool isCurrentItemOnSale = CraftingGachaItem.IsOnSale;

            string primaryButtonSprite = UISettings.CommoditySprites.GetSpriteNameForCommodity(price.CommodityKey);

            // Both buy buttons are always shown; the open button follows the owned count set below.
            view.SetupButtons(
                enableOpenButton: false,
                primaryBuyButtonActive: true,
                secondaryBuyButtonActive: true
                );
            // The pack flag is passed as forceShowPacksCountOnButton. When a pack offer exists,
            // even a single-item primary button shows its count: one item costing 50 reads "x1 50"
            // instead of "50".
            view.SetPrimaryBuyButton(GetLabelForBuyButton(quantityForItem, price, CraftingGachaItem.IsPackAvailable), primaryButtonSprite, isCurrentItemOnSale);

            // The secondary button gets a label and sprite only when the listing carries a pack
            // offer.
            if (CraftingGachaItem.IsPackAvailable)
            {
                StoreListingSku storePackOfferListingSku = CraftingGachaItem.SecondaryListingSku;

                var quantityForPackOffer = storePackOfferListingSku.FirstCreditedItem.Quantity;
                Cost packOfferPrice = storePackOfferListingSku.Cost;
                string secondaryButtonSprite = UISettings.CommoditySprites.GetSpriteNameForCommodity(packOfferPrice.CommodityKey);

                // The pack label always includes the count. For example, 5 items costing 200 give
                // "x5 200".
                view.SetSecondaryBuyButton(GetLabelForBuyButton(quantityForPackOffer, packOfferPrice, forceShowPacksCountOnButton: true), secondaryButtonSprite, storePackOfferListingSku.IsOnSale);
            }
        }
        /// <summary>
        /// Shows how many of the listing's first credited commodity the player owns, read fresh
        /// from the gacha service on each call.
        /// </summary>
        private void UpdateBadge()
        {
            StoreListingSku listingSku = CraftingGachaItem;
            string commodityKey = listingSku.FirstCreditedItem.CommodityKey;
            int quantityForItem = Singleton<CraftingGachaService>.Instance.GetPlayerCraftingGachaCountByCommodityKey(commodityKey);

            var view = GetView<CraftingGachaItemView>();
            view.GachasToOpenCountBadge = quantityForItem;
        }

        private void SetupFooter()
        {
            // Expiring listings show a live countdown in the footer. Other listings show the
            // banner text exactly as stored.
            if (CraftingGachaItem.Expiry.HasValue)
            {
                StartTimer(CraftingGachaItem.Expiry.Value);
            }
            else
            {
                var view = GetView<CraftingGachaItemView>();
                view.FooterText = CraftingGachaItem.BannerText;
            }
        }

        /// <summary>
        /// With itemsCount 1, a price of 50 and no forcing, the label is "50". With itemsCount 3 it
        /// is "x3 50". With count 1 and forcing on it is "x1 50". Only the price amount appears;
        /// the currency is shown by the button's sprite.
        /// </summary>
        private string GetLabelForBuyButton(int itemsCount, Cost price, bool forceShowPacksCountOnButton)
        {
            bool isCountOne = itemsCount == 1;

            if (isCountOne && !forceShowPacksCountOnButton)
            {
                return price.Quantity.ToString();
            }
            else
            {
                return string.Format("x{0} {1}", itemsCount, price.Quantity);
            }
        }

        private void StartTimer(DateTime endTime)
        {
            // Drops any earlier timer first, so a repeated call cannot leave two timers writing
            // the footer or raising expiry.
            CleanUpTimer();
            WeekLeftTimer = new WeekLeftTimer(10, 72, null, null, " : ", false);
            WeekLeftTimer.TimerTick += TimerTickHandler;
            WeekLeftTimer.TimerExpired += TimerExpiredHandler;
            WeekLeftTimer.Start(endTime);
        }

        private void CleanUpTimer()
        {
            // Returns at once when no timer is running, so both expiry and ViewWillDisappear can
            // call it.
            if (WeekLeftTimer == null) return;
            WeekLeftTimer.TimerTick -= TimerTickHandler;
            WeekLeftTimer.TimerExpired -= TimerExpiredHandler;
            WeekLeftTimer.Reset();
            WeekLeftTimer = null;
        }

        private void PurchaseGacha(CraftingGachaStoreListing gachaStoreListing)
        {
            // The discount handler passes the secondary SKU through an "as" cast, which gives null
            // when that SKU is not a CraftingGachaStoreListing. In that case this branch asserts
            // and returns without buying.
            if (gachaStoreListing == null)
            {
                WoFDebug.Assert(false, "Store listing is null or is not of the CraftingGachaStoreListing class");
                return;
            }

            // Set before the service call, so count updates raised while the purchase is pending
            // do not touch the badge. The callback clears it whether or not the purchase failed.
            IsPurchaseInProgress = true;
            // set up analytics
            Singleton<AnalyticsService>.Instance.LastTransactionContext = TransactionInfo.TransactionContext.CraftingGachaStore;
            Singleton<AnalyticsService>.Instance.LastGameTransactionContext = Services.Analytics.GameTransactionContext.CraftingGachaStore;
            Singleton<AnalyticsService>.Instance.LastStoreOpenningContext = StoreEnterInfo.StoreEnterContext.CraftingGachasStore;

            Singleton<CraftingGachaService>.Instance.PurchaseGacha(gachaStoreListing,
                (error, sku, adjustments) =>
                {
                    Singleton<AnalyticsService>.Instance.LastGameTransactionContext = null;
                    IsPurchaseInProgress = false;
                    // On error the flag and analytics context are still reset, but no animation
                    // plays.
                    if (error == null)
                    {
                        PlayGachaPackOpeningAnimation(gachaStoreListing, adjustments, NeedShowBuyAgainButton);
                    }
                });
        }

        /// <summary>
        /// The callback starts another purchase of the same listing when the animation reports a
        /// buy-again choice. If the view was destroyed in the meantime, it does nothing.
        /// </summary>
        private void PlayGachaPackOpeningAnimation(CraftingGachaStoreListing gachaStoreListing, List<InventoryAdjustmentDto> adjustments, bool needShowBuyAgainButton = true)
        {
            Singleton<CraftingGachaManager>.Instance.PlayGachaPackOpeningAnimation(gachaStoreListing, adjustments, (needPurchaseAgain) =>
            {
                if (View.IsInvalidOrDestroyed()) return;

                if (needPurchaseAgain)
                {
                    PurchaseGacha(gachaStoreListing);
                }
            }, needShowBuyAgainButton);
        }

        #region View events

        /// <summary>
        /// Each setup step reads CraftingGachaItem, so Init must have run by this point.
        /// </summary>
        protected override void ViewDidLoad()
        {
            SetupTitleAndDescriptionView();
            SetupGachaIcon();
            SetupBuyButtons();
            SetupFooter();
            UpdateBadge();
        }

        protected override void ViewDidAppear()
        {
            // Every subscription made here is removed one for one in ViewWillDisappear. Keep both
            // lists in step, or handlers will pile up across appearances.
            DomainEvents.RegisterDomainEventHandler(this);
            var view = GetView<CraftingGachaItemView>();
            view.CraftingGachaPurchaseButtonPressed += CraftingGachaPurchaseButtonPressedHandler;
            view.CraftingGachaDiscountPurchaseButtonPressed += CraftingGachaDiscountPurchaseButtonHandler;
            view.CraftingGachaOpenButtonPressed += CraftingGachaOpenButtonHandler;
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
            // Stops the countdown, so TimerExpired cannot fire while the view is hidden.
            CleanUpTimer();
            var view = GetView<CraftingGachaItemView>();
            view.CraftingGachaPurchaseButtonPressed -= CraftingGachaPurchaseButtonPressedHandler;
            view.CraftingGachaDiscountPurchaseButtonPressed -= CraftingGachaDiscountPurchaseButtonHandler;
            view.CraftingGachaOpenButtonPressed -= CraftingGachaOpenButtonHandler;
        }

        private void CraftingGachaPurchaseButtonPressedHandler()
        {
            PurchaseGacha(CraftingGachaItem);
        }

        private void CraftingGachaDiscountPurchaseButtonHandler()
        {
            // The discount button buys the pack offer. If that offer is not a gacha listing, the
            // cast gives null and PurchaseGacha rejects it.
            PurchaseGacha(CraftingGachaItem.SecondaryListingSku as CraftingGachaStoreListing);
        }

        private void CraftingGachaOpenButtonHandler()
        {
            // The activity indicator stays up until the service callback hides it, on success or
            // error.
            Singleton<UIService>.Instance.ShowActivityIndicator("Opening", true);
            LineItemAdjustmentDto item = CraftingGachaItem.FirstCreditedItem;
            Singleton<CraftingGachaService>.Instance.OpenGacha(item.CommodityKey, (error, adjustment) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();
                if (error == null)
                {
                    // Buy-again is turned off here because this opens an owned gacha rather than
                    // buying one. The single adjustment is wrapped in a list for the animation.
                    PlayGachaPackOpeningAnimation(CraftingGachaItem, adjustment.ConvertElementToList(), needShowBuyAgainButton: false);
                }
            });
        }

        #endregion

        #region Timer

        private void TimerExpiredHandler(object sender, EventArgs e)
        {
            // Cleans up before notifying, so listeners never see a live timer.
            CleanUpTimer();
            TimerExpired.InvokeIfNotNull(this);
        }

        private void TimerTickHandler(object sender, EventArgs eventArgs)
        {
            var view = GetView<CraftingGachaItemView>();
            // Ticks can arrive after the view is gone; a missing view skips the update.
            if (view == null) return;
            // The footer reads as the prefix, a space, then the timer's formatted remaining time.
            view.FooterText = string.Format("{0} {1}", FooterPrefixText, WeekLeftTimer.FormattedTimeRemaining());
        }

        #endregion

        #region IDomainEventHandler

        public void Handle(OwnedCraftingGachasCountUpdatedEvent evt)
        {
            // Skipped during a purchase; the badge is refreshed again on later count events.
            if (IsPurchaseInProgress) return;
            UpdateBadge();
        }

        #endregion
    }
}
