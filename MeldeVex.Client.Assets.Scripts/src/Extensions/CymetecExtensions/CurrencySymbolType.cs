/*
 * Money symbol kinds: None 0, then DollarSign 1, H2HCurrency 2, EuroSymbol 3.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public enum CurrencySymbolType
    {
        None = 0,
        DollarSign,
        H2HCurrency,
        EuroSymbol
    }
}
