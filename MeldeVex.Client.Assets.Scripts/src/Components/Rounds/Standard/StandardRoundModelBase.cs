/*
 * Holds the shared state of a standard round. That state is one round record per player, a cloned
 * player list with money zeroed, hint counters, per-event tallies and the turn counter. The player
 * with the turn is derived from TurnNumber as (TurnNumber - 1) modulo the player count, so turns
 * rotate through the list order. EndTurn appends the turn to the current player's record and
 * notifies the achievement service. It then advances the turn unless the puzzle is solved, and
 * resets the per-turn hint count. Index 0 of the player list is treated as the human.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard
{
    /// <summary>
    /// Raised by the TurnNumber setter before the new value is stored, so it carries the outgoing
    /// turn number and the index of the player who held that turn.
    /// </summary>
    public class TurnNumberWillChangeEvent : IDomainEvent
    {
        public TurnNumberWillChangeEvent(int turnNumber, int playerIndex)
        {
            PlayerIndex = playerIndex;
            TurnNumber = turnNumber;
        }

        public int TurnNumber { get; private set; }
        public int PlayerIndex { get; private set; }
    }

    public abstract class StandardRoundModelBase : StandardRound, IBotRound
    {
        protected StandardRoundModelBase(ShowModel show, StandardRound round)
            
        {
            RoundRecords = new List<RoundRecordStandard>();

            // Records are built in show player order, the same order RoundPlayers is cloned in, so
            // index i in both lists refers to the same player.
            foreach (var p in show.Show.Players)
            {
                var roundRecord = new RoundRecordStandard(p.UserId, round.Puzzle.PuzzleId)
                {
                    Turns = new List<Turn>(),
                    Solved = false,
                    CategoryFamily = round.Puzzle.CategoryFamily
                };
                RoundRecords.Add(roundRecord);
            }

            IsTutorial = show.IsTutorial;
            // RoundPlayers is still null at this point, so this first assignment raises no
            // TurnNumberWillChangeEvent.
            TurnNumber = 1;
            RoundId = round.RoundId;
            Puzzle = round.Puzzle;
            IsComplete = false;
            PlayerSolvedPuzzle = false;

            if (Puzzle == null)
            {
                WoFDebug.LogError("Puzzle is null");
            }

            RoundPlayers = show.Show.Players.Clone();

            // Round scores start from zero for every round player.
            RoundPlayers.ForEach(p => p.Money = 0);

            // Without bot tuning, BotTurnToSolve stays 0.
            if (show.Show.BotTuning != null)
            {
                BotTurnToSolve = show.Show.BotTuning.TurnToSolveStandardRound;
            }

            EventRecords = new Dictionary<StandardRoundEvent, int>();

            Wheel = round.Wheel;
            Wheel.Slices.Reverse();
        }

        public List<RoundRecordStandard> RoundRecords { get; private set; }

        public virtual int TurnNumberForRealPlayer
        {
            // Counts full rotations, rounded up. Example: with 3 players, turns 1 to 3 give 1 and
            // turn 4 gives ceil(4/3) = 2.
            get { return Mathf.CeilToInt(((float)TurnNumber) / RoundPlayers.Count); }
        }

        public Turn LastTurn
        {
            // Enumerable.Last throws on an empty list, so this needs the current player to have at
            // least one recorded turn. After EndTurn advances the turn, this reads the next
            // player's record rather than the turn just ended.
            get { return RoundRecords[IndexOfPlayerWithTurn].Turns.Last(); }
        }

        public virtual int IndexOfPlayerWithTurn
        {
            // Example: with 2 players, turn 1 gives 0, turn 2 gives 1 and turn 3 gives 0 again.
            // RoundPlayers must be non-empty.
            get { return (TurnNumber - 1) % RoundPlayers.Count; }
        }

        public List<Player> RoundPlayers { get; protected set; }

        public Player PlayerWithTurn
        {
            get { return RoundPlayers[IndexOfPlayerWithTurn]; }
        }

        protected Dictionary<StandardRoundEvent, int> EventRecords { get; set; }

        public bool EndedWithGiveup { get; set; }

        public Player Human
        {
            get { return RoundPlayers[0]; }
        }

        public double BotTimeToSolve
        {
            get
            {
                // Standard rounds have no bot solve time. The 0 is returned only if
                // WoFDebug.ThrowException returns.
                WoFDebug.ThrowException("Not applicable");
                return 0;
            }
        }

        /// <summary>
        /// Subtracts TimeAtRoundStarted, which this class never sets, so the result is raw game
        /// time unless a subclass assigns it.
        /// </summary>
        public double RoundDuration { get { return Time.time - TimeAtRoundStarted; } }

        protected double TimeAtRoundStarted { get; set; }

        public bool IsTutorial { get; private set; }

        public int BotTurnToSolve { get; private set; }

        public int HintsUsedThisTurn{ get; private set; }

        /// <summary>
        /// Needs room under both the per-round and per-turn caps, while CanUseHintsInRound checks
        /// only the round cap.
        /// </summary>
        public bool CanUseHint
        {
            get
            {
                return HintsUsed < GameConfigurations.Hints.MaxHintsPerStandardRound &&
                    HintsUsedThisTurn < GameConfigurations.Hints.MaxHintsPerTurn;
            }
        }

        public bool CanUseHintsInRound
        {
            get
            {
                return HintsUsed < GameConfigurations.Hints.MaxHintsPerStandardRound;
            }
        }

        public bool HaveBots 
        {
            get 
            {
                return RoundPlayers.Find(p =>
                    p.PlayerType == PlayerType.Bot) != null;
            }
        }

        public bool IsBotTurn
        {
            get
            {
                return PlayerWithTurn.PlayerType == PlayerType.Bot;
            }
        }

        public int TurnNumber
        {
            get { return _turnNumber; }
            protected set
            {
                // Guards the constructor's first assignment: IndexOfPlayerWithTurn reads
                // RoundPlayers.Count and would fail while RoundPlayers is null.
                if (RoundPlayers != null)
                {
                    DomainEvents.Raise(new TurnNumberWillChangeEvent(_turnNumber, IndexOfPlayerWithTurn));
                }
                _turnNumber = value;
            }
        }
        private int _turnNumber;

        /// <summary>
        /// Explicit interface members expose completion and puzzle to bot code.
        /// </summary>
        bool IBotRound.IsComplete
        {
            get { return IsComplete; }
        }

        Puzzle IBotRound.Puzzle
        {
            get { return Puzzle; }
        }

        /// <summary>
        /// The first occurrence of an event is stored as 1, and later ones increment it.
        /// </summary>
        public void UpdateEventRecord(StandardRoundEvent roundEvent)
        {
            if (EventRecords.ContainsKey(roundEvent))
            {
                EventRecords[roundEvent]++;
            }
            else
            {
                EventRecords.Add(roundEvent, 1);
            }
        }

        private void AddTurnToPlayerRecord(int playerIndex, Turn turn)
        {
            var playerRecord = RoundRecords[playerIndex];
            playerRecord.Turns.Add(turn);
        }

        /// <summary>
        /// The turn is stored in the current player's record before the achievement service sees
        /// the round. TurnNumber advances only if unsolved, so after a solve the solver remains the
        /// player with the turn.
        /// </summary>
        public virtual void EndTurn(Turn currentTurn)
        {
            AddTurnToPlayerRecord(IndexOfPlayerWithTurn, currentTurn);
            Singleton<AchievementService>.Instance.EndTurn(currentTurn, this);
            if (!PlayerSolvedPuzzle)
            {
                TurnNumber++;
            }
            HintsUsedThisTurn = 0;
        }

        public abstract void CurrentPlayerSolved();

        /// <summary>
        /// Counts one hint against both caps. This method does not check CanUseHint itself.
        /// </summary>
        public void ApplyHint()
        {
            HintsUsed++;
            HintsUsedThisTurn++;
        }

        public int GetEventCount(StandardRoundEvent roundEvent)
        {
            // Events never passed to UpdateEventRecord have no entry, and 0 is the fallback for
            // them.
            return EventRecords.GetValueOrDefault(roundEvent, 0);
        }
    }
}
