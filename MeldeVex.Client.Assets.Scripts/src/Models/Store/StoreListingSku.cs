/*
 * Turns a listing data object into the client model of a store item: its cost, credited items,
 * purchase limit, expiry and display data. The constructor recursively builds linked listings that
 * share the context and expiry: a fallback, the original pre-sale listing and a secondary pack.
 * The local-currency price is assigned from outside on the sale listing. Its setter then derives
 * the original listing's price by scaling it by the ratio of the two costs.
 * NotifyPurchasedInternal lowers the remaining purchase count, and CanBePurchased combines the
 * limit and expiry checks.
 */
using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Extensions;
using TorneVik.Common;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class StoreListingSku
    {
        private readonly StoreListingSkuDto _storeListingSkuDto;

        /// <summary>
        /// Throws ArgumentException for a null data object or a null or empty context. The debit
        /// must hold at least one adjustment, because First() is used for the cost and throws on an
        /// empty list.
        /// </summary>
        protected StoreListingSku(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null, StoreListingSku discountedListing = null)
        {
            if (storeListingSkuDto == null)
            {
                throw new ArgumentException("StoreListingSkuDto can't be null");
            }

            if (storeFrontContext.NullOrEmpty())
            {
                throw new ArgumentException("StoreFrontContext can't be null or empty");
            }

            _storeListingSkuDto = storeListingSkuDto;
            // Linked listings are plain StoreListingSku objects, not the subclass type, and get no
            // purchase count or storefront listing name.
            FallbackListing = _storeListingSkuDto.FallbackListing == null ? null : new StoreListingSku(_storeListingSkuDto.FallbackListing, storeFrontContext, expiry);
            // This listing's LocalizedPrice is still null at this point, so the original's price
            // setup returns at once. It runs again when LocalizedPrice is assigned here.
            OriginalListing = _storeListingSkuDto.OriginalListing == null ? null : new StoreListingSku(_storeListingSkuDto.OriginalListing, storeFrontContext, expiry, discountedListing: this);
            SecondaryListingSku = _storeListingSkuDto.SecondaryListing == null ? null : new StoreListingSku(_storeListingSkuDto.SecondaryListing, storeFrontContext, expiry);

            StoreFrontContext = storeFrontContext;
            Cost = new Cost(_storeListingSkuDto.Debit.Adjustments.First());
            Expiry = expiry;
            // Must run after Cost is set, because the derived price is scaled by Cost.Quantity.
            SetupLocalizedPrice(discountedListing: discountedListing);
        }

        /// <summary>
        /// The storefront object must not be null, because its StoreListing is read before the
        /// checks in the protected constructor run.
        /// </summary>
        public StoreListingSku(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, string storeFrontContext, int purchaseCountLeft = 0, DateTime? expiry = null)
            : this(storeFrontStoreListingSkuDto.StoreListing, storeFrontContext, expiry)
        {
            StoreFrontListingName = storeFrontStoreListingSkuDto.Name;
            PurchaseCountLeft = purchaseCountLeft;
        }

        /// <summary>
        /// Does nothing if this listing already has a price, or if the discounted listing has no
        /// price yet. The first derived price is kept, so later changes to the sale price are not
        /// passed on.
        /// </summary>
        private void SetupLocalizedPrice(StoreListingSku discountedListing = null)
        {
            if (LocalizedPrice != null || discountedListing == null || discountedListing.LocalizedPrice == null)
            {
                return;
            }

            // A zero sale cost is skipped to avoid dividing by zero, which leaves this price null.
            if (discountedListing.Cost.Quantity != 0)
            {
                // For example, a sale price of 4.99 at cost 499 with an original cost of 999 gives
                // 4.99 * 999 / 499 = 9.99.
                var priceInLocalCurrency = (decimal)discountedListing.LocalizedPrice.PriceInLocalCurrency * Cost.Quantity / discountedListing.Cost.Quantity;

                // Any currency code other than "USD" is formatted with the euro symbol type.
                var formattedPrice = priceInLocalCurrency.CurrencyFormat(true, discountedListing.LocalizedPrice.CurrencyCode == "USD" ?
                    CurrencySymbolType.DollarSign : CurrencySymbolType.EuroSymbol);

                LocalizedPrice = new LocalizedPrice(discountedListing.LocalizedPrice.CurrencyCode, formattedPrice, (double)priceInLocalCurrency);
            }    
        }        

        public string StoreFrontContext { get; private set; }
        public string IapSku { get { return _storeListingSkuDto.IapSku; } }
        public string Name { get { return _storeListingSkuDto.Name; } }
        public string StoreFrontListingName { get; private set; }
        public StoreListingSku FallbackListing { get; private set; }
        public StoreListingSku OriginalListing { get; private set; }
        public StoreListingSku SecondaryListingSku { get; private set; }
        public bool IsOnSale { get { return OriginalListing != null; } }
        public bool IsPackAvailable { get { return SecondaryListingSku != null; } }
        public Cost Cost { get; private set; }
        public bool IsDenominationUSP { get { return Cost.CommodityKey == "USP"; } }
        public bool HasPurchaseLimit { get { return _storeListingSkuDto.PurchaseLimitPerCustomer.HasValue; } }
        public int PurchaseCountLeft { get; private set; }
        /// <summary>
        /// With a limit set, a count of zero or below blocks purchase. Because the count defaults
        /// to 0, a limited listing built without a count shows as exceeded.
        /// </summary>
        public bool IsPurchaseLimitExceeded { get { return HasPurchaseLimit && PurchaseCountLeft <= 0; } }
        private LocalizedPrice _localizedPrice;
        public LocalizedPrice LocalizedPrice
        {
            get { return _localizedPrice; }
            set
            {
                _localizedPrice = value;
                // The original listing derives its local price once this listing has one.
                if (OriginalListing != null)
                {
                    OriginalListing.SetupLocalizedPrice(discountedListing: this);
                }
            }
        }
        public List<LineItemAdjustmentDto> CreditedItems { get { return _storeListingSkuDto.Credit.Adjustments; } }
        /// <summary>
        /// Throws if the credit list is empty.
        /// </summary>
        public LineItemAdjustmentDto FirstCreditedItem { get { return CreditedItems[0]; } }
        public DateTime? Expiry { get; private set; }
        /// <summary>
        /// Expiry is compared with DateTime.UtcNow, so it is expected in UTC.
        /// </summary>
        public bool IsExpired { get { return Expiry.HasValue && Expiry.Value < DateTime.UtcNow; } }

        public int DiscountPercentage
        {
            get
            {
                if (OriginalListing == null)
                {
                    return 0;
                }

                var originalQty = OriginalListing.Cost.Quantity;
                var currentQty = Cost.Quantity;
                
                // For example, an original cost of 1000 and a current cost of 750 give (1 - 0.75)
                // * 100 = 25. The cast to int drops any fraction.
                var discountRatio = (int) ((1f - ((float) currentQty / originalQty)) * 100);
                return discountRatio;
            }
        }

        public virtual bool CanBePurchased
        {
            get
            {
                if (IsPurchaseLimitExceeded)
                {
                    return false;
                }

                if (IsExpired)
                {
                    return false;
                }                

                return true;                
            }
        }
        
        /// <summary>
        /// The count has no lower bound and can go negative, which IsPurchaseLimitExceeded still
        /// treats as exceeded.
        /// </summary>
        internal void NotifyPurchasedInternal()
        {
            PurchaseCountLeft--;
        }

        public LineItemAdjustmentDto FindCreditedItem(string commodityKey)
        {
            // Returns the first matching item, or null when none matches.
            return CreditedItems.Find((item) => item.CommodityKey == commodityKey);
        }

        /// <summary>
        /// Non-USP costs are shown as a commodity quantity. USP costs show the localized price when
        /// one is set. Otherwise the quantity is read as hundredths of a dollar, so 499 shows as
        /// 4.99 with a dollar sign.
        /// </summary>
        public string GetDisplayPriceFormatted(bool needAbbreviate = true)
        {
            if (!IsDenominationUSP)
            {
                return Extensions.CymetecExtensions.StringExtensions.GetDisplayQuantity(Cost.CommodityKey, Cost.Quantity, needAbbreviate);
            }

            if (LocalizedPrice != null)
            {
                return LocalizedPrice.FormattedPrice;
            }

            return ((decimal)Cost.Quantity / 100).CurrencyFormat(needAbbreviate, CurrencySymbolType.DollarSign);
        }

        public string GetDisplayDetailsItem(string key)
        {
            return _storeListingSkuDto.GetDisplayDetailsItem(key);
        }

        public bool GetMetaDataBool(string key, bool defaultValue)
        {
            return _storeListingSkuDto.GetMetaDataBool(key, defaultValue);
        }

        public int GetMetaDataInt(string key, int defaultValue = -1)
        {
            return _storeListingSkuDto.GetMetaDataInt(key, defaultValue);
        }

        public override string ToString()
        {
            return string.Format("[name: {0}, iapSku: {1}, LocalizedPrice: {2}]", Name, IapSku, LocalizedPrice != null ? LocalizedPrice.FormattedPrice : "null");
        }
    }
}
