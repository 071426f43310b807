/*
 * Standard round, adding a wheel and several turn counts to the shared round state.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Round
{
    [ProtoContract]
    public class StandardRound : RoundBase
    {        
        [ProtoMember(1)]
        public Wheel Wheel { get; set; }

        /// <summary>
        /// The player's predicted solve turn sits next to the minimum, maximum and average turns to
        /// solve and the fewest turns before the puzzle becomes solvable.
        /// </summary>
        [ProtoMember(2)]
        public int PlayerPredictedTurnToSolve { get; set; }

        [ProtoMember(3)]
        public int MinTurnsToSolve { get; set; }

        [ProtoMember(4)]
        public int MaxTurnsToSolve { get; set; }

        [ProtoMember(5)]
        public int AverageTurnsToSolve { get; set; }

        [ProtoMember(6)]
        public int MinTurnsTillSolvable { get; set; }
    }
}
