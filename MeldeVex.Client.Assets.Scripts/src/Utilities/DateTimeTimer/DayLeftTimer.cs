using System;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;


namespace MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer
{
    /// <summary>
    /// Shows HH : MM : SS below the hour threshold, and whole days with a pluralized unit at or
    /// above it.
    /// </summary>
    public class DayLeftTimer : DateTimeTimerModel
    {
        private const int HoursInDay = 24;

        /// <param name="hoursToToggleDisplay">
        /// Number of hours to toggle display. 
        /// </param>
        /// <param name="prefix">Optional: Attaches a prefix like 'Starts in:' </param>
        /// <param name="postfix">Optional: Attaches a postfix like 'After this: all falls apart'</param>
        /// <param name="deliminator">The delimiter for the formatted display, Default: ' : ' </param>
        /// <param name="needToCapitalizeTimeUnits"> Sort of like a style/formatting modifier. For games where text UI is all uppercase, it is needed. Default is false.</param>
        public DayLeftTimer(int hoursToToggleDisplay = HoursInDay,
            string prefix = null, string postfix = null,
            string deliminator = " : ", bool needToCapitalizeTimeUnits = false) : base(deliminator)
        {
            // Below 24 hours the day form is never reached, so the threshold is expected to be at
            // least one day.
            WoFDebug.Assert(hoursToToggleDisplay >= HoursInDay , "You will get 0 days!!");
            
            HoursToToggleDisplay = hoursToToggleDisplay;
            Deliminator = deliminator;
            Prefix = prefix;
            Postfix = postfix;
            NeedToCapitalizeTimeUnits = needToCapitalizeTimeUnits;
        }

        private int HoursToToggleDisplay { get; set; }
        protected string Prefix { get; set; }
        protected string Postfix { get; set; }
        protected bool NeedToCapitalizeTimeUnits { get; set; }

        /// <summary>
        ///   A formatted string of the timeRemaining
        /// </summary>
        public override string FormattedTimeRemaining()
        {
            // Total hours are printed, so this can exceed 24. With a 72-hour threshold, 50h 3m 4s
            // shows "50 : 03 : 04".
            if (TimeRemaining.TotalHours < HoursToToggleDisplay)
            {
                return String.Format("{0}{2:00}{1}{3:00}{1}{4:00}{5}", Prefix, Deliminator,
                    (int) TimeRemaining.TotalHours, TimeRemaining.Minutes, TimeRemaining.Seconds, Postfix);
            }

            // Days is truncated, so 2 days 23 hours reads as "2 days".
            string timeUnit = "day".Pluralize(TimeRemaining.Days, "days");
            if (NeedToCapitalizeTimeUnits)
            {
                timeUnit = timeUnit.ToUpper();
            }
            return string.Format("{0}{1} {2}{3}",
                 Prefix, TimeRemaining.Days, timeUnit, Postfix);
        }
    }
}
