/*
 * Holds a fixed price in the player's local currency: a currency code, a display string and a
 * numeric amount. It is built either from explicit values or by copying them from a purchasing
 * product.
 */
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class LocalizedPrice
    {
        /// <summary>
        /// StoreListingSku uses this constructor when it derives a price for the original listing
        /// of a sale item.
        /// </summary>
        public LocalizedPrice(string currencyCode, string formattedPrice, double priceInLocalCurrency)
        {
            CurrencyCode = currencyCode;
            FormattedPrice = formattedPrice;
            PriceInLocalCurrency = priceInLocalCurrency;
        }

        public LocalizedPrice(IProduct product)
        {
            CurrencyCode = product.CurrencyCode;
            FormattedPrice = product.FormattedPrice;
            // The product's amount is cast to double here to match the stored property type.
            PriceInLocalCurrency = (double)product.PriceInLocalCurrency;
        }

        public string CurrencyCode { get; private set; }

        public string FormattedPrice { get; private set; }

        public double PriceInLocalCurrency { get; private set; }
    }
}
