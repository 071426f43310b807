/*
 * Fills a store marquee banner cell from a fallback listing, setting title, subtitle, new and old
 * prices, a discount badge, the quantity and commodity name of the first credited item, and a
 * subscription bonus amount. Init does all the filling in one pass and registers the buy button,
 * whose handler passes the stored listing to the inherited PurchaseStoreItem. BannerUrl and
 * Background override base-class members for the banner image.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public class StoreFallBackBannerCell : StoreMarqueeCell
	{
		[SerializeField] private UITexture _background;
		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private GameObject _discountContainer;
		[SerializeField] private UILabel _discountLabel;
		[SerializeField] private UILabel _priceOldLabel;
		[SerializeField] private UILabel _priceNewLabel;
		[SerializeField] private UIButton _buyButton;
		[SerializeField] private UILabel _contentsQuantityLabel;
		[SerializeField] private UILabel _commodityNameLabel;
		[SerializeField] private UILabel _subtitleLabel;
        [SerializeField] private UIWidget _subscriptionBonusContainer;
		[SerializeField] private UILabel _subscriptionBonusLabel;

        #region Public methods
		/// <summary>
		/// StoreItem is assigned before the price and discount properties are read, because
		/// OldPriceText and DiscountText both read it.
		/// </summary>
		internal void Init( StoreFallBackListing storeItem )
		{
			_buyButton.RegisterOnClickDelegate( OnBuyButtonPressed );

			StoreItem = storeItem;

			Title = StoreItem.Title;
			NewPrice = StoreItem.GetDisplayPriceFormatted( true );
			// OldPriceText is null when the listing has no original listing to compare against.
			OldPrice = OldPriceText;
			Discount = DiscountText;
			Subtitle = StoreItem.Subtitle;

            // The quantity shown, the commodity name and the subscription bonus all come from the
            // first credited item only.
            LineItemAdjustmentDto firstCreditedItem = storeItem.FirstCreditedItem;
            ContentsQuantity = firstCreditedItem.GetDisplayQuantity();
            // The quantity is passed so the commodity text can depend on the amount; the result is
            // upper-cased.
            CommodityName = firstCreditedItem.CommodityKey.GetDisplayTextForCommodityKey(firstCreditedItem.Quantity).ToUpper();

            this.SetSubscriptionBonusLabel(StoreItem.FirstCreditedItem.Quantity);
		}   
        #endregion
               
        #region Properties
		private StoreFallBackListing StoreItem { get; set; }

		private string OldPriceText
		{
			get { return StoreItem.OriginalListing == null ? null : StoreItem.OriginalListing.GetDisplayPriceFormatted( true ); }
		}

		private string DiscountText
		{
			get
			{
				int discountPercent = StoreItem.DiscountPercentage;

				// Zero yields an empty string, which makes the Discount setter hide the container;
				// 25 yields "25% \noff!", split over two lines.
				return discountPercent == 0 ? string.Empty : string.Format( "{0}% \noff!", discountPercent );
			}
		}
        
        /// <summary>
        /// The bonus uses integer division, so it truncates: 10 percent of 55 gives 550 / 100 = 5,
        /// and 15 percent of 5 gives 75 / 100 = 0, shown as "+0". A bonus of zero or less hides the
        /// container.
        /// </summary>
        private void SetSubscriptionBonusLabel(int quantity)
        {
            int bonusPercent = Singleton<SubscriptionsService>.Instance.ActiveSubscriptionBonusPercent;
            if (bonusPercent > 0)
            {
                _subscriptionBonusContainer.SafeSetActive(true);
                _subscriptionBonusLabel.SafeSetText(string.Format("+{0}", bonusPercent * quantity / 100));
            }
            else
            {
                _subscriptionBonusContainer.SafeSetActive(false);
            }
        }
        #endregion
        
        #region View setters
		private string Title { set { _titleLabel.SafeSetText( value ); } }

		/// <summary>
		/// A null or empty value hides the discount container; any other value shows it and sets
		/// the label.
		/// </summary>
		private string Discount { set
		{
            if (string.IsNullOrEmpty(value))
            {
                _discountContainer.SafeDeactivate();
            }
            else
            {
                _discountContainer.SafeActivate();
                _discountLabel.SafeSetText(value);
            }
		} }

		private string ContentsQuantity { set { _contentsQuantityLabel.SafeSetText( value ); } }
		private string CommodityName { set { _commodityNameLabel.SafeSetText( value ); } }
		private string Subtitle { set { _subtitleLabel.SafeSetText( value ); } }
		private string OldPrice { set { _priceOldLabel.SafeSetTextOrDeactivate( value ); } }
		private string NewPrice { set { _priceNewLabel.SafeSetTextOrDeactivate( value ); } }
		protected override Texture2D Background { set { _background.SafeSetTexture( value ); } }

		/// <summary>
		/// Returns null before Init has assigned a listing.
		/// </summary>
		protected override string BannerUrl { get { return StoreItem == null ? null : StoreItem.BannerUrl; } }
        #endregion

        #region Delegates
		protected void OnBuyButtonPressed()
		{
			PurchaseStoreItem( StoreItem );
		}   
        #endregion
	}
}
