/*
 * Daily version of WheelUserStats whose Date is set at construction to the current day in UTC-8.
 * Valid checks whether that date is still today by the same clock.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Stats
{
    [ProtoContract]
    public class WheelUserDailyStats : WheelUserStats
    {
        public WheelUserDailyStats()
            : base()
        {
            Date = ConvertToPst(DateTime.UtcNow).Date;
        }

        [ProtoMember(1)]
        public DateTime Date { get; set;}

        public bool Valid
        {
            get
            {
                var current = ConvertToPst(DateTime.UtcNow).Date;
                return Date == current;
            }
        }

        /// <summary>
        /// Uses a fixed 8-hour offset with no daylight saving; for example, 05:00 UTC maps to 21:00
        /// of the previous day.
        /// </summary>
        private static DateTime ConvertToPst(DateTime utc)
        {
            // ConvertTimeBySystemTimeZoneId isn't supported, so we're doing this the manual way.
            return utc.Subtract(TimeSpan.FromHours(8));
        }
    }
}
