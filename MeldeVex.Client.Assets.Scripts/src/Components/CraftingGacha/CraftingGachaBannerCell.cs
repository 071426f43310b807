/*
 * Shows a store marquee banner for a crafting gacha listing. Init stores the listing, fills the
 * labels and then shows one of two buttons, chosen by the listing's direct-buy flag. The action
 * button opens the store on the gachas tab. The buy button raises purchase-started, sets the
 * analytics transaction context and asks CraftingGachaService to buy. On success it raises
 * purchase-made and hands the listing and the returned inventory adjustments to
 * CraftingGachaManager for the pack-opening animation, whose callback can start another purchase.
 */
using UnityEngine;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
    public class CraftingGachaBannerCell : StoreMarqueeCell
    {

        #region Internal data

        [SerializeField] private UITexture _background;

        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UILabel _descriptionLabel;

        [Header("Action button")]
        [SerializeField] private GameObject _actionButtonObject;
        [SerializeField] private UIButton _actionButton;
        [SerializeField] private UILabel _actionButtonLabel;

        [Header("Buy button")]
        [SerializeField] private GameObject _buyButtonObject;
        [SerializeField] private UIButton _buyButton;
        [SerializeField] private UILabel _buyButtonBadgeLabel;
        [SerializeField] private UISprite _buyCommoditySprite;

        #endregion

        #region Data convertors

        /// <summary>
        /// Set only by Init. BannerUrl and every button handler read it, so Init must run before
        /// the cell is shown or clicked.
        /// </summary>
        private CraftingGachaBannerStoreListing StoreItem { get; set; }

        /// <summary>
        /// These setters write straight through to their labels and store nothing.
        /// </summary>
        private string Title { set { _titleLabel.SafeSetText(value); } }
        private string Description { set { _descriptionLabel.SafeSetText(value); } }

        /// <summary>
        /// Overrides the base setter and sends the loaded banner texture to _background.
        /// </summary>
        protected override Texture2D Background { set { _background.SafeSetTexture(value); } }

        private string ActionButtonLabel { set { _actionButtonLabel.SafeSetText(value); } }

        #endregion

        #region Implementation of abstract StoreMarqueeCell

        /// <summary>
        /// Returns null until Init has assigned a listing.
        /// </summary>
        protected override string BannerUrl { get { return StoreItem == null ? null : StoreItem.BannerUrl; } }

        #endregion

        #region Init

        internal void Init(CraftingGachaBannerStoreListing storeItem)
        {
            WoFDebug.Assert(storeItem != null, "storeItem must not be null here!");

            StoreItem = storeItem;

            if (StoreItem != null)
            {
                // Each label falls back to fixed English text when the listing leaves that field
                // null.
                Title = StoreItem.Title ?? "SHOWCASE LETTER SALE!";
                Description = StoreItem.Description ?? "Get \"Vanna's Choice\" showcase letter pack and select others for 40% off!";
                ActionButtonLabel = StoreItem.ActionButtonLabel ?? "VIEW PACKS";
            }

            // SetupButtons reads StoreItem.IsDirectBuyItemEnabled, so it must run after StoreItem
            // is assigned.
            SetupButtons();
        }

        #endregion

        #region Buttons

        private void SetupButtons()
        {
            bool isDirectBuyItemEnabled = StoreItem.IsDirectBuyItemEnabled;

            // Exactly one of the two buttons is active: the action button when direct buy is off,
            // the buy button when it is on. Both click handlers are registered either way.
            _actionButtonObject.SafeSetActive(isDirectBuyItemEnabled == false);
            _actionButton.RegisterOnClickDelegate(OnActionButtonPressed);

            _buyButtonObject.SafeSetActive(isDirectBuyItemEnabled);
            _buyButton.RegisterOnClickDelegate(OnBuyButtonPressed);

            if (isDirectBuyItemEnabled)
            {
                // The cost badge and commodity sprite are filled only when the buy button is
                // visible.
                SetupBuyButton();
            }
        }

        private void SetupBuyButton()
        {
            int buyPackCount = StoreItem.FirstCreditedItem.Quantity;
            Cost cost = StoreItem.Cost;
            // The badge shows the cost quantity as text; for example, a cost of 25 shows "25".
            _buyButtonBadgeLabel.SafeSetTextOrDeactivate(cost.Quantity.ToString());

            // The commodity key of the cost picks the sprite name through
            // UISettings.CommoditySprites.
            string commoditySpriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(cost.CommodityKey);
            _buyCommoditySprite.SafeSetSpriteOrDeactivate(commoditySpriteName);
        }

        private void OnActionButtonPressed()
        {
            // Opens the store on the gachas tab with the banner entry context, then records the
            // gacha store opening for analytics.
            StoreManager.Instance.OpenStore(StoreEnterInfo.StoreEnterContext.StoreBanner, StoreSettings.StoreTabCategory.Gachas);
            AnalyticsService.Instance.TrackCraftingGachaStoreOpen(CraftingGachaContext.Store);
        }

        private void OnBuyButtonPressed()
        {
            Purchase();
        }

        private void Purchase()
        {
            // Purchase-started is raised before the service call, so listeners see it even when
            // the purchase then fails.
            RaisePurchaseStarted();

            // These analytics contexts are set before the request. LastGameTransactionContext is
            // cleared in the callback whatever the result.
            AnalyticsService.Instance.LastTransactionContext = TransactionInfo.TransactionContext.Store;
            AnalyticsService.Instance.LastGameTransactionContext = GameTransactionContext.Storefront;
            AnalyticsService.Instance.LastStoreOpenningContext = StoreEnterInfo.StoreEnterContext.CraftingGachasStore;

            CraftingGachaService.Instance.PurchaseGacha(StoreItem, (TorneVik.Common.Error error, StoreListingSku sku, System.Collections.Generic.List<InventoryAdjustmentDto> adjustments) =>
            {
                AnalyticsService.Instance.LastGameTransactionContext = null;

                // Only a null error counts as success. On failure nothing else happens after the
                // context is cleared.
                if (error == null)
                {
                    RaisePurchaseMade();
                    PlayGachaPackOpeningAnimation(StoreItem, adjustments);
                }
            });
        }

        private void PlayGachaPackOpeningAnimation(CraftingGachaBannerStoreListing gachaBannerStoreListing, System.Collections.Generic.List<InventoryAdjustmentDto> adjustments)
        {
            // The trailing false is passed as needShowBuyAgainButton to the manager's
            // banner-listing overload.
            CraftingGachaManager.Instance.PlayGachaPackOpeningAnimation(gachaBannerStoreListing, adjustments, (bool needPurchaseAgain) =>
            {
                if (this.IsInvalidOrDestroyed())    // it may come when this cell is popped from navigation stack
                {
                    return;
                }

                if (needPurchaseAgain)
                {
                    // Calling Purchase again repeats the whole flow, including purchase-started,
                    // the analytics context and the service call.
                    Purchase();
                }
            }, false);
        }
        #endregion
    }
}
