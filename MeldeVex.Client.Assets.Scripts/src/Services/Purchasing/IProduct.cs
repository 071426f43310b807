/*
 * Store product data: SKU, currency code, display-ready price string, and the numeric price as a
 * decimal in local currency.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing {
  public interface IProduct {
    string Sku { get; }
    string CurrencyCode { get; }
    string FormattedPrice { get; }
    decimal PriceInLocalCurrency { get; }
  }
}
