/*
 * Holds string constants for achievement metric names: a level-gate metric at top level and, in
 * the nested Show class, show-scoped metrics whose values repeat their constant names.
 */
namespace MeldeVex.Common.Models.Achievements
{
    public class AchievementMetrics
    {
        public const string LevelGate = "server.LevelGate";

        /// <summary>
        /// Related names differ only by a numeric or K suffix, such as GuessLetter3K, GuessLetter6K
        /// and GuessLetter10K, and each is its own separate metric string.
        /// </summary>
        public static class Show
        {
            public const string AllCorrectLetterBonus = "AllCorrectLetterBonus";
            public const string GuessLetter10K = "GuessLetter10K";
            public const string GuessLetter3K = "GuessLetter3K";
            public const string GuessLetter6K = "GuessLetter6K";
            public const string LetterPickedUsed3 = "LetterPickedUsed3";
            public const string LetterPickedUsed4 = "LetterPickedUsed4";
            public const string LetterPickedUsed5 = "LetterPickedUsed5";
            public const string Solve1Turns = "Solve1Turns";
            public const string Solve2Turns = "Solve2Turns";
            public const string Solve3Turns = "Solve3Turns";
            public const string FinishWith5K = "FinishWith5K";
            public const string FinishWith10K = "FinishWith10K";
            public const string FinishWith20K = "FinishWith20K";
            public const string FinishWith50K = "FinishWith50K";
        }

    }
}
