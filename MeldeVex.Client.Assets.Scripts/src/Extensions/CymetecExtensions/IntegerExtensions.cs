using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class IntegerExtensions
    {
        /// <summary>
        /// Widens to long and defers, so int and long ranks always format the same way.
        /// </summary>
        public static string RankFormat(this int rank, bool uppercase = false)
        {
            return LongExtensions.LongExtensions.RankFormat(rank, uppercase);
        }

        public static string RankSuffix(this int rank, bool uppercase = false)
        {
            return LongExtensions.LongExtensions.RankSuffix(rank, uppercase);
        }

        /// <summary>
        /// "N0" adds group separators and no decimals, e.g. 12500 becomes "12,500" under a culture
        /// that groups with commas.
        /// </summary>
        public static string PrizeQuantityFormat(this Prize prize)
        {
            return prize.Quantity.ToString("N0");
        }

        /// <summary>
        /// Formats plain integers into a dollar format
        /// </summary>
        public static string CurrencyFormat(this int num, DecimalExtensions.CurrencyFormatSettings settings)
        {
            return CurrencyFormat(num, settings.CurrencyFormatLength, settings.CurrencySymbolType, settings.DisplayZero, settings.Decimals, settings.ForceDisplayDecimal, settings.UseCurrencyGroupSeparator, settings.ExpandToFitLabel);
        }

        /// <summary>
        /// The decimal CurrencyFormat for a whole number (no symbol unless one is given).
        /// </summary>
        public static string CurrencyFormat(this int num, bool needAbbreviate = false, CurrencySymbolType symbolType = CurrencySymbolType.None, int decimals = 2, bool forceDisplayDecimal = false, bool useCurrencyGroupSeparator = true)
        {
            return ((decimal)num).CurrencyFormat(needAbbreviate, symbolType, decimals, forceDisplayDecimal, useCurrencyGroupSeparator);
        }

        /// <summary>
        /// Formats a currency into a dollar format with the specified bounds
        /// </summary>
        public static string CurrencyFormat(this int amount, DecimalExtensions.CurrencyFormatLength length, CurrencySymbolType symbolType = CurrencySymbolType.DollarSign, bool displayZero = true, int decimals = 2, bool forceDisplayDecimal = false, bool useCurrencyGroupSeparator = true, UILabel expandToFitLabel = null)
        {
            // Converted to decimal so whole ints share the decimal formatting path, including its
            // decimals and abbreviation rules.
            return ((decimal)amount).CurrencyFormatForDecimal(length, symbolType, displayZero, decimals, forceDisplayDecimal, useCurrencyGroupSeparator, expandToFitLabel);
        }

        /// <summary>
        /// Returns a representation of the value with a cap to prevent strings like 8n+ /w a minimal perf hit
        /// </summary>
        public static string ToStringWithCap(this int value, int cap)
        {
            // Values equal to the cap print as is; only larger ones collapse, e.g. cap 99 turns
            // 150 into "99+".
            return (value > cap) ? cap + "+" : value.ToString();
        }
    }
}
