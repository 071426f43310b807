/*
 * Concrete standard round that records which player solved first and ranks the players by it.
 * Every solve path goes through PlayerSolveSuccess. It marks that player's round record solved and
 * stores the solver's user id. CurrentPlayerSolved sends the player whose turn it is there, and
 * RealPlayerSolveSuccess sends index 0. PlayerSolvedPuzzle reads only the record at index 0, so a
 * solve by any other index leaves it false. The constructor also captures game time and the device
 * player's money at the start of the round.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Round;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard
{
    public class StandardRoundModel : StandardRoundModelBase
    {
        public StandardRoundModel(ShowModel show, StandardRound round)
            : base(show, round)
        {
            // The base constructor has already run here, so RoundDuration measures from this
            // moment.
            TimeAtRoundStarted = UnityEngine.Time.time;
            ScoreAtRoundStarted = show.Show.DevicePlayer.Money;
            EndedWithGiveup = false;
        }

        public RoundRecordStandard DeviceHumanRecord
        {
            get{ return RoundRecords.GetValueOrNull(0);}
        }

        public int FirstSolverUserId { get; private set; }

        /// <summary>
        /// Only two positions exist: 1 when the human record at index 0 is solved, otherwise 2.
        /// </summary>
        public int RoundFinishPosition { get { return PlayerSolvedPuzzle ? 1 : 2; } }

        public int ScoreAtRoundStarted { get; set; }

        public override bool PlayerSolvedPuzzle
        {
            get { return DeviceHumanRecord.Solved; }
        }

        /// <summary>
        /// Pairs each round player's user id with 1 if they were the first solver and 2 otherwise,
        /// then sorts ascending so the solver comes first. Example: players 7 and 9 with
        /// FirstSolverUserId 9 give [(9,1),(7,2)]. Before any solve FirstSolverUserId is 0, so
        /// every player gets 2 unless one has user id 0.
        /// </summary>
        public List<KeyValuePair<int, int>> GetSolveOrder()
        {
            var playerOrder = new List<KeyValuePair<int, int>>();
            foreach (var player in RoundPlayers)
            {
                var pair = new KeyValuePair<int, int>(player.UserId,
                    FirstSolverUserId == player.UserId ? 1 : 2);
                playerOrder.Add(pair);
            }
            // List.Sort is not stable, so players tied at 2 may not keep their RoundPlayers order.
            playerOrder.Sort((a, b) => a.Value.CompareTo(b.Value));
            return playerOrder; 
        }

        public override void CurrentPlayerSolved()
        {
            PlayerSolveSuccess(IndexOfPlayerWithTurn);
        }

        public void PlayerSolveSuccess(int playerIndex)
        {
            var playerRecord = RoundRecords[playerIndex];
            playerRecord.Solved = true;
            // A later call overwrites the stored solver, so the last caller is kept.
            FirstSolverUserId = RoundPlayers[playerIndex].UserId;
        }

        public void RealPlayerSolveSuccess()
        {
            PlayerSolveSuccess(0);
        }
    }
}
