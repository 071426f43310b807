using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.Turn;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Achievements
{
    /// <summary>
    /// Turns stats and finished-show records into achievement progress; every method mutates the
    /// Achievement objects it is given in place.
    /// </summary>
    public static class AchievementTracker
    {
        /// <summary>
        /// This function takes an AchievementCollection and WheelUserStats and checks to see if any achievements within the collection have metrics that depend upon the user's stats. 
        /// If there are any, this function will update/increase the metricprogress of the the associated achievements and returns a dictionary of achievements and their old metricprogress values.
        /// </summary>
        /// <param name="collection">Achievement collection which will be updated/modified according to stat progress</param>
        /// <param name="stats">WheelUserStats object which will be used to update the achievements within the AchievementCollection</param>
        /// <returns>Dictionary of achievements to previous metric progress</returns>
        public static Dictionary<Achievement, long> SetProgresssFromStats(AchievementCollection collection, WheelUserStats stats)
        {
            // Keys are the achievements whose progress changed, values their progress before the
            // change, so callers can tell what moved.
            var changed = new Dictionary<Achievement, long>();
            if (collection == null || collection.Meta == null)
                return changed;

            foreach (var category in collection.Meta)
            {
                foreach (var achievement in category.Value)
                {
                    var achievementMetric = achievement.Metric.Split('.');

                    // Only in-progress achievements whose metric has the form "stats.<key>" are
                    // driven by user stats; anything else is skipped.
                    if (achievement.Status != AchievementStatus.Incomplete || achievementMetric.Length < 2 || achievementMetric[0] != "stats")
                        continue;

                    // For a metric of "stats.wins.total" the stat key is "wins.total": only the
                    // first segment is dropped.
                    var userStatKey = GetAchievementMetric(achievement, achievementMetric);

                    var statVal = stats.GetStat(userStatKey);
                    // An unchanged value is left out of the result, so an empty dictionary means
                    // nothing moved.
                    if (achievement.MetricProgress == statVal)
                        continue;

                    changed[achievement] = achievement.MetricProgress;
                    achievement.MetricProgress = statVal;

                    // Status only ever moves forward here; a stat that falls below the quantity
                    // does not reset ReadyForCompletion.
                    if (achievement.MetricProgress >= achievement.MetricQuantity)
                        achievement.Status = AchievementStatus.ReadyForCompletion;
                }
            }

            return changed;
        }

        /// <summary>
        /// Applies a progress map such as the one from DetermineAchievementProgress: incremental
        /// achievements add the value, all others take it as their absolute progress.
        /// </summary>
        public static void IncrementAchievementProgress(Dictionary<Achievement, long> progress)
        {
            if (progress == null || progress.Count == 0)
                return;

            // We now have achievements that we should mark as progress updated
            foreach (var achievementProgress in progress)
            {
                // With Increment, progress 2 plus value 1 gives 3; with any other mode the value
                // 1 replaces it, giving 1.
                if (achievementProgress.Key.IncrementMode == AchievementIncrementMode.Increment)
                {
                    achievementProgress.Key.MetricProgress += achievementProgress.Value;
                }
                else
                {
                    achievementProgress.Key.MetricProgress = achievementProgress.Value;
                }

                // Reaching the quantity marks the achievement ReadyForCompletion; a later lower value
                // never clears that status.
                if (achievementProgress.Key.MetricProgress >= achievementProgress.Key.MetricQuantity)
                    achievementProgress.Key.Status = AchievementStatus.ReadyForCompletion;
            }
        }

        /// <summary>
        /// Collects the metrics earned in one finished show, then maps them onto the user's
        /// in-progress achievements.
        /// </summary>
        public static Dictionary<Achievement, long> TrackShowAchievements(AchievementCollection collection, ShowEndRequest request, int userId, IDictionary<int, Puzzle> puzzles, AchievementTrackingMethod trackingMethod)
        {
            var metrics = TrackShowAchievements(request, puzzles, userId);
            return DetermineAchievementProgress(collection, trackingMethod, metrics);
        }

        public static Dictionary<Achievement, long> DetermineAchievementProgress(AchievementCollection collection, AchievementTrackingMethod trackingMethod, Dictionary<string, int> metrics)
        {
            // Any tracking method other than ServerDetectsAndTracks throws rather than returning
            // an empty result.
            if (trackingMethod != AchievementTrackingMethod.ServerDetectsAndTracks)
                throw new ArgumentException("ServerDetectsAndTracks is all that is supported currently", "trackingMethod");

            var progress = new Dictionary<Achievement, long>();
            if (metrics.Count != 0)
            {
                // Only in-progress achievements with the same tracking method are considered, so
                // completed ones never receive new progress.
                foreach (var achievement in collection.Meta.SelectMany(kvp => kvp.Value.Where(a => a.Status == AchievementStatus.Incomplete && a.TrackingMethod == trackingMethod)))
                {
                    string metricName = GetAchievementMetric(achievement);

                    if (metrics.ContainsKey(metricName))
                    {
                        // The value is the count earned in this show, not a total;
                        // IncrementAchievementProgress decides whether it is added or assigned.
                        progress[achievement] = metrics[metricName];
                    }
                }
            }

            return progress;
        }

        /// <summary>
        /// Keys are metric names without the "stats." style prefix, values how many times each was
        /// earned in this show.
        /// </summary>
        public static Dictionary<string, int> TrackShowAchievements(ShowEndRequest request, IDictionary<int, Puzzle> puzzles, int userId)
        {
            var metricsEarned = new Dictionary<string, int>();

            // Standard round achievements
            if (request.PlayerStandardRecord != null)
            {
                TrackStandardRoundAchievements(request.PlayerStandardRecord, metricsEarned);
                
                // Turn-specific achievements
                var puzzle = puzzles[request.PlayerStandardRecord.PuzzleId];
                if(request.PlayerStandardRecord.Turns != null)
                {
                    foreach(var turn in request.PlayerStandardRecord.Turns)
                    {
                        TrackTurnAchievements(turn, puzzle, metricsEarned);
                    }
                }
            }

            // Bonus round achievements
            if(request.PlayerBonusRecord != null)
            {
                var puzzle = puzzles[request.PlayerBonusRecord.PuzzleId];
                TrackBonusRoundAchievements(request.PlayerBonusRecord, puzzle, metricsEarned);
            }

            // Only the first prize with the "Coins" key counts toward the finish thresholds.
            var moneyEarned = request.PrizesWon.FirstOrDefault(p => p.CommodityKey == "Coins");
            if(moneyEarned != null)
            {
                // Thresholds are cumulative: finishing with 12000 coins credits both FinishWith5K
                // and FinishWith10K.
                EvaluateAndCredit((kvp) =>
                    moneyEarned.Quantity >= kvp.Value,
                    new Dictionary<string, int>() {
                        {"FinishWith5K", 5000 },
                        {"FinishWith10K", 10000},
                        {"FinishWith20K", 20000},
                        {"FinishWith50K", 50000}
                    },
                    metricsEarned);
            }

            return metricsEarned;
        }

        public static void TrackStandardRoundAchievements(RoundRecordStandard standardRound, IDictionary<string, int> metrics)
        {
            // Unsolved rounds earn nothing; solved ones match the turn count exactly, so a 4-turn
            // solve earns none of these.
            if (standardRound.Solved)
            {
                // Huge! They solved the puzzle.
                EvaluateAndCredit((kvp) =>
                    standardRound.Turns.Count == kvp.Value,
                    new Dictionary<string, int>() {
                        {"Solve3Turns", 3 },
                        {"Solve2Turns", 2},
                        {"Solve1Turns", 1}
                    },
                    metrics);
            }
        }

        /// <summary>
        /// Credits AllCorrectLetterBonus only when exactly four distinct guessed letters all appear
        /// in the answer.
        /// </summary>
        public static void TrackBonusRoundAchievements(RoundRecordBonus bonusRecord, Puzzle puzzle, IDictionary<string, int> metrics)
        {
            // See what letters they picked and how many (if any) are correct
            var guessedLetterSet = new HashSet<Letter>();
            if(bonusRecord.GuessedLetters != null)
            {
                foreach(var letter in bonusRecord.GuessedLetters)
                {
                    // Duplicate guesses collapse in the set, so repeating a letter cannot make up
                    // the count of four.
                    guessedLetterSet.Add(letter);
                }
            }
            bool guessedAllCorrectLetters = (
                guessedLetterSet.Count == 4 &&
                guessedLetterSet.All(letter => puzzle.Answer.Contains((char)letter))
                );

            if (guessedAllCorrectLetters)
            {
                // Huge! They guessed all the correct bonus letters and got a bonus
                EvaluateAndCredit((kvp) => guessedAllCorrectLetters, new Dictionary<string, int>() { { "AllCorrectLetterBonus", 0 } }, metrics);
            }
        }

        /// <summary>
        /// Credits metrics for a turn whose letter guess hit at least once, based on the spin
        /// amount and how often the letter appears.
        /// </summary>
        public static void TrackTurnAchievements(Models.Turn.Turn turn, Puzzle puzzle, IDictionary<string, int> metrics)
        {
            // Convert list of turn actions to a dictionary keyed on the action type
            var turnActions = new Dictionary<TurnActionType, TurnAction>();
            foreach (var turnAction in turn.TurnActions)
            {
                // If a turn holds several actions of one type, only the last one is kept.
                turnActions[turnAction.Type] = turnAction;
            }

            // All achievements here evaluate how well the player did when they guessed a letter
            if (turnActions.ContainsKey(TurnActionType.GuessLetter))
            {
                var guessLetterAction = turnActions[TurnActionType.GuessLetter];
                var letterCount = puzzle.Answer.Count(l => l == (char)guessLetterAction.Letter);

                // The player got at least one letter
                if (letterCount > 0)
                {
                    // A correct guess is assumed to come with a SpinWheel action; without one the
                    // indexer throws KeyNotFoundException.
                    var spinWheelAction = turnActions[TurnActionType.SpinWheel];
                    // Thresholds are cumulative: a 7000 spin credits GuessLetter3K and
                    // GuessLetter6K.
                    EvaluateAndCredit((kvp) =>
                        spinWheelAction.SpinWheel.Amount >= kvp.Value,
                        new Dictionary<string, int>() {
                            {"GuessLetter3K",  3000},
                            {"GuessLetter6K",  6000},
                            {"GuessLetter10K",  10000},
                        },
                        metrics);

                    // A letter appearing 4 times credits LetterPickedUsed3 and LetterPickedUsed4.
                    EvaluateAndCredit((kvp) =>
                        letterCount >= kvp.Value,
                        new Dictionary<string, int>() {
                            {"LetterPickedUsed3", 3},
                            {"LetterPickedUsed4", 4},
                            {"LetterPickedUsed5", 5},
                        },
                        metrics);
                }
            }
        }

        /// <summary>
        /// Returns the metric without its first dot-separated segment; a metric with no dot makes
        /// Substring throw.
        /// </summary>
        private static string GetAchievementMetric(Achievement achievement, string[] parsedMetric = null)
        {
            if (parsedMetric == null)
                parsedMetric = achievement.Metric.Split('.');

            var userStatKey = achievement.Metric.Substring(parsedMetric[0].Length + 1);
            return userStatKey;
        }

        /// <summary>
        /// Adds 1 to metrics for every entry in values that the predicate accepts, creating the key
        /// at 0 first.
        /// </summary>
        private static void EvaluateAndCredit(Func<KeyValuePair<string, int>, bool> function, IDictionary<string, int> values, IDictionary<string, int> metrics)
        {
            var foundValues = values.Where(function);
            foreach (var kvp in foundValues)
            {
                if (!metrics.ContainsKey(kvp.Key))
                {
                    metrics[kvp.Key] = 0;
                }
                metrics[kvp.Key] += 1;
            }
        }

        /// <summary>
        /// Returns true only when metadata names a location and the user's redeem stat for that
        /// location is above zero.
        /// </summary>
        public static bool HasSatisfiedLevelCapRequirement(WheelUserStats stats, Dictionary<string, object> achievementMetadata)
        {
            if (achievementMetadata != null && achievementMetadata.ContainsKey("LocationKey"))
            {
                // Need to go from string->int->enum
                var locationKey = (LocationKey)int.Parse((string)achievementMetadata["LocationKey"]);

                // Determine whether the user has redeemed the last node in the collection
                return (stats.GetStat(WheelStats.RedeemCollectionFor(locationKey)) > 0);
            }

            return false;
        }
    }
}
