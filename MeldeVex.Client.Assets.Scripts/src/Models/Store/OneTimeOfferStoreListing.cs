/*
 * Models a one-time offer listing. Its popup description comes from the display details and its
 * popup image URL from game configuration, keyed by listing name. The storefront constructor
 * asserts that the context is one of the two one-time offer contexts.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class OneTimeOfferStoreListing : StoreListingSku
    {
        public OneTimeOfferStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, string storeFrontContext, int purchaseCountLeft = 0)
            : base(storeFrontStoreListingSkuDto, storeFrontContext, purchaseCountLeft)
        {
            // The context must be either "GiftBoxOneTimeOffer" or "HintsOneTimeOffer". Any other
            // value fails the debug assertion, and the message names the context it got.
            WoFDebug.AssertFormatted(storeFrontContext == "GiftBoxOneTimeOffer" || storeFrontContext == "HintsOneTimeOffer",
              "OneTimeOfferStoreListing can't be created with StoreFront context \"{0}\"", storeFrontContext);
        }

        public OneTimeOfferStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null, StoreListingSku discountedListing = null)
            : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        public string PopupDescription
        {
            get
            {
                return GetDisplayDetailsItem("PopupDescription");
            }
        }

        public string PopupImageUrl
        {
            get
            {
                // The lookup key is Name, the listing's own name, not the storefront listing name.
                return GameConfigurations.OneTimeOffers.PopupImageUrl(Name);
            }
        }
    }
}
