/*
 * String helpers for display text and version numbers, plus tests on commodity keys for inventory
 * and store code. The commodity members work in three ways: prefix checks against CommodityKeys
 * constants, exact-key checks, and InventoryService lookups for a commodity's category or name.
 * GetDisplayQuantity combines them: it turns a key into a symbol type and a money-or-plain choice,
 * then passes the amount to CurrencyFormat. CompareAndroidOSVersionTo parses both sides with
 * TryParseVersion before it compares any part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MeldeVex.Common.Constants;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The word for a count of one, else the plural (the word with an "s" when none is given).
        /// </summary>
        public static string Pluralize(this string word, int count, string plural = null)
        {
            // ?? binds tighter than ?:, so the fallback applies to every count except 1. Counts of
            // 0 or -2 also give the plural, and "Box" with no plural given becomes "Boxs".
            return count == 1 ? word : plural ?? word + "s";
        }

        public static string FormatText(this string format, params object[] args)
        {
            // Uses string.Format rules, so a placeholder with no matching argument throws
            // FormatException.
            return string.Format(format, args);
        }

        /// <summary>
        /// "WorldTourMap" gives "world_tour_map": an underscore before every capital that follows
        /// another character, then lower case.
        /// </summary>
        public static string ToLowerWithUnderscore(this string text)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                // The check on the previous character stops doubled separators: "Tour_Map" gives
                // "tour_map", not "tour__map". A run of capitals splits at each letter, so
                // "HTTPCode" gives "h_t_t_p_code".
                if (i > 0 && char.IsUpper(text[i]) && text[i - 1] != '_')
                {
                    builder.Append('_');
                }
                builder.Append(char.ToLowerInvariant(text[i]));
            }
            return builder.ToString();
        }

        public static string Truncate(this string text, int maxLength)
        {
            // A null text comes back as null. A negative maxLength with a non-null text reaches
            // Substring, which throws ArgumentOutOfRangeException.
            return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        public static string AddQuotes(this string text)
        {
            return "\"" + text + "\"";
        }

        public static string TrimPrefix(this string text, string prefix)
        {
            // Removes the prefix once only: "aab" with prefix "a" gives "ab". StartsWith(string)
            // compares using the current culture.
            return text.StartsWith(prefix) ? text.Substring(prefix.Length) : text;
        }

        public static bool ContainsAny(this string text, params string[] values)
        {
            // Returns false when no values are given; each value is an ordinal substring test.
            return values.Any(text.Contains);
        }

        public static string Join<T>(this IEnumerable<T> items, string separator)
        {
            // string.Join calls ToString on each item and writes null items as empty.
            return string.Join(separator, items);
        }

        /// <summary>
        /// Empty for null, else the value formatted with the given provider.
        /// </summary>
        public static string SafeToString(this object value, IFormatProvider provider)
        {
            return Convert.ToString(value, provider);
        }

        public static string Repeat(this string text, int count)
        {
            // "ab" with count 3 gives "ababab". A zero or negative count gives an empty string
            // before Enumerable.Repeat can throw on a negative count.
            return count <= 0 ? string.Empty : string.Concat(Enumerable.Repeat(text, count));
        }

        /// <summary>
        /// Lower-case hex of the MD5 of the UTF-8 bytes.
        /// </summary>
        public static string CalculateMd5Hash(this string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                // Each of the 16 hash bytes becomes two hex digits, so the result is always 32
                // characters.
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Compares dotted version numbers part by part ("4.4.2" is below "4.4.4"; missing parts
        /// count as 0). Null when either cannot be read.
        /// </summary>
        public static int? CompareAndroidOSVersionTo(this string version, string otherVersion)
        {
            int[] parts, otherParts;
            if (!TryParseVersion(version, out parts) || !TryParseVersion(otherVersion, out otherParts))
            {
                return null;
            }
            // Missing parts count as 0, so "4.4" and "4.4.0" compare equal. The first part that
            // differs decides: "5.0" against "4.9.9" stops at 5 versus 4 and returns 1.
            for (int i = 0; i < Math.Max(parts.Length, otherParts.Length); i++)
            {
                int part = i < parts.Length ? parts[i] : 0;
                int otherPart = i < otherParts.Length ? otherParts[i] : 0;
                if (part != otherPart)
                {
                    return part.CompareTo(otherPart);
                }
            }
            return 0;
        }

        private static bool TryParseVersion(string version, out int[] parts)
        {
            parts = null;
            if (string.IsNullOrEmpty(version))
            {
                return false;
            }
            // An empty part fails int.TryParse, so "4..2" or a trailing dot makes the whole
            // version unreadable.
            string[] texts = version.Split('.');
            parts = new int[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                if (!int.TryParse(texts[i], out parts[i]))
                {
                    return false;
                }
            }
            return true;
        }

        #region Commodity keys

        public static bool IsCommodityKeyVanityFrame(this string commodityKey)
        {
            // In these prefix tests a null key gives false instead of throwing.
            return commodityKey != null && commodityKey.StartsWith(CommodityKeys.VanityFrames);
        }

        public static bool IsCommodityKeyCollectibles(this string commodityKey)
        {
            return commodityKey != null && commodityKey.StartsWith(CommodityKeys.Collectibles);
        }

        public static bool IsCommodityKeyLetter(this string commodityKey)
        {
            return commodityKey != null && commodityKey.StartsWith(CommodityKeys.Letter);
        }

        public static bool IsCommodityKeyGacha(this string commodityKey)
        {
            return commodityKey != null && commodityKey.StartsWith(CommodityKeys.Gacha);
        }

        public static bool IsCommodityKeyGiftBox(this string commodityKey)
        {
            return commodityKey != null && commodityKey.StartsWith(CommodityKeys.GiftBoxPrefix);
        }

        /// <summary>
        /// The plain counted commodities that have a commodity sprite; EnergyCap_11 is not one.
        /// </summary>
        public static bool IsCommodityKeyCommodity(this string commodityKey)
        {
            return commodityKey.IsCommodityKeyCurrency() || commodityKey == CommodityKeys.XP || commodityKey == CommodityKeys.Hint;
        }

        public static bool IsCommodityKeyBuff(this string commodityKey)
        {
            // An unknown key finds no commodity, and the null category then compares unequal, so
            // the result is false.
            return Services.Inventory.InventoryService.Instance.FindCommodity(commodityKey)?.CategoryKey == CommodityKeys.CategoryKeys.Buffs;
        }

        /// <summary>
        /// The catalogue name of the commodity, pluralized for the quantity ("Ticket" for 1, "Tickets" for 3).
        /// </summary>
        public static string GetDisplayTextForCommodityKey(this string commodityKey, int quantity = 1)
        {
            // An unknown key falls back to the key text itself, which is pluralized the same way.
            return (Services.Inventory.InventoryService.Instance.FindCommodity(commodityKey)?.Name ?? commodityKey).Pluralize(quantity);
        }

        /// <summary>
        /// The quantity as the commodity shows it: money with its symbol and two decimals when
        /// abbreviated ("$2.5M"), other commodities plain ("1,200").
        /// </summary>
        public static string GetDisplayQuantity(this string commodityKey, int quantity, bool needAbbreviate = false)
        {
            return ((decimal)quantity).CurrencyFormat(needAbbreviate, commodityKey.GetCurrencySymbolTypeForCommodityKey(), commodityKey.IsCommodityKeyMoneyFormat() ? 2 : 1);
        }

        public static bool IsCommodityKeyDollarSign(this string commodityKey)
        {
            return commodityKey == CommodityKeys.Dollars;
        }

        /// <summary>
        /// Amounts shown as money: cash and the head-to-head currency.
        /// </summary>
        public static bool IsCommodityKeyMoneyFormat(this string commodityKey)
        {
            return commodityKey == CommodityKeys.Dollars || commodityKey == CommodityKeys.H2HCurrency;
        }

        public static bool IsCommodityKeyCurrency(this string commodityKey)
        {
            // Four keys count as currency here; IsCommodityKeyCommodity adds XP and Hint on top of
            // these.
            return commodityKey == CommodityKeys.Dollars || commodityKey == CommodityKeys.Diamonds ||
                   commodityKey == CommodityKeys.Tickets || commodityKey == CommodityKeys.H2HCurrency;
        }

        public static CurrencySymbolType GetCurrencySymbolTypeForCommodityKey(this string commodityKey)
        {
            if (commodityKey == CommodityKeys.Dollars)
            {
                return CurrencySymbolType.DollarSign;
            }
            if (commodityKey == CommodityKeys.H2HCurrency)
            {
                return CurrencySymbolType.H2HCurrency;
            }
            // EuroSymbol is never chosen here; every key except cash and the head-to-head currency
            // gets None.
            return CurrencySymbolType.None;
        }

        #endregion
    }
}
