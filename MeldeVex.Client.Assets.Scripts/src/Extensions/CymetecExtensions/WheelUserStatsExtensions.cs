/*
 * Adds three named stats into one total.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    using MeldeVex.Common.Models.Stats;

    public static class WheelUserStatsExtensions
    {
        public static int GetTotalShow(this WheelUserStats stats)
        {
            WoFDebug.Assert(stats != null, "Stats is null");

            // Each stat is cast to int before adding, so 4, 10 and 3 give 17.
            return (int)stats.GetStat("TurnBased.Play") +
                   (int)stats.GetStat("ShowsCompleted") +
                   (int)stats.GetStat("TournamentPuzzleCompleted");
        }
    }
}
