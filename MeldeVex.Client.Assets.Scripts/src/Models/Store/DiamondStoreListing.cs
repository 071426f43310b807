/*
 * Wraps a store listing shown in the diamond store and reads its icon, subtitle, banner text and
 * tier strings from the listing's display details by key. The public constructor that takes a
 * storefront listing fixes the context to "DiamondStore". A protected constructor lets subclasses
 * supply their own context while reusing these getters.
 */
using System;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class DiamondStoreListing : StoreListingSku
    {
        /// <summary>
        /// Protected so that derived listings, such as the fallback banner listing, can keep these
        /// display getters under a different storefront context.
        /// </summary>
        protected DiamondStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, string storeFrontContext, int purchaseCountLeft, DateTime? expiry = null)
            : base(storeFrontStoreListingSkuDto, storeFrontContext, purchaseCountLeft, expiry)
        {
        }

        public DiamondStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, int purchaseCountLeft = 0, DateTime? expiry = null)
            : this(storeFrontStoreListingSkuDto, "DiamondStore", purchaseCountLeft, expiry)
        {
        }

        /// <summary>
        /// Builds from a bare listing with no storefront wrapper, so no storefront listing name or
        /// purchase count is set. The discountedListing argument lets the base derive a local
        /// price.
        /// </summary>
        public DiamondStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null, StoreListingSku discountedListing = null)
            : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        #region DisplayDetailsItems
        /// <summary>
        /// Each getter below returns whatever the display details hold under its key. What a
        /// missing key gives depends on the data object's lookup.
        /// </summary>
        public string IconName
        {
            get
            {
                return GetDisplayDetailsItem("Icon");
            }
        }

        public string Subtitle
        {
            get
            {
                return GetDisplayDetailsItem("Subtitle");
            }
        }

        public string BannerText
        {
            get
            {
                return GetDisplayDetailsItem("BannerText");
            }
        }

        public string Tier
        {
            get
            {
                return GetDisplayDetailsItem("Tier");
            }
        }
        #endregion
    }
}
