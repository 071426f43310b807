using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Turn;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    /// <summary>
    /// Builds a collection of commands which can be applied to the current game.
    /// </summary>
    public class GameProgressManager
    {
        /// <summary>
        /// Turns are numbered from 0, so three turns are played and the game ends once CurrentTurn
        /// passes 2.
        /// </summary>
        const int MaxTurnCount = 2; // valid turn numbers are 0 - 2
        /// <summary>
        /// Each change to CurrentGame is applied in memory and recorded as a command, so stored
        /// state can replay the same steps.
        /// </summary>
        public GameProgressManager(TurnBasedGame game)
        {
            CurrentGame = game;
            LastTurnCommands = new List<string[]>();
        }

        public List<string[]> LastTurnCommands { get; private set; }
        // Returns the game “after” the commands have been applied
        public TurnBasedGame CurrentGame { get; private set; }

        /// <summary>
        /// Clearing the batch bumps Version so the next batch is tied to a new game version.
        /// </summary>
        public void ResetCommands()
        {
            LastTurnCommands.Clear();
            CurrentGame.Version++;
        }

        /// <summary>
        /// Replaces the local game only when it is phantom here but no longer phantom on the
        /// server; returns whether it was replaced.
        /// </summary>
        public bool ResolveOutOfSyncGame(TurnBasedGame serverGame)
        {
            var synced = false;

            // Currently the only time a client can get out of sync is when a phantom/facebook game gets resolved.
            // We'll need to expand this logic if we ever want to protect any other part of a game in this way
            if(CurrentGame.IsPhantom && !serverGame.IsPhantom)
            {
                CurrentGame = serverGame;
                synced = true;
            }

            return synced;
        }

        public void StartRound(LocationKey location, string deviceId)
        {
            // A round may only be started once per player turn.
            if (CurrentGame.CurrentPlayer.Round != null)
                throw new InvalidOperationException("Current round has already been started");

            // The second player starting a round is what accepts a requested game.
            if (CurrentGame.Status == GameStatus.Requested && !CurrentGame.IsPlayer1(CurrentGame.CurrentPlayerId))
            {
                CurrentGame.Status = GameStatus.Playing;
                Set("Status", GameStatus.Playing.ToString());
            }

            CurrentGame.CurrentPlayer.LocationKey = location;
            // Selectors address players by list index, not by user id.
            Set(string.Format("Players[{0}].LocationKey", CurrentGame.GetPlayerIndex(CurrentGame.CurrentPlayer.UserId)), location.ToString());

            // A new round result holds only the device id until turns are added.
            CurrentGame.CurrentPlayer.Round = new TurnBasedRoundResult { DeviceId = deviceId };
            Set(string.Format("Players[{0}].Round.DeviceId", CurrentGame.GetPlayerIndex(CurrentGame.CurrentPlayer.UserId)), deviceId);
        }

        public void PlayTurn(Turn.Turn turn)
        {
            // PlayTurn needs StartRound first, since turns are appended to the round.
            if (CurrentGame.CurrentPlayer.Round == null)
                throw new InvalidOperationException("Current round has not been started");

            CurrentGame.CurrentPlayer.Round.Turns.Add(turn);

            // Turns are saved as .json documents:
            // {"TurnActions":[{"Type":X,"Letter":"ABC"}, { ... }]}
            // Please update the xrpush server script should this change
            var sb = new StringBuilder();

            // The JSON is written by hand so its shape stays exactly as described above.
            sb.Append("{\"TurnActions\":[");
            for (var i = 0; i < turn.TurnActions.Count; i++)
            {
                var action = turn.TurnActions[i];
                if (i > 0)
                    sb.Append(",");
                // Type is written as its number and the letter as its name in quotes.
                sb.AppendFormat("{{\"Type\":{0},\"Letter\":\"{1}\"", (int)action.Type, action.Letter);
                if (action.SpinWheel != null)
                    sb.AppendFormat(",\"SpinWheel\":{{\"SliceType\":{0},\"Amount\":{1}}}", (int)action.SpinWheel.SliceType, action.SpinWheel.Amount);
                if (action.SolveAttempt != null)
                    sb.AppendFormat(",\"SolveAttempt\":\"{0}\"", action.SolveAttempt.Replace("\\", "\\\\").Replace("\"", "\\\""));
                sb.Append("}");
            }
            sb.Append("]}");

            XRPush(string.Format("Players[{0}].Round.Turns", CurrentGame.GetPlayerIndex(CurrentGame.CurrentPlayer.UserId)), sb.ToString());
        }

        public void AwardTurnPrize(Game.Prize prize)
        {
            // there is a similarity to the json formatted above, but we would prefer to keep prizes and turns seperate.
            var prizeJson = string.Format("{{\"CommodityKey\":\"{0}\",\"Quantity\":{1}}}", prize.CommodityKey, prize.Quantity);
            // Each prize is pushed as its own JSON item onto the round's prize list.
            XRPush(string.Format("Players[{0}].Round.Prizes", CurrentGame.GetPlayerIndex(CurrentGame.CurrentPlayer.UserId)), prizeJson);
        }

        public void EndRound(int playerScore)
        {
            var player = CurrentGame.CurrentPlayer;
            player.Round.Score = playerScore;
            // The raw round score is recorded first; the stored total below may add a bonus to it.
            Set(string.Format("Players[{0}].Round.Score", CurrentGame.GetPlayerIndex(player.UserId)), playerScore.ToString());

            // Scores are computed at the end of the first 3 turns
            if (player.Score == 0)
            {
                var computedScore = ComputeScore(player.Round);
                player.Score = computedScore;
                RPush(string.Format("Players[{0}].Scores", CurrentGame.GetPlayerIndex(player.UserId)), computedScore.ToString());
            }
            // TurnOver is queued before the turn counter moves, so it refers to the turn just
            // played.
            Exec("TurnOver");

            CurrentGame.CurrentTurn++;

            // Going past the last turn number ends the game in the same batch.
            if (CurrentGame.CurrentTurn > MaxTurnCount)
                EndGame();
        }

        private int ComputeScore(TurnBasedRoundResult round)
        {
            var bonusAmounts = CurrentGame.Config.FastSolveBonus;
            // Index is the number of turns taken less one, kept within the bonus list. With
            // bonuses [500, 300, 100], 1 turn takes 500, 2 turns 300, and 5 turns stays at 100.
            var bonusIndex = Math.Max(0, Math.Min(bonusAmounts.Count - 1, round.Turns.Count - 1));
            
            var bonusAmount = bonusAmounts[bonusIndex];
            // The player's buff only adds to a bonus that is already above zero.
            if (bonusAmount > 0) // only apply additional amount if there is already a bonus to begin with
                bonusAmount += CurrentGame.CurrentPlayer.FastSolveBuffAmount;

            return round.Score + bonusAmount;
        }

        private void EndGame()
        {
            // Only an accepted game is scored here; rejected or concluded games keep their status.
            if (CurrentGame.Status == GameStatus.Playing)
            {
                CurrentGame.Status = GameStatus.Won;
                var score1 = CurrentGame.Player1.Score;
                var score2 = CurrentGame.Player2.Score;
                if (score1 == score2)
                    CurrentGame.Status = GameStatus.Tied; // do nothing more to the game
                else
                    CurrentGame.WinningPlayerId = score1 > score2 ? CurrentGame.Player1.UserId : CurrentGame.Player2.UserId;
            }
            // Ties and rejections have no winner, so the id is reset to 0.
            if (CurrentGame.Status == GameStatus.Tied || CurrentGame.Status == GameStatus.Rejected)
                CurrentGame.WinningPlayerId = 0;
            Exec("GameOver", CurrentGame.Status.ToString(), CurrentGame.WinningPlayerId.ToString());
        }

        public void RejectGame()
        {
            CurrentGame.Status = GameStatus.Rejected;
            EndGame();
        }

        public void Forfeit()
        {
            // A forfeit drops any commands already queued so only the game-over step is sent.
            LastTurnCommands.Clear();
            CurrentGame.Status = GameStatus.Resigned;
            // The current player is the one forfeiting, so the win goes to the other player's user
            // id, as in EndGame.
            CurrentGame.WinningPlayerId = CurrentGame.GetOtherPlayer(CurrentGame.CurrentPlayerId).UserId;
            EndGame();
        }

        private void Set(string selector, string value)
        {
            MakeCommand("set", selector, value);
        }

        private void RPush(string selector, params string[] args)
        {
            MakeCommand("rpush", selector, args);
        }

        private void XRPush(string selector, string jsonValue)
        {
            MakeCommand("xrpush", selector, jsonValue);
        }

        private void Exec(string methodName, params string[] args)
        {
            MakeCommand("exec", methodName, args);
        }

        /// <summary>
        /// Every command is stored as a flat array: the command name, the selector, then the
        /// arguments.
        /// </summary>
        private void MakeCommand(string command, string selector, params string[] args)
        {
            var fullParams = new string[args.Length + 2];
            fullParams[0] = command;
            fullParams[1] = selector;
            for (var i = 0; i < args.Length; i++ )
                fullParams[i + 2] = args[i];
            LastTurnCommands.Add(fullParams);
        }
     }
}
