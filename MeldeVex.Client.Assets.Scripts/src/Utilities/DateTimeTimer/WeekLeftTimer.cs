using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;


namespace MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer
{
    /// <summary>
    /// Adds a weeks display on top of DayLeftTimer, with the same hour threshold below it.
    /// </summary>
    public class WeekLeftTimer : DayLeftTimer
    {
        const int DaysInWeek = 7;

        /// <param name="daysToToggleDisplay">
        /// Number of days to toggle display.
        /// </param>
        /// <param name="hoursToToggleDisplay">
        /// Number of hours to toggle display. 
        /// </param>
        /// <param name="prefix">Optional: Attaches a prefix like 'Starts in:' </param>
        /// <param name="postfix">Optional: Attaches a postfix like 'After this: all falls apart'</param>
        /// <param name="deliminator">The delimiter for formatted display. default is ' : '</param>
        /// <param name="needToCapitalizeTimeUnits"> Sort of like a style/formatting modifier. For games where text UI is all uppercase, it is needed. Default is false.</param>
        public WeekLeftTimer(int daysToToggleDisplay = 10, int hoursToToggleDisplay = 72,
            string prefix = null, string postfix = null, string deliminator = " : ", bool needToCapitalizeTimeUnits = false) :
            base(hoursToToggleDisplay, prefix, postfix, deliminator, needToCapitalizeTimeUnits)
        {
            // Below a seven-day threshold the weeks count could be zero.
            WoFDebug.Assert(daysToToggleDisplay >= DaysInWeek, "You will get 0 weeks!!");

            DaysToToggleDisplay = daysToToggleDisplay;
        }

        private int DaysToToggleDisplay { get; set; }

        /// <summary>
        ///   A formatted string of the timeRemaining
        /// </summary>
        public override string FormattedTimeRemaining()
        {
            //Check if timeRemaining is more than specified days
            if (TimeRemaining.TotalDays >= DaysToToggleDisplay)
            {
                // This is integer division. With the default 10-day threshold, 10 to 13 days show
                // "1 week" and 14 days show "2 weeks".
                int weeksRemaining = TimeRemaining.Days / DaysInWeek; // floor of result
                string timeUnit = "week".Pluralize(weeksRemaining, "weeks");
                if (NeedToCapitalizeTimeUnits)
                {
                    timeUnit = timeUnit.ToUpper();
                }
                return string.Format("{0}{1} {2}{3}", Prefix, weeksRemaining, timeUnit,
                    Postfix);
            }
            // Between the hour threshold and the day threshold, the days form from DayLeftTimer is
            // shown.
            return base.FormattedTimeRemaining();
        }
    }
}
