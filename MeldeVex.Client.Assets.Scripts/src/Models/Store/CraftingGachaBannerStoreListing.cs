/*
 * Store listing for a crafting gacha banner. Its title, text and icon come from the listing's
 * display details, while the banner image, direct-purchase switch and action label come from store
 * configuration.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class CraftingGachaBannerStoreListing : StoreListingSku
    {
        /// <summary>
        /// Fixes the storefront context to "CraftingGachaBanner" and passes 0 in the base slot that
        /// CraftingGachaStoreListing fills with its purchaseCountLeft.
        /// </summary>
        public CraftingGachaBannerStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto) : base(
            storeFrontStoreListingSkuDto, "CraftingGachaBanner", 0)
        {
        }

        public CraftingGachaBannerStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext,
            DateTime? expiry = null, StoreListingSku discountedListing = null)
            : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        public string Title
        {
            get { return GetDisplayDetailsItem("Title"); }
        }

        public string Description
        {
            get { return GetDisplayDetailsItem("BannerText"); }
        }

        public string BannerUrl
        {
            get
            {
                var bannerUrl = StoreConfigurations.Crafting.Gacha.StoreBannerImageUrl(Name);
                // An empty or null per-listing URL, looked up by Name, falls back to the game-wide
                // default banner image.
                return string.IsNullOrEmpty(bannerUrl) ? GameConfigurations.Crafting.Gacha.DefaultStoreBannerImageUrl : bannerUrl;
            }
        }

        public string IconName
        {
            get { return GetDisplayDetailsItem("Icon"); }
        }

        public bool IsDirectBuyItemEnabled
        {
            get { return StoreConfigurations.Crafting.Gacha.StoreBannerDirectPurchase; }
        }

        public string ActionButtonLabel
        {
            get { return StoreConfigurations.Crafting.Gacha.StoreBannerActionLabel; }
        }
    }
}
