/*
 * Extension methods for DateTime and TimeSpan cover comparisons with the current UTC time,
 * conversion to and from Unix-style epoch counts against CommonConstants.UnixEpoch, Pacific-time
 * conversion, human-readable relative-time phrases, and rounding down to interval boundaries.
 * HumanTimeDifference chooses between HumanTimeRemaining and HumanTimeElapsed, and
 * AlignWithMidnight builds on Truncate.
 */
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts to UTC before comparing, so an Unspecified value is treated as local time.
        /// </summary>
        public static bool IsFuture(this DateTime datetime)
        {
            return datetime.ToUniversalTime() > DateTime.UtcNow;
        }

        public static bool IsPast(this DateTime datetime)
        {
            return datetime.ToUniversalTime() < DateTime.UtcNow;
        }
        
        /// <summary>
        /// True only when the tick counts match exactly, so it holds just for an instant identical
        /// to the clock reading.
        /// </summary>
        public static bool IsNow(this DateTime datetime)
        {
            return datetime.ToUniversalTime() == DateTime.UtcNow;
        }

        public static bool IsNear(this DateTime datetime, DateTime other, TimeSpan? ts = null)
        {
            // The default tolerance is one second, and the bound is inclusive: values exactly 1 s
            // apart count as near.
            var distance = ts ?? new TimeSpan(0, 0, 0, 1);
            return Math.Abs((datetime - other).TotalSeconds) <= distance.TotalSeconds;
        }

        public static bool IsNear(this TimeSpan timeSpan, TimeSpan other, TimeSpan delta)
        {
            // Both bounds are exclusive, so a zero delta always returns false; with other = 10 s
            // and delta = 2 s, 12 s is not near but 11.9 s is.
            return timeSpan > (other - delta) && timeSpan < (other + delta);
        }

        public static long Epoch(this DateTime date)
        {
            var utc = date;
            // Values of any Kind other than Utc, including Unspecified, are converted as if they
            // were local time.
            if (date.Kind != DateTimeKind.Utc)
            {
                utc = date.ToUniversalTime();
            }

            // Instants at or before the epoch constant return 0 rather than a negative count.
            if (utc.ToUniversalTime() <= CommonConstants.UnixEpoch)
            {
                return 0;
            }

            // The cast drops any fraction, so 1.9 s past the epoch gives 1.
            return (long)(utc - CommonConstants.UnixEpoch).TotalSeconds;
        }

        public static long EpochMs(this DateTime date)
        {
            var utc = date;
            if (date.Kind != DateTimeKind.Utc)
            {
                utc = date.ToUniversalTime();
            }

            if (utc.ToUniversalTime() <= CommonConstants.UnixEpoch)
            {
                return 0;
            }

            return (long)(utc - CommonConstants.UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Unlike Epoch, this neither converts Kind nor clamps, and returns fractional and negative
        /// seconds.
        /// </summary>
        public static double ToEpochSeconds(this DateTime value)
            => (value - CommonConstants.UnixEpoch).TotalSeconds;

        public static DateTime ToDateTime(this long epoch)
        {
            return CommonConstants.UnixEpoch.AddSeconds(epoch);
        }

        public static string PrettyDaysAgo(this DateTime datetime)
        {
            // The input is subtracted from UtcNow without conversion, so it must already be UTC.
            var timeSpan = (DateTime.UtcNow - datetime);

            if (timeSpan.TotalDays < 1)
                return "less than 1 day";
            if (timeSpan.TotalDays < 2)
                return "1 day";
            if (timeSpan.TotalDays < 14)
                return Math.Floor(timeSpan.TotalDays) + " days";

            return Math.Floor(timeSpan.TotalDays / 7) + " weeks";
        }

        public static DateTime UtcToPst(this DateTime utc)
        {
            // If the system has no zone with this id, the lookup throws.
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(utc, "Pacific Standard Time");
        }

        public static DateTime PstToUtc(this DateTime pst)
        {
            // A Utc value is returned unchanged, and anything else is read as Pacific time.
            if (pst.Kind == DateTimeKind.Utc)
            {
                return pst;
            }
            return TimeZoneInfo.ConvertTimeToUtc(pst, TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time"));
        }

        public static string HumanTimeDifference(this DateTime now, DateTime then)
        {
            // Equal instants go to HumanTimeElapsed.
            return then > now ? HumanTimeRemaining(now, then) : HumanTimeElapsed(now, then);
        }

        public static string HumanTimeElapsed(this DateTime start, DateTime theDate)
        {
            var dictionary = new Dictionary<long, string>();
            dictionary.Add(60L, "{0} seconds ago");
            dictionary.Add(120L, "a minute ago");
            dictionary.Add(2700L, "{0} minutes ago");
            dictionary.Add(7200L, "an hour ago");
            dictionary.Add(86400L, "{0} hours ago");
            dictionary.Add(172800L, "Yesterday");
            dictionary.Add(2592000L, "{0} days ago");
            dictionary.Add(31536000L, "{0} months ago");
            dictionary.Add(long.MaxValue, "{0} years ago");

            // Whole seconds from theDate up to start; integer division truncates toward zero.
            var elapsed = (start.Ticks - theDate.Ticks) / TimeSpan.TicksPerSecond;

            // Keys are added smallest first, and the loop returns at the first threshold above the
            // elapsed seconds; for example, 90 s falls under 120 and gives "a minute ago", and
            // 3000 s gives "an hour ago".
            foreach (var threshold in dictionary.Keys)
            {
                if (elapsed < threshold)
                {
                    var ts = new TimeSpan(DateTime.UtcNow.Ticks - theDate.Ticks);
                    var value = dictionary[threshold];
                    // Picks the largest nonzero unit, with years as 365-day and months as 30-day
                    // blocks; a span of 400 days gives 1. Templates without {0} ignore this
                    // number.
                    var returnValue = (ts.Days >= 365 ? ts.Days / 365 : (ts.Days >= 30 ? ts.Days / 30 : (ts.Days > 0 ? ts.Days : (ts.Hours > 0 ? ts.Hours : (ts.Minutes > 0 ? ts.Minutes : (ts.Seconds > 0 ? ts.Seconds : 0))))));
                    return String.Format(value, returnValue.ToString());
                }
            }

            return String.Empty;
        }

        public static string HumanTimeRemaining(this DateTime start, DateTime theDate)
        {
            var dictionary = new Dictionary<long, string>();
            // Anything under one second, including a negative difference, reads as "now".
            dictionary.Add(1L, "now");
            dictionary.Add(60L, "in {0} seconds");
            dictionary.Add(120L, "in one minute");
            dictionary.Add(2700L, "in {0} minutes");
            dictionary.Add(7200L, "in one hour");
            dictionary.Add(86400L, "in {0} hours");
            dictionary.Add(172800L, "Tomorrow");
            dictionary.Add(2592000L, "in {0} days");
            dictionary.Add(31536000L, "in {0} months");
            dictionary.Add(long.MaxValue, "in {0} years");

            var elapsed = (theDate.Ticks - start.Ticks) / TimeSpan.TicksPerSecond;

            foreach (var threshold in dictionary.Keys)
            {
                if (elapsed < threshold)
                {
                    var ts = new TimeSpan(theDate.Ticks - DateTime.UtcNow.Ticks);
                    var value = dictionary[threshold];
                    var returnValue = (ts.Days >= 365 ? ts.Days / 365 : (ts.Days >= 30 ? ts.Days / 30 : (ts.Days > 0 ? ts.Days : (ts.Hours > 0 ? ts.Hours : (ts.Minutes > 0 ? ts.Minutes : (ts.Seconds > 0 ? ts.Seconds : 0))))));
                    return String.Format(value, returnValue.ToString());
                }
            }

            return String.Empty;
        }

        public static DateTime Truncate(this DateTime dt, TimeSpan ts)
        {
            if (ts == TimeSpan.Zero)
                return dt;

            // Removes the remainder of ticks counted from year 1, so 10:47:30 truncated to 15
            // minutes becomes 10:45:00. A zero span returns early because it would divide by zero.
            return dt.AddTicks(-(dt.Ticks % ts.Ticks));
        }

        public static DateTime AlignWithMidnight(this DateTime dt, TimeSpan ts)
        {
            if (ts == TimeSpan.Zero) return dt;

            var midnight = dt.Truncate(TimeSpan.FromDays(1));

            // One day is 86,400,000 ms, which fits in an int.
            var diff = (int)(dt - midnight).TotalMilliseconds;
            // For 10:47 and a 15-minute span, 38,820,000 / 900,000 = 43.13, which truncates to 43
            // and gives 10:45.
            var mod = (int)(diff / ts.TotalMilliseconds);

            return midnight.AddMilliseconds(mod * ts.TotalMilliseconds);
        }
    }
}
