/*
 * Classifies achievement metrics by exact, case-sensitive string comparison against fixed stat
 * names; the Achievement overloads just forward the achievement's Metric to the string overloads,
 * so both forms always agree.
 */
using MeldeVex.Common.Models.Achievements;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class AchievementExtensions
    {
        public static bool IsWatchIncentAd(this Achievement achievement)
        {
            return achievement.Metric.IsWatchIncentAd();
        }

        /// <summary>
        /// Ordinal equality, so a null metric returns false rather than throwing; a null
        /// Achievement in the other overload would throw on the Metric access.
        /// </summary>
        public static bool IsWatchIncentAd(this string metric)
        {
            return metric == "stats.WatchIncentAd";
        }

        public static bool IsMatchOfTheDay(this Achievement achievement)
        {
            return achievement.Metric.IsMatchOfTheDay();
        }

        public static bool IsMatchOfTheDay(this string metric)
        {
            return metric == "stats.TurnBased.MatchOfTheDay";
        }

        public static bool IsTournamentMoney(this string metric)
        {
            return metric == "stats.TournamentMoney";
        }
    }
}
