/*
 * Drives one GiftBoxStoreItemView, either for a store listing given through Init or for an owned
 * box given only by commodity key through InitFromInventory. On load it fills the view's text,
 * cost, icon, stored count, ribbon and bonus, and it enables purchasing only when a listing
 * exists. On appearance it starts a countdown for listings with an expiry, and it disables
 * purchasing when that countdown ends. View button actions are hooked while the view is visible
 * and re-raised as GiftBoxPurchaseEvent with the listing or GiftBoxOpenEvent with the commodity
 * key.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxStoreItemViewController : ViewController
    {
        public event EventHandler<GiftBoxOpenEventArgs> GiftBoxOpenEvent;
        public event EventHandler<GiftBoxEventArgs> GiftBoxPurchaseEvent;

        private GiftBoxStoreListing GiftBoxStoreItem { get; set; }

        private string GiftBoxCommodityKey { get; set; }

        private WeekLeftTimer TimeLeftTimer { get; set; }

        /// <summary>
        /// Looked up from BuffInventoryService on every read, so UpdateRibbonText's two reads each
        /// query it; it is null when the user has no GiftBoxIncreaseBonus buff.
        /// </summary>
        private int? BonusAmount
        {
            get
            {
                var bonusboost = Singleton<BuffInventoryService>.Instance.FindUserBuffCommodity("GiftboxPartIncrease") as GiftBoxIncreaseBonus;
                return bonusboost != null ? (int?)bonusboost.BonusAmount : null;
            }
        }

        public void Init(GiftBoxStoreListing item)
        {
            GiftBoxStoreItem = item;
            GiftBoxCommodityKey = item.FirstCreditedItem.CommodityKey;
        }

        public void InitFromInventory(string boxCommodityKey)
        {
            GiftBoxCommodityKey = boxCommodityKey;
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<GiftBoxStoreItemView>();

            string title = null;
            string subtitle = null;
            Cost cost = null;

            // Listing mode takes the title, subtitle and cost from the listing, while inventory
            // mode only has the inventory commodity's name and leaves subtitle and cost null.
            if (GiftBoxStoreItem != null)
            {
                title = GiftBoxStoreItem.Title;
                subtitle = GiftBoxStoreItem.Subtitle;
                cost = GiftBoxStoreItem.Cost;
            }
            else
            {
                var commodity = Singleton<InventoryService>.Instance.FindCommodity(GiftBoxCommodityKey);
                WoFDebug.Assert(commodity != null, "Could not find Commodity for Gift Box Commodity Key: " + GiftBoxCommodityKey);
                title = commodity.Name;
            }

            view.Init(title, subtitle, cost, GiftBoxCommodityKey);

            // E.g. 2 stored boxes show a "2" badge and put the open button in place of purchase.
            int giftBoxCount = Singleton<InventoryService>.Instance.GetGiftBoxesCount(GiftBoxCommodityKey);
            view.StoredBoxesCountBadge = giftBoxCount;

            UpdateRibbonText();


            // Purchase stays disabled in inventory mode because there is no listing to buy.
            view.SetupButtons(giftBoxCount > 0, GiftBoxStoreItem != null);
        }

        void TimeLeftTimerTickHandler(object sender, EventArgs eventArgs)
        {
            UpdateTimeLeftText();
        }

        void UpdateTimeLeftText()
        {
            var view = GetView<GiftBoxStoreItemView>();
            // With no timer, null is passed, the same value DisablePurchasing uses to clear the
            // timer label.
            view.TimerText = TimeLeftTimer != null ? TimeLeftTimer.FormattedTimeRemaining() : null;
        }

        private void DisablePurchasing()
        {
            var view = GetView<GiftBoxStoreItemView>();
            view.TimerText = null;
            // Only reached from the expiry handler, and a timer only exists when GiftBoxStoreItem
            // is set, so the listing is non-null here.
            var commodityKey = GiftBoxStoreItem.FirstCreditedItem.CommodityKey;
            int giftBoxCount = Singleton<InventoryService>.Instance.GetGiftBoxesCount(commodityKey);
            // Re-reads the stored count so boxes bought or opened meanwhile are reflected, and
            // keeps purchase disabled.
            view.SetupButtons(giftBoxCount > 0, false);
        }

        void UpdateRibbonText()
        {
            if (GiftBoxStoreItem == null)
            {
                return;
            }

            var view = GetView<GiftBoxStoreItemView>();

            string bundleRibbon = null;
            // E.g. a sale with no banner text shows "Sale", while a listing not on sale and
            // without a banner shows no ribbon.
            if (GiftBoxStoreItem.IsOnSale)
            {
                bundleRibbon = !string.IsNullOrEmpty(GiftBoxStoreItem.BannerText) ? GiftBoxStoreItem.BannerText : "Sale";
            }
            else
            {
                bundleRibbon = GiftBoxStoreItem.BannerText;
            }

            view.RibbonText = bundleRibbon;
            view.BonusAmount = BonusAmount;
            // Runs after RibbonText and BonusAmount because it decides which of the freshly
            // written ribbons stays visible.
            view.UpdateRibbonVisibility(BonusAmount != null, !string.IsNullOrEmpty(bundleRibbon));
        }

        protected override void ViewWillAppear()
        {
            // Each appearance of a listing with an expiry creates and starts a fresh timer, while
            // listings without an expiry and inventory-only boxes get none.
            if (GiftBoxStoreItem != null)
            {
                if (GiftBoxStoreItem.Expiry != null)
                {
                    var dayHoursMinDelim = " : ";
                    TimeLeftTimer = new WeekLeftTimer(10, 72, null, null, dayHoursMinDelim, false);
                    TimeLeftTimer.TimerTick += TimeLeftTimerTickHandler;
                    TimeLeftTimer.TimerExpired += TimeLeftTimerExpiredHandler;
                    TimeLeftTimer.Start((DateTime)GiftBoxStoreItem.Expiry);
                }
            }

            // Runs even without a timer so the label is cleared, or shows the initial remaining
            // time before the first tick.
            UpdateTimeLeftText();
        }

        private void TimeLeftTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            DisablePurchasing();
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<GiftBoxStoreItemView>();
            // Actions are hooked while visible and removed in ViewWillDisappear together with the
            // timer's handlers.
            view.GiftBoxOpenButtonPressed += GiftBoxOpenButtonPressedHandler;
            view.GiftBoxPurchaseButtonPressed += GiftBoxPurchaseButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<GiftBoxStoreItemView>();
            view.GiftBoxOpenButtonPressed -= GiftBoxOpenButtonPressedHandler;
            view.GiftBoxPurchaseButtonPressed -= GiftBoxPurchaseButtonPressedHandler;

            if (TimeLeftTimer != null)
            {
                TimeLeftTimer.TimerTick -= TimeLeftTimerTickHandler;
                TimeLeftTimer.TimerExpired -= TimeLeftTimerExpiredHandler;
            }
        }

        private void GiftBoxPurchaseButtonPressedHandler()
        {
            // Carries the listing, which is null in inventory mode, where the purchase button is
            // disabled.
            GiftBoxPurchaseEvent.InvokeIfNotNull(this, new GiftBoxEventArgs(GiftBoxStoreItem));
        }

        private void GiftBoxOpenButtonPressedHandler()
        {
            // Carries the commodity key, which is set in both listing and inventory modes.
            GiftBoxOpenEvent.InvokeIfNotNull(this, new GiftBoxOpenEventArgs(GiftBoxCommodityKey));
        }
    }
}
