/*
 * Counts down to a season's end date and formats the remaining days, hours and minutes as
 * two-digit fields joined by the base class's Deliminator.
 */
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Models.WorldTourLeague;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsClockTimer : DateTimeTimerModel
    {
        public WorldTourLeaderboardsClockTimer (WorldTourLeagueSeason season)
            : base (" : ")
        {
            WoFDebug.Assert (season != null, "WorldTourLeaderboardsClockTimer cannot be set because WorldTourLeagueSeason is null");
            Start (season.EndDate);
        }

        public override string FormattedTimeRemaining ()
        {
            // Argument 0 is the delimiter, and 1 to 3 are padded to two digits. So 1 day, 2 hours
            // and 5 minutes gives "01", "02" and "05" joined by it.
            return string.Format (
                WorldTourLeaderboardsConstants.WorldTourLeaderboardsUI.TimerPopupClockTextFormat,
                Deliminator, TimeRemaining.Days, TimeRemaining.Hours, TimeRemaining.Minutes);
        }
    }
}
