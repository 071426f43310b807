/*
 * Checks the stat deltas that StatCalculator returns as a dictionary keyed by stat name. It covers
 * a finished show, a tournament show, a turn-based game and a tournament entry. Each test builds a
 * request or game by hand, calls one calculator method, and asserts exact counts, including keys
 * that must be absent. Several tests share the ThreeTurns script and the Tree puzzle, so changing
 * either shifts expected numbers in more than one place.
 */
using System.Collections.Generic;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Services.Stats;
using TorneVik.Common;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class StatCalculatorTests
    {
        private const int UserId = 7;
        private readonly StatCalculator _calculator = new StatCalculator();
        private static readonly Puzzle Tree = new Puzzle { PuzzleId = 3, Answer = "Tree" };

        /// <summary>
        /// xUnit builds a fresh instance for each test, so the shared random source is registered
        /// before every test runs.
        /// </summary>
        public StatCalculatorTests()
        {
            SharedRandom.Register();
        }

        /// <summary>
        /// The three turns are a Bankrupt spin, a 10000 Money spin followed by guessing T, and then
        /// buying A and solving TREE. That gives two spins, one correct consonant, and a vowel that
        /// is not in the answer.
        /// </summary>
        private static List<Turn> ThreeTurns()
        {
            return new List<Turn>
            {
                new Turn(TurnAction.SpinTheWheel(SliceType.Bankrupt, 0)),
                new Turn(TurnAction.SpinTheWheel(SliceType.Money, 10000), TurnAction.GuessLetter(Letter.T)),
                new Turn(TurnAction.BuyVowel(Letter.A), TurnAction.Solve("TREE")),
            };
        }

        [Fact]
        public void WonShowCountsCompletionsWinsAndEveryAction()
        {
            var request = new ShowEndRequest(UserId, "show")
            {
                WinningUserId = UserId,
                LocationKey = new LocationKey(4),
                StandardRecords = new List<RoundRecordStandard>
                {
                    new RoundRecordStandard(UserId, Tree.PuzzleId) { Turns = ThreeTurns(), Solved = true, CategoryFamily = "Nature" },
                },
                PrizesWon = new List<Prize>(),
            };

            // The dictionary lets the calculator look up Tree by the record's PuzzleId.
            var stats = _calculator.RecordShowEndStats(UserId, request, new Dictionary<int, Puzzle> { { Tree.PuzzleId, Tree } });

            Assert.Equal(1, stats["ShowsCompleted"]);
            Assert.Equal(1, stats[WheelStats.ShowsCompletedFor(new LocationKey(4))]);
            Assert.Equal(1, stats["ShowsWon"]);
            Assert.Equal(1, stats["StandardRoundWon"]);
            // Three is the number of turns in ThreeTurns, counted up to and including the solve.
            Assert.Equal(3, stats["StandardRoundTurnsToSolve"]);
            Assert.Equal(1, stats["Show.SolvePuzzle"]);
            Assert.Equal(2, stats["Show.SpinWheel"]);
            Assert.Equal(1, stats["Show.LandOnBankrupt"]);
            // The 10000 slice is followed by a correct T, which is what this key counts.
            Assert.Equal(1, stats["Show.10KCorrect"]);
            Assert.Equal(1, stats["Show.Correct.T"]);
            // The bought A counts as a guess even though the answer Tree has no A, so
            // BuyVowelCorrect stays zero.
            Assert.Equal(1, stats["Show.Guess.A"]);
            Assert.Equal(0, stats["Show.BuyVowelCorrect"]);
            Assert.Equal(1, stats["CategoryFamily.Nature"]);
            // No bonus round record was given, so no bonus key is written at all.
            Assert.False(stats.ContainsKey("BonusRoundCompleted"));
        }

        [Fact]
        public void TournamentShowCountsOnlyItsCoins()
        {
            var request = new ShowEndRequest(UserId, "show")
            {
                WinningUserId = UserId,
                TournamentId = "t1",
                PrizesWon = new List<Prize> { new Prize("Coins", 500), new Prize("Hints", 2), new Prize("Coins", 250) },
            };

            var stats = _calculator.RecordShowEndStats(UserId, request, new Dictionary<int, Puzzle>());

            Assert.Equal(1, stats["TournamentPuzzleCompleted"]);
            // Only Coins prizes add up: 500 + 250 = 750, and the 2 Hints are ignored.
            Assert.Equal(750, stats["TournamentMoney"]);
            // With a TournamentId set, the regular show counters are not written.
            Assert.False(stats.ContainsKey("ShowsCompleted"));
        }

        [Fact]
        public void TurnBasedGameEndGivesAWinOrATieToEachPlayer()
        {
            var game = new TurnBasedGame
            {
                Round = new StandardRound { Puzzle = Tree },
                Players = new List<TurnBasedPlayer>
                {
                    new TurnBasedPlayer { UserId = 1, Round = new TurnBasedRoundResult { Turns = ThreeTurns() } },
                    new TurnBasedPlayer { UserId = 2 },
                },
                Status = GameStatus.Won,
                WinningPlayerId = 1,
            };

            // Player 1 is the winner and has the turns; player 2 has no round result and, having
            // lost, gets an empty stat set.
            var won = _calculator.RecordTurnBasedAsyncGameEnd(game);
            Assert.Equal(1, won[1]["TurnBased.Win"]);
            Assert.Equal(3, won[1]["TurnBased.TurnsTaken"]);
            Assert.Equal(1, won[1]["TurnBased.Guess.T"]);
            Assert.Empty(won[2]);

            // The same game object is reused with its outcome switched to a tie, which gives both
            // players a Tie count.
            game.Status = GameStatus.Tied;
            game.WinningPlayerId = 0;
            var tied = _calculator.RecordTurnBasedAsyncGameEnd(game);
            Assert.Equal(1, tied[1]["TurnBased.Tie"]);
            Assert.Equal(1, tied[2]["TurnBased.Tie"]);
        }

        [Fact]
        public void TournamentEntryIsFreeOrPremium()
        {
            Assert.Equal(1, _calculator.TournamentEntered(UserId, TournamentType.FreeToPlay)["EnterFreeTournament"]);
            Assert.Equal(1, _calculator.TournamentEntered(UserId, TournamentType.Premium)["EnterPremiumTournament"]);
        }
    }
}
