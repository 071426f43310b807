/*
 * UserStats stamped with a day computed by shifting UTC back a fixed eight hours. Valid is true
 * only while that shifted calendar day is still the current one.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserDailyStats : UserStats
    {
        [ProtoMember(1)]
        public DateTime Date { get; set; }

        public UserDailyStats()
        {
            Date = ConvertToPst(DateTime.UtcNow).Date;
        }

        public bool Valid
        {
            get
            {
                var todayPst = ConvertToPst(DateTime.UtcNow).Date;
                return this.Date == todayPst;
            }
        }

        /// <summary>
        /// For example, 05:00 UTC becomes 21:00 of the previous day.
        /// </summary>
        private static DateTime ConvertToPst(DateTime utc)
        {
            return utc.Subtract(TimeSpan.FromHours(8));
        }
    }
}
