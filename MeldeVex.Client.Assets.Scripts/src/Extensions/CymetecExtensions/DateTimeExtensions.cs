/*
 * String conversion and comparison helpers for DateTime values. Serialization writes the
 * round-trip "O" pattern, and deserialization parses with RoundtripKind so the Kind survives,
 * returning null on a format error. The display helpers produce a relative age such as "3 days" or
 * a short label that switches between time, Yesterday, Tomorrow, weekday name and short date.
 */
using System;
using System.Globalization;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class DateTimeExtensions
    {
        public static string SerializeDateTime(this DateTime datetime)
        {
            return datetime.ToString("O");
        }

        /// <summary>
        /// Only FormatException is caught; it is logged and turned into null.
        /// </summary>
        public static DateTime? DeserializeDateTime(this string datetime)
        {
            try
            {
                return DateTime.Parse(datetime, CultureInfo.InvariantCulture,
                    DateTimeStyles.RoundtripKind);
            }
            catch (FormatException exc)
            {
                WoFDebug.LogException(exc);
                return null;
            }
        }

        /// <summary>
        /// Measures against DateTime.UtcNow and truncates each unit: 90 minutes gives "1 hour" and
        /// 20 days gives "2 weeks". Spans of 14 to 29 days use weeks, and a future time yields a
        /// negative span that reads as "just now".
        /// </summary>
        public static string FormattedTimeSince(this DateTime datetime)
        {
            TimeSpan span = DateTime.UtcNow - datetime;
            if (span.TotalMinutes < 1)
            {
                return "just now";
            }

            if (span.TotalHours < 1)
            {
                int minutes = (int)(span.TotalMinutes);
                return minutes == 1 ? "1 minute" : string.Format("{0} minutes", minutes);
            }

            if (span.TotalDays < 1)
            {
                int hours = (int)(span.TotalHours);
                return hours == 1 ? "1 hour" : string.Format("{0} hours", hours);
            }

            if (span.TotalDays < 14)
            {
                int days = (int)(span.TotalDays);
                return days == 1 ? "1 day" : string.Format("{0} days", days);
            }

            if (span.TotalDays < 30)
            {
                int weeks = (int)(span.TotalDays / 7);
                return weeks == 1 ? "1 week" : string.Format("{0} weeks", weeks);
            }

            if (span.TotalDays < 365)
            {
                int months = (int)(span.TotalDays / 30);
                return months == 1 ? "1 month" : string.Format("{0} months", months);
            }

            else
            {
                int years = (int)(span.TotalDays / 365);
                return years == 1 ? "1 year" : string.Format("{0} years", years);
            }
        }

        public static string ToShortDateTimeString(this DateTime dateTime)
        {
            // Today is taken in the same Kind as the input, so UTC values are not compared with
            // the local date.
            DateTime today = dateTime.Kind == DateTimeKind.Utc ? DateTime.UtcNow.Date : DateTime.Today;
            DateTime otherDate = dateTime.Date;

            if (otherDate == today)
            {
                return dateTime.ToShortTimeString();
            }

            if (otherDate == today.AddDays(-1))
            {
                return "Yesterday";
            }

            if (otherDate == today.AddDays(1))
            {
                return "Tomorrow";
            }

            if (IsSameWeek(dateTime, today))
            {
                return dateTime.DayOfWeek.ToString();
            }

            return dateTime.ToShortDateString();
        }

        /// <summary>
        /// Moves each date back to its Sunday, since DayOfWeek counts Sunday as 0, and compares
        /// those dates, so weeks run from Sunday to Saturday.
        /// </summary>
        public static bool IsSameWeek(this DateTime lhsDateTime, DateTime rhsDateTime)
        {
            return lhsDateTime.AddDays(-(int) lhsDateTime.DayOfWeek).Date == rhsDateTime.AddDays(-(int) rhsDateTime.DayOfWeek).Date;
        }

        /// <summary>
        /// A null side counts as DateTime.MinValue, so two nulls compare equal and null sorts
        /// before any value.
        /// </summary>
        public static int CompareTo(this DateTime? lhsDateTime, DateTime? rhsDateTime)
        {
            var minValue = DateTime.MinValue;
            return DateTime.Compare(lhsDateTime.HasValue ? lhsDateTime.Value : minValue, rhsDateTime.HasValue ? rhsDateTime.Value : minValue);
        }
    }
}
