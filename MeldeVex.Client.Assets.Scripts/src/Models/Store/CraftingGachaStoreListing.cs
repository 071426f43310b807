/*
 * Store listing for a crafting gacha item. It is built either from a storefront listing with a
 * remaining purchase count, or from a listing SKU with a caller-chosen context and an optional
 * discounted listing. Its display strings come from display details by key.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class CraftingGachaStoreListing : StoreListingSku
    {
        /// <summary>
        /// This overload always uses the "CraftingGachaStore" storefront context.
        /// </summary>
        public CraftingGachaStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, int purchaseCountLeft, DateTime? expiry = null)
            : base(storeFrontStoreListingSkuDto, "CraftingGachaStore", purchaseCountLeft, expiry)
        {
        }

        public CraftingGachaStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null,
            StoreListingSku discountedListing = null) : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        public string IconName
        {
            get { return GetDisplayDetailsItem("Icon"); }
        }

        public string Title
        {
            get { return GetDisplayDetailsItem("Title"); }
        }

        public string Subtitle
        {
            get { return GetDisplayDetailsItem("Subtitle"); }
        }

        public string BannerText
        {
            get { return GetDisplayDetailsItem("BannerText"); }
        }

        public bool IsNewItem
        {
            // Reads the "IsNewItem" metadata flag, passing false as the default.
            get { return GetMetaDataBool("IsNewItem", false); }
        }
    }
}
