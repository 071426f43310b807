namespace MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions
{
    using System.Runtime.InteropServices;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

    public static class LongExtensions
    {
        // Rank Extensions
        // formats numbers into 1st 2nd 3rd 4th 11th 12th 13th 22nd etc
        public static string RankFormat(this long rank, bool uppercase = false)
        {
            return rank + rank.RankSuffix(uppercase);
        }

        // gets only the suffix
        public static string RankSuffix(this long rank, bool uppercase = false)
        {
            // 11, 12 and 13 take "th" even though they end in 1 to 3. For example 112 gives "th"
            // and 122 gives "nd". For negative ranks % gives negative values, so they always get
            // "th".
            long mod100 = rank % 100;
            if (mod100 == 11 || mod100 == 12 || mod100 == 13) {
                return uppercase ? "TH" : "th";
            }
            long mod10 = rank % 10;
            switch (mod10) {
                case 1: return uppercase ? "ST" : "st";
                case 2: return uppercase ? "ND" : "nd";
                case 3: return uppercase ? "RD" : "rd";
                default : return uppercase ? "TH" : "th";
            }
        }

        /// <summary>
        /// Convert a long value into a string that represents a currency amount.
        /// <para>Note that we don't use the decimal extension because while longs can be cast into decimals implicitly, 
        /// the reverse is not true, meaning that you wouldn't be able to call the extension method on a long.</para>
        /// </summary>
        public static string CurrencyFormatForLong(this long num, DecimalExtensions.CurrencyFormatSettings settings)
        {
            return num.CurrencyFormatForLong(settings.CurrencyFormatLength, settings.CurrencySymbolType, settings.DisplayZero, settings.Decimals, settings.ForceDisplayDecimal, settings.UseCurrencyGroupSeparator);
        }

        /// <summary>
        /// Convert a long value into a string that represents a currency amount.
        /// <para>Note that we don't use the decimal extension because while longs can be cast into decimals implicitly, 
        /// the reverse is not true, meaning that you wouldn't be able to call the extension method on a long.</para>
        /// </summary>
        public static string CurrencyFormatForLong(this long amount, DecimalExtensions.CurrencyFormatLength length, [Optional, DefaultParameterValue(CurrencySymbolType.DollarSign)] CurrencySymbolType symbol, bool displayZero = true, int decimals = 2, bool forceDisplayDecimal = false, bool useCurrencyGroupSeparator = true)
        {
            // Widening long to decimal is exact, so no digits are lost before formatting.
            return ((decimal)amount).CurrencyFormatForDecimal(length, symbol, displayZero, decimals, forceDisplayDecimal, useCurrencyGroupSeparator);
        }
    }
}
