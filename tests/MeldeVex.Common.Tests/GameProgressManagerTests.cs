/*
 * Checks GameProgressManager on a two-player turn-based game between players 11 and 22. Rounds are
 * started, played turn by turn and ended with a score, after which LastTurnCommands holds the
 * command batch for the server. The TurnOver helper copies the server's hand-off to the other
 * player and clears the batch, so each batch covers one player's turn. Further tests cover ties,
 * rejection and forfeits, the rule that a round is started before turns, and the IsGameOver and
 * CanNudge rules of TurnBasedGameListItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class GameProgressManagerTests
    {
        private const int Alice = 11;
        private const int Bob = 22;

        /// <summary>
        /// The game starts as Requested with Alice to move. FastSolveBonus gives the bonuses 500,
        /// 300 and 100 in order of turn count.
        /// </summary>
        private static TurnBasedGame NewRequestedGame()
        {
            return new TurnBasedGame
            {
                PlayerIds = new List<int> { Alice, Bob },
                Players = new List<TurnBasedPlayer> { new TurnBasedPlayer { UserId = Alice }, new TurnBasedPlayer { UserId = Bob } },
                CurrentPlayerId = Alice,
                Status = GameStatus.Requested,
                Config = new TurnBasedGameConfig { FastSolveBonus = new List<int> { 500, 300, 100 } },
            };
        }

        /// <summary>
        /// What the server does on the "TurnOver" command: the other player's turn begins.
        /// </summary>
        private static void TurnOver(GameProgressManager manager)
        {
            var game = manager.CurrentGame;
            // The turn passes to the other player, and Round is cleared so that player can start a
            // new one.
            game.CurrentPlayerId = game.GetOtherPlayer(game.CurrentPlayerId).UserId;
            game.CurrentPlayer.Round = null;
            // The batch is emptied, so the commands copied later contain only the next player's
            // turn.
            manager.ResetCommands();
        }

        private static void PlayRound(GameProgressManager manager, int score, params Turn[] turns)
        {
            // Location 5 and "device" reappear in the batch as the LocationKey "5" and the
            // DeviceId "device".
            manager.StartRound(new LocationKey(5), "device");
            foreach (var turn in turns)
                manager.PlayTurn(turn);
            manager.EndRound(score);
        }

        private static Turn SpinAndGuess(int amount, Letter letter)
        {
            return new Turn(TurnAction.SpinTheWheel(SliceType.Money, amount), TurnAction.GuessLetter(letter));
        }

        [Fact]
        public void PlaysThreeTurnsToAWin()
        {
            var manager = new GameProgressManager(NewRequestedGame());

            PlayRound(manager, 1000, SpinAndGuess(500, Letter.T));
            TurnOver(manager);
            PlayRound(manager, 800, SpinAndGuess(300, Letter.S), new Turn(TurnAction.Solve("A CAT")));
            // Copied before TurnOver empties the batch.
            var bobsCommands = manager.LastTurnCommands.ToList();
            TurnOver(manager);
            PlayRound(manager, 200, SpinAndGuess(700, Letter.R));

            var game = manager.CurrentGame;
            // One turn earns the first fast-solve bonus, two turns the second.
            Assert.Equal(1500, game.Player1.Score);
            Assert.Equal(1100, game.Player2.Score);
            Assert.Equal(3, game.CurrentTurn);
            Assert.Equal(GameStatus.Won, game.Status);
            Assert.Equal(Alice, game.WinningPlayerId);
            // After three rounds the game is over, and the final command carries the status and
            // the winner id 11.
            Assert.Equal(new[] { "exec", "GameOver", "Won", "11" }, manager.LastTurnCommands.Last());
            Assert.True(game.IsGameOver);

            // Bob starting his round accepted the game; his batch replays every step.
            var expected = new List<string[]>
            {
                new[] { "set", "Status", "Playing" },
                new[] { "set", "Players[1].LocationKey", "5" },
                new[] { "set", "Players[1].Round.DeviceId", "device" },
                new[] { "xrpush", "Players[1].Round.Turns", "{\"TurnActions\":[{\"Type\":0,\"Letter\":\"None\",\"SpinWheel\":{\"SliceType\":0,\"Amount\":300}},{\"Type\":1,\"Letter\":\"S\"}]}" },
                new[] { "xrpush", "Players[1].Round.Turns", "{\"TurnActions\":[{\"Type\":3,\"Letter\":\"None\",\"SolveAttempt\":\"A CAT\"}]}" },
                new[] { "set", "Players[1].Round.Score", "800" },
                new[] { "rpush", "Players[1].Scores", "1100" },
                new[] { "exec", "TurnOver" },
            };
            Assert.Equal(expected, bobsCommands);
        }

        [Fact]
        public void EqualScoresEndInATieWithNoWinner()
        {
            var manager = new GameProgressManager(NewRequestedGame());

            PlayRound(manager, 1000, SpinAndGuess(500, Letter.T));
            TurnOver(manager);
            PlayRound(manager, 1000, SpinAndGuess(500, Letter.T));
            TurnOver(manager);
            // Alice's last round has no turns and scores 0, and the game ends tied; the winner id
            // of 0 and the trailing "0" mean no winner.
            PlayRound(manager, 0);

            Assert.Equal(GameStatus.Tied, manager.CurrentGame.Status);
            Assert.Equal(0, manager.CurrentGame.WinningPlayerId);
            Assert.Equal(new[] { "exec", "GameOver", "Tied", "0" }, manager.LastTurnCommands.Last());
        }

        [Fact]
        public void RejectingOrForfeitingEndsTheGameAtOnce()
        {
            var rejected = new GameProgressManager(NewRequestedGame());
            // Rejecting a Requested game produces a batch with a single GameOver command.
            rejected.RejectGame();
            Assert.Equal(new[] { "exec", "GameOver", "Rejected", "0" }, rejected.LastTurnCommands.Single());

            var forfeited = new GameProgressManager(NewRequestedGame());
            PlayRound(forfeited, 1000, SpinAndGuess(500, Letter.T));
            forfeited.Forfeit();
            Assert.Equal(GameStatus.Resigned, forfeited.CurrentGame.Status);
            // Only the first three parts are compared, so the winner id is not checked here.
            Assert.Equal(new[] { "exec", "GameOver", "Resigned" }, forfeited.LastTurnCommands.Single().Take(3));
        }

        [Fact]
        public void ForfeitingGivesTheWinToTheOtherPlayer()
        {
            var manager = new GameProgressManager(NewRequestedGame());

            PlayRound(manager, 1000, SpinAndGuess(500, Letter.T));
            TurnOver(manager);
            // Bob forfeits while it is his turn.
            manager.Forfeit();

            // Bob forfeits in his turn, so Alice wins.
            Assert.Equal(Alice, manager.CurrentGame.WinningPlayerId);
            Assert.Equal(new[] { "exec", "GameOver", "Resigned", "11" }, manager.LastTurnCommands.Single());
        }

        [Fact]
        public void RoundsMustBeStartedOnceBeforeTurns()
        {
            var manager = new GameProgressManager(NewRequestedGame());

            // PlayTurn before StartRound throws, and so does a second StartRound.
            Assert.Throws<InvalidOperationException>(() => manager.PlayTurn(SpinAndGuess(500, Letter.T)));
            manager.StartRound(new LocationKey(5), "device");
            Assert.Throws<InvalidOperationException>(() => manager.StartRound(new LocationKey(5), "device"));
        }

        [Fact]
        public void GameIsOverOnlyOutsidePlayingRequestedAndSearching()
        {
            foreach (var open in new[] { GameStatus.Playing, GameStatus.Requested, GameStatus.Searching })
                Assert.False(new TurnBasedGameListItem { Status = open }.IsGameOver);
            foreach (var over in new[] { GameStatus.Won, GameStatus.Tied, GameStatus.Rejected, GameStatus.Resigned, GameStatus.Expired })
                Assert.True(new TurnBasedGameListItem { Status = over }.IsGameOver);
        }

        [Fact]
        public void OpponentCanBeNudgedAfterADayOfAnOpenGame()
        {
            // The last turn was 25 hours ago and it is Bob's move. Alice, who is waiting, may
            // nudge; Bob may not; and once the game is won, nobody may.
            var game = new TurnBasedGameListItem { Status = GameStatus.Playing, CurrentPlayerId = Bob, LastTurnDate = DateTime.UtcNow.AddHours(-25) };

            Assert.True(game.CanNudge(Alice));
            Assert.False(game.CanNudge(Bob));
            game.Status = GameStatus.Won;
            Assert.False(game.CanNudge(Alice));
        }
    }
}
