/*
 * Tests how AchievementTracker turns play into metric counts and applies them to achievements. A
 * ShowEndRequest's rounds and prizes are matched against a collection filtered by tracking method,
 * and the counts are then applied to progress and status. Separate tests cover the per-turn and
 * bonus-round metrics, progress taken from user stats, and the daily reward's status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.Turn;
using Xunit;
using AchievementStatus = TorneVik.Common.AchievementStatus;
using AchievementIncrementMode = TorneVik.Common.AchievementIncrementMode;
using AchievementTrackingMethod = TorneVik.Common.AchievementTrackingMethod;

namespace MeldeVex.Common.Tests
{
    public class AchievementTrackerTests
    {
        /// <summary>
        /// Puzzle id 3 is used both in the round record and as the key of the puzzle dictionary, so
        /// the tracker can find the answer TREE.
        /// </summary>
        private static readonly Puzzle Tree = new Puzzle { PuzzleId = 3, Answer = "TREE" };

        public AchievementTrackerTests()
        {
            // Runs for each test because every test gets a new instance, and the requests built
            // here contain Prize values.
            SharedRandom.Register();
        }

        /// <summary>
        /// By default a goal is incomplete, increments, and uses the same tracking method that the
        /// show test passes, so it counts unless a test overrides one of these.
        /// </summary>
        private static Achievement Goal(string metric, int quantity, long progress = 0,
            AchievementIncrementMode mode = AchievementIncrementMode.Increment,
            AchievementStatus status = AchievementStatus.Incomplete,
            AchievementTrackingMethod tracking = AchievementTrackingMethod.ServerDetectsAndTracks)
        {
            return new Achievement { Metric = metric, MetricQuantity = quantity, MetricProgress = progress, IncrementMode = mode, Status = status, TrackingMethod = tracking };
        }

        [Fact]
        public void ShowEarnsMetricsThatCompleteAchievements()
        {
            // Progress 1 of 2: solving in the round's second turn adds 1, reaching 2 and the
            // quantity, so the status becomes ReadyForCompletion.
            var solveInTwo = Goal("show.Solve2Turns", 2, progress: 1);
            // Set mode with quantity 1: the 7000 money spin followed by a letter guess gives this
            // metric, which completes it at once.
            var bigSpin = Goal("show.GuessLetter6K", 1, mode: AchievementIncrementMode.Set);
            // Winning 12000 coins counts once toward 3, so progress is 1 and the status stays
            // Incomplete.
            var finishRich = Goal("show.FinishWith10K", 3);
            // The next two match the same metric but are left out: one is already complete, and
            // the other uses a different tracking method.
            var alreadyDone = Goal("show.Solve2Turns", 1, status: AchievementStatus.Complete);
            var clientTracked = Goal("show.Solve2Turns", 1, tracking: AchievementTrackingMethod.ClientTracksPerGame);
            var collection = new AchievementCollection
            {
                Meta = new Dictionary<string, List<Achievement>> { { "daily", new List<Achievement> { solveInTwo, bigSpin, finishRich, alreadyDone, clientTracked } } }
            };
            var request = new ShowEndRequest(1, "show")
            {
                StandardRecords = new List<RoundRecordStandard>
                {
                    new RoundRecordStandard(1, Tree.PuzzleId)
                    {
                        Solved = true,
                        Turns = new List<Turn>
                        {
                            new Turn(TurnAction.SpinTheWheel(SliceType.Money, 7000), TurnAction.GuessLetter(Letter.E)),
                            new Turn(TurnAction.Solve("TREE")),
                        },
                    },
                },
                PrizesWon = new List<Prize> { new Prize("Coins", 12000) },
            };

            var progress = AchievementTracker.TrackShowAchievements(collection, request, 1,
                new Dictionary<int, Puzzle> { { Tree.PuzzleId, Tree } }, AchievementTrackingMethod.ServerDetectsAndTracks);
            AchievementTracker.IncrementAchievementProgress(progress);

            // Comparing arrays also checks order, so the keys must come out in the same order as
            // the collection's list.
            Assert.Equal(new[] { solveInTwo, bigSpin, finishRich }, progress.Keys.ToArray());
            Assert.Equal(2, solveInTwo.MetricProgress);
            Assert.Equal(AchievementStatus.ReadyForCompletion, solveInTwo.Status);
            Assert.Equal(AchievementStatus.ReadyForCompletion, bigSpin.Status);
            Assert.Equal(1, finishRich.MetricProgress);
            Assert.Equal(AchievementStatus.Incomplete, finishRich.Status);
        }

        [Fact]
        public void OnlyServerDetectedTrackingIsSupported()
        {
            // ServerTracks is rejected even though the collection and metrics are empty.
            Assert.Throws<ArgumentException>(() => AchievementTracker.DetermineAchievementProgress(
                new AchievementCollection(), AchievementTrackingMethod.ServerTracks, new Dictionary<string, int>()));
        }

        [Fact]
        public void TurnAndBonusRoundMetricsFollowTheirThresholds()
        {
            // One dictionary collects the metrics from all three calls. These methods write bare
            // metric names, without the show prefix the achievements use.
            var metrics = new Dictionary<string, int>();
            var banana = new Puzzle { Answer = "BANANA SPLIT" };

            AchievementTracker.TrackTurnAchievements(new Turn(TurnAction.SpinTheWheel(SliceType.Money, 3000), TurnAction.GuessLetter(Letter.A)), banana, metrics);
            AchievementTracker.TrackBonusRoundAchievements(new RoundRecordBonus { GuessedLetters = new List<Letter> { Letter.B, Letter.N, Letter.S, Letter.P } }, banana, metrics);
            // Here Z is not in BANANA SPLIT, while every pick in the previous round was. Across
            // both rounds, each bonus metric ends with a count of exactly 1.
            AchievementTracker.TrackBonusRoundAchievements(new RoundRecordBonus { GuessedLetters = new List<Letter> { Letter.B, Letter.N, Letter.S, Letter.Z } }, banana, metrics);

            Assert.Equal(new Dictionary<string, int> { { "GuessLetter3K", 1 }, { "LetterPickedUsed3", 1 }, { "AllCorrectLetterBonus", 1 } }, metrics);
        }

        [Fact]
        public void StatBackedAchievementsTakeTheStatValue()
        {
            var wins = Goal("stats.ShowsWon", 5, progress: 1);
            var collection = new AchievementCollection { Meta = new Dictionary<string, List<Achievement>> { { "x", new List<Achievement> { wins } } } };
            var stats = new WheelUserStats();
            stats.Stats["ShowsWon"] = 6;

            // The stats.ShowsWon metric is read from the stat ShowsWon.
            var changed = AchievementTracker.SetProgresssFromStats(collection, stats);

            // The returned change is 1, while progress becomes the stat value 6; since 6 exceeds
            // the quantity of 5, the status is ReadyForCompletion.
            Assert.Equal(1, changed[wins]);
            Assert.Equal(6, wins.MetricProgress);
            Assert.Equal(AchievementStatus.ReadyForCompletion, wins.Status);
        }

        [Fact]
        public void DailyRewardIsCollectableOnlyOnceEveryDailyGoalIsDone()
        {
            var reward = new TorneVik.Common.AchievementReward { CommodityKey = "Diamonds", Quantity = 3 };

            // When the second count is below the third the status is Incomplete; when they are
            // equal it is ReadyForCompletion.
            Assert.Equal(AchievementStatus.Incomplete, Achievement.GetDailyRewardAchievement(reward, 1, 2).Status);
            Assert.Equal(AchievementStatus.ReadyForCompletion, Achievement.GetDailyRewardAchievement(reward, 2, 2).Status);
        }
    }
}
