/*
 * Reduces a tournament player's results to a single score, with the rule chosen by tournament
 * type.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    using System;
    using MeldeVex.Common.Models.Tournaments;
    using TorneVik.Common;

    public static class WheelTournamentPlayerExtensions
    {
        public static long GetTotalScore(this WheelTournamentPlayer player, TournamentType type)
        {
            long totalScore;
            // Daily and TimeAttack take the best single score, starting from 0. Empty or
            // all-negative Scores give 0, and Scores {120, 340, 90} give 340.
            switch (type)
            {
                case TournamentType.Daily:
                case TournamentType.TimeAttack:
                    totalScore = 0;
                    foreach (long score in player.Scores)
                    {
                        totalScore = Math.Max(score, totalScore);
                    }

                    return totalScore;
                case TournamentType.Premium:
                    // Premium uses the cumulative score and reads null as 0. Any other type scores
                    // 0.
                    return (int)(player.CumulativeScore ?? 0);
                default:
                    return 0;
            }
        }
    }
}
