/*
 * Counts down to a season end date and formats the remaining time in three bands. Under 24 hours
 * it shows hh:mm:ss, under 7 days a day count, and otherwise a week count. Each form follows an
 * optional "Season ends in: " prefix, and units are upper-cased by default.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsTimer : DateTimeTimerModel
    {
        #region Private Fields and Constants

        private const int HoursToToggleTimerDisplay = 24;
        private const int DaysToToggleTimerDisplay = 7;

        private string _formattedTimePrefix;

        #endregion

        #region Constructor

        public WorldTourLeaderboardsTimer(DateTime endDate, bool needFormattedTimePrefix=false, bool needToCapitalizeTimeUnits=true) : base(" : ")
        {
            // Replaces the separator passed to the base constructor; the hh:mm:ss format uses this
            // value.
            Deliminator = ":";

            Start(endDate);
            HighestTimeUnitToDisplay = TimeUnit.Hour;

            if(needFormattedTimePrefix)
            {
                // Left null otherwise; string.Format renders a null argument as empty, so no
                // prefix appears.
                _formattedTimePrefix = "Season ends in: ";
            }
            NeedToCapitalizeTimeUnits = needToCapitalizeTimeUnits;
        }

        #endregion

        #region Properties

        bool NeedToCapitalizeTimeUnits { get; set; }

        public override string FormattedTimePrefix
        {
            get
            {
                return _formattedTimePrefix;
            }
        }

        #endregion
        #region Methods

        public override string FormattedTimeRemaining()
        {
            // Example: 5 h 3 min 9 s gives "05:03:09".
            if (TimeRemaining.TotalHours < HoursToToggleTimerDisplay)
            {
                return string.Format("{0}{2:00}{1}{3:00}{1}{4:00}", FormattedTimePrefix, Deliminator, TimeRemaining.Hours, TimeRemaining.Minutes, TimeRemaining.Seconds);
            }
            else if (TimeRemaining.TotalDays < DaysToToggleTimerDisplay)
            {
                // Adds one to the day count: 1 day 2 hours shows "2 DAYS".
                return string.Format("{0}{1} {2}", FormattedTimePrefix, TimeRemaining.Days+1, DaysSuffix);
            }

            // Whole weeks plus one: 10.5 days gives (int)1.5 + 1 = 2 weeks, and exactly 7 days
            // also gives 2.
            var weeksRemaining = (int)(TimeRemaining.TotalDays / DaysToToggleTimerDisplay) + 1;
            return string.Format("{0}{1} {2}", FormattedTimePrefix, weeksRemaining, WeeksSuffix);
        }

        private string DaysSuffix { get { return PrepareSuffix("Days"); } }
        private string WeeksSuffix { get { return PrepareSuffix("Weeks"); } }

        private string PrepareSuffix(string suffix)
        {
            return NeedToCapitalizeTimeUnits ? suffix.ToUpper() : suffix;
        }

        #endregion
    }
}
