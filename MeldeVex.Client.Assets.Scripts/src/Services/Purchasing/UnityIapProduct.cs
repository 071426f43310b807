/*
 * Wraps a Unity IAP product as an IProduct, holding its store id as Sku along with its ISO
 * currency code, its localized price string and its decimal local price.
 */
using UnityEngine.Purchasing;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class UnityIapProduct : IProduct
    {
        /// <summary>
        /// Constructor for a Unity Iap product.
        /// </summary>
        /// <param name="item">Product from the Unity submitted items.</param>
        public UnityIapProduct(Product item)
        {
            // The store id doubles as Sku; UnityIapStoreManager registers each listing's IapSku as
            // this id.
            this.Sku = item.definition.id;
            this.CurrencyCode = item.metadata.isoCurrencyCode;
            this.FormattedPrice = item.metadata.localizedPriceString;
            this.PriceInLocalCurrency = item.metadata.localizedPrice;
        }

        /// <summary>
        /// Builds a product from values given directly, without a Unity Product, filling the same
        /// four properties that the other constructor reads from item metadata.
        /// </summary>
        public UnityIapProduct(string sku, string currencyCode, string formattedPrice, decimal priceInLocalCurrency)
        {
            this.Sku = sku;
            this.CurrencyCode = currencyCode;
            this.FormattedPrice = formattedPrice;
            this.PriceInLocalCurrency = priceInLocalCurrency;
        }

        public string Sku { get; private set; }
        public string CurrencyCode { get; private set; }
        public string FormattedPrice { get; private set; }
        public decimal PriceInLocalCurrency { get; private set; }
    }
}
