/*
 * Counts down to a season's end date and renders the remaining time as a rounded-up count of days,
 * or of hours once less than a day remains.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Models.WorldTourLeague;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsDaysLeftTimer : DateTimeTimerModel
    {
        public WorldTourLeaderboardsDaysLeftTimer(WorldTourLeagueSeason season)
            : base(" : ")
        {
            WoFDebug.Assert(season != null, "WorldTourLeaderboardsDaysLeftTimer cannot be set because WorldTourLeagueSeason is null");
            Start(season.EndDate);
        }

        public override string FormattedTimeRemaining()
        {
            // Days and hours are rounded up by adding one. So 2 days 5 hours gives "3 days", and 0
            // days 4 hours 10 minutes gives "5 hours". With under one hour left the result is an
            // empty string.
            if(TimeRemaining.Days > 0)
            {
                var time = TimeRemaining.Days+1; // ceil function is messy
                var unit = WorldTourLeaderboardsConstants.WorldTourLeaderboardsUI.TimerUnitDayStringPlural.ToLower();
                return String.Format("{0} {1}", time, unit);
            }
            else if (TimeRemaining.Hours > 0)
            {
                var time = TimeRemaining.Hours + 1;
                var unit = WorldTourLeaderboardsConstants.WorldTourLeaderboardsUI.TimerUnitHourStringPlural;
                return String.Format("{0} {1}", time, unit);
            }
            return string.Empty;
        }
    }
}
