/*
 * Declares the five kinds of round move and IBotRound, a read-only view of a round: its players
 * and human, whose turn it is, whether it is complete, its puzzle and duration, and the turn and
 * time at which a bot solves.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    /// <summary>
    /// Five move kinds, Spin through Solve, declared in this order.
    /// </summary>
    public enum MoveType { Spin, Vowel, Pass, Wait, Solve }

    public interface IBotRound
    {
        bool HaveBots { get; }
        List<Player> RoundPlayers { get; }

        bool IsBotTurn { get; }
        int IndexOfPlayerWithTurn { get; }
        bool IsComplete { get; }

        Puzzle Puzzle { get; }
        double RoundDuration { get; }
        int BotTurnToSolve { get; }
        double BotTimeToSolve { get; }
        Player Human { get; }
        
    }
}
