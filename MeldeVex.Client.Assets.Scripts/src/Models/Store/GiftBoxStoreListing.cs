/*
 * Represents a gift box that can be bought. When built from a storefront listing, its context is
 * fixed to "PurchaseableGiftBoxes". It exposes an icon, title, subtitle, banner text and a
 * new-item flag, all read from the listing's display details.
 */
using System;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class GiftBoxStoreListing : StoreListingSku
    {
        public GiftBoxStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, int purchaseCountLeft = 0, DateTime? expiry = null) : 
            base(storeFrontStoreListingSkuDto, "PurchaseableGiftBoxes", purchaseCountLeft, expiry)
        {
        }

        /// <summary>
        /// Used when the listing data comes without a storefront wrapper, so the caller chooses the
        /// context.
        /// </summary>
        public GiftBoxStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null, StoreListingSku discountedListing = null)
            : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        #region DisplayDetailsItems
        public string IconName
        {
            get
            {
                return GetDisplayDetailsItem("Icon");
            }
        }

        public string Title
        {
            get
            {
                return GetDisplayDetailsItem("Title");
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

        public bool IsNewItem
        {
            get
            {
                bool isNewItem = false;
                // TryParse leaves isNewItem false when the entry is missing, null or anything
                // other than "true" or "false" (matched without regard to case). Any unreadable
                // value therefore shows as not new.
                bool.TryParse(GetDisplayDetailsItem("IsNewItem"), out isNewItem);
                return isNewItem;
            }
        }
        #endregion
    }    
}
