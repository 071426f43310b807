/*
 * Formats decimal amounts as currency strings with an optional symbol, thousands grouping and an M
 * or K abbreviation. CurrencyFormat and the settings overload both funnel into the full
 * CurrencyFormatForDecimal overload, which builds an en-US number format on each pass and formats
 * with the C specifier. When a valid label is supplied, the whole amount is tried first and kept
 * if it fits the label's width; otherwise the abbreviated form is returned.
 */
using System.Globalization;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Unlisted symbol types, None included, map to an empty string, so no symbol is printed.
        /// </summary>
        public static string GetStringForCurrencySymbol(this CurrencySymbolType symbolType)
        {
            switch (symbolType)
            {
                case CurrencySymbolType.DollarSign:
                    return "$";
                case CurrencySymbolType.H2HCurrency:
                    return "~";
                case CurrencySymbolType.EuroSymbol:
                    return "\u20AC";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Carries the same options as the long overload's parameters; its symbol default is
        /// DollarSign, while CurrencyFormat defaults to None.
        /// </summary>
        public class CurrencyFormatSettings
        {
            public CurrencyFormatSettings(CurrencyFormatLength length, CurrencySymbolType symbolType = CurrencySymbolType.DollarSign, bool displayZero = true, int decimals = 2, bool forceDisplayDecimal = false, bool useCurrencyGroupSeparator = true, UILabel expandToFitLabel = null)
            {
                CurrencyFormatLength = length;
                CurrencySymbolType = symbolType;
                DisplayZero = displayZero;
                Decimals = decimals;
                ForceDisplayDecimal = forceDisplayDecimal;
                UseCurrencyGroupSeparator = useCurrencyGroupSeparator;
                ExpandToFitLabel = expandToFitLabel;
            }

            public CurrencyFormatLength CurrencyFormatLength { get; set; }
            public CurrencySymbolType CurrencySymbolType { get; set; }
            public bool DisplayZero { get; set; }
            public int Decimals { get; set; }
            public bool ForceDisplayDecimal { get; set; }
            public bool UseCurrencyGroupSeparator { get; set; }
            public UILabel ExpandToFitLabel { get; set; }
        }

        public enum CurrencyFormatLength
        {
            Short,
            Medium,
            Long
        }

        ///<summary>Returns a decimal type in currency formatting.
        /// 
        /// Use case: presenting a user with a large Cash balance that they don't intend to read the exact value</summary>
        /// <param name="needAbbreviate">Whether or not the M abbreviation may be included in output</param>
        public static string CurrencyFormat(this decimal num, bool needAbbreviate = false,
            CurrencySymbolType symbolType = CurrencySymbolType.None, int decimals = 2,
            bool forceDisplayDecimal = false, bool useCurrencyGroupSeparator = true)
        {
            // Always displays zero and never passes a label, so formatting takes a single pass;
            // needAbbreviate selects Medium, which allows M, instead of Long.
            return num.CurrencyFormatForDecimal(needAbbreviate
                ? CurrencyFormatLength.Medium
                : CurrencyFormatLength.Long, symbolType, true, decimals, forceDisplayDecimal, useCurrencyGroupSeparator);
        }

        public static string CurrencyFormatForDecimal(this decimal num, CurrencyFormatSettings settings)
        {
            return num.CurrencyFormatForDecimal(settings.CurrencyFormatLength, settings.CurrencySymbolType, settings.DisplayZero, settings.Decimals, settings.ForceDisplayDecimal, settings.UseCurrencyGroupSeparator, settings.ExpandToFitLabel);
        }

        public static string CurrencyFormatForDecimal(this decimal amount, CurrencyFormatLength length, CurrencySymbolType symbolType = CurrencySymbolType.DollarSign,
            bool displayZero = true, int decimals = 2, bool forceDisplayDecimal = false, bool useCurrencyGroupSeparator = true, UILabel expandToFitLabel = null)
        {
            if (!displayZero && amount == 0m)
            {
                return string.Empty;
            }

            var currencyAbbreviation = string.Empty;
            var amountToFormat = amount;

            var formattedString = string.Empty;

            // There are two passes only when the label can be measured: the first formats the
            // whole amount without decimals, and the last applies the abbreviation and decimal
            // rules.
            var numberOfAbbreviationsToCheck = expandToFitLabel.IsInvalidOrDestroyed() ? 1 : 2;

            // Computed once from the requested decimals, before any pass sets decimals to 0.
            var roundingMath = (decimal) Mathf.Pow(10, decimals);

            for (int i = 0; i < numberOfAbbreviationsToCheck; i++)
            {
                var shouldFormatString = i == numberOfAbbreviationsToCheck - 1;

                #region Abbreviations

                if (shouldFormatString)
                {
                    // The thresholds test the original amount: Medium or Short abbreviate from one
                    // million as M, only Short abbreviates from ten thousand as K, and an amount
                    // that is not abbreviated drops its decimals unless forceDisplayDecimal is
                    // set.
                    if (length <= CurrencyFormatLength.Medium && amount >= 1000000m)
                    {
                        amountToFormat = amountToFormat / 1000000m;
                        currencyAbbreviation = "M";
                    }
                    else if (length == CurrencyFormatLength.Short && amount >= 10000m)
                    {
                        amountToFormat = amountToFormat / 1000m;
                        currencyAbbreviation = "K";
                    }
                    else
                    {
                        decimals = forceDisplayDecimal ? decimals : 0;
                    }
                }
                #endregion

                // Decimals are dropped when the amount divided by 10 to the power of decimals is
                // whole; for 2,500,000 at Medium with 2 decimals and a dollar sign, 2.5 / 100 is
                // not whole, so the result is $2.50M.
                if (shouldFormatString && amountToFormat / roundingMath == (int)(amountToFormat / roundingMath))
                {
                    decimals = 0;
                }

                // Passing false ignores user overrides of the en-US settings, and the separators
                // and symbol are then set explicitly.
                var cultureInfo = new CultureInfo("en-US", false);
                cultureInfo.NumberFormat.CurrencyDecimalDigits = shouldFormatString ? decimals : 0;
                cultureInfo.NumberFormat.CurrencyDecimalSeparator = ".";
                cultureInfo.NumberFormat.CurrencyGroupSeparator = useCurrencyGroupSeparator ? "," : string.Empty; // Group every 3 digits in whole portion of number
                cultureInfo.NumberFormat.CurrencySymbol = symbolType.GetStringForCurrencySymbol();

                formattedString = string.Format("{0}{1}", amountToFormat.ToString("C", cultureInfo.NumberFormat), currencyAbbreviation);

                // The label is loaded into NGUIText before measuring, and a string narrower than
                // the label is returned at once; otherwise the next pass runs, and after the last
                // pass its string is returned even if it is still too wide.
                if (expandToFitLabel.IsInvalidOrDestroyed() == false)
                {
                    expandToFitLabel.UpdateNGUIText();
                    Vector3 textSize = NGUIText.CalculatePrintedSize(formattedString);
                    if (textSize.x < expandToFitLabel.width)
                    {
                        return formattedString;
                    }
                }

            }

            return formattedString;
        }
    }
}
