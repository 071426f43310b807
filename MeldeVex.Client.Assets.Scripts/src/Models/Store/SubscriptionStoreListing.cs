/*
 * Subscription listing whose constructors pass straight to the base with a context chosen by the
 * caller. It adds a store banner URL from store configuration keyed by listing name, and a title
 * and badge text from the display details.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class SubscriptionStoreListing : StoreListingSku
    {
        public SubscriptionStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null, StoreListingSku discountedListing = null)
            : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        public SubscriptionStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, string storeFrontContext, int purchaseCountLeft = 0, DateTime? expiry = null)
            : base(storeFrontStoreListingSkuDto, storeFrontContext, purchaseCountLeft, expiry)
        {
        }

        public string StoreBannerImageUrl
        {
            get
            {
                return StoreConfigurations.Subscriptions.StoreBannerImageUrl(Name);
            }
        }

        #region DisplayDetailsItems
        public string Title
        {
            get
            {
                return GetDisplayDetailsItem("Title");
            }
        }

        /// <summary>
        /// Reads the "BannerText" key, the same key other listings expose as BannerText.
        /// </summary>
        public string BannerBadgeText
        {
            get
            {
                return GetDisplayDetailsItem("BannerText");
            }
        }
        #endregion
    }
}
