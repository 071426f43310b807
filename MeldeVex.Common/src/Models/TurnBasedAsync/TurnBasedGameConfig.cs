/*
 * Protobuf set of per-game constants: winner bonus amounts, a rivalry multiplier and fast-solve
 * bonus amounts.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    public class TurnBasedGameConfig
    {
        [ProtoMember(1)]
        [WithTitle("Winner Bonus", true, "Array of amounts that may be added to winners score, based on when the they completed the round")]
        public List<int> WinnerBonus { get; set; }

        [ProtoMember(2)]
        [WithTitle("Rivalry Score Multiplier", true, "Amount to add to client's score based on number of Rivalry Wins")]
        public float RivalryScoreMultiplier { get; set; }

        /// <summary>
        /// GameProgressManager reads this list at the round's turn count minus one, clamped to the
        /// list's range, so two turns read entry 1; the list must hold at least one entry.
        /// </summary>
        [ProtoMember(3)]
        [WithTitle("Fast Solve Bonus", true, "Bonus awarded to a player for solving the puzzle within the allotted number of turns")]
        public List<int> FastSolveBonus { get; set; }
    }
}
