/*
 * Fallback marquee banner listing that reuses DiamondStoreListing's display getters under the
 * context "StoreFallBackBanner". It adds a title from the display details and a banner URL from
 * store configuration, keyed by listing name.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class StoreFallBackListing : DiamondStoreListing
    {
        public StoreFallBackListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, int purchaseCountLeft = 0, DateTime? expiry = null)
            : base(storeFrontStoreListingSkuDto, "StoreFallBackBanner", purchaseCountLeft, expiry)
        {
        }

        public string Title
        {
            get
            {
                return GetDisplayDetailsItem("Title");
            }
        }

        public string BannerUrl
        {
            get
            {
                return StoreConfigurations.Marquee.GetFallBackBannerImageUrl(Name);
            }
        }
    }    
}
