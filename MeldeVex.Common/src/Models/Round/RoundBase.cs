/*
 * Round state shared by standard and bonus rounds: round id, puzzle, completion flag, quick spins
 * used, hints used, and whether the player solved the puzzle.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Round
{
    [ProtoContract]
    public class RoundBase
    {
        [ProtoMember(1)]
        public string RoundId { get; set; }

        [ProtoMember(2)]
        public Puzzle Puzzle { get; set; }

        [ProtoMember(3)]
        public bool IsComplete { get; set; }

        [ProtoMember(4)]
        public int QuickSpins { get; set; }

        [ProtoMember(5)]
        public int HintsUsed { get; set; }

        /// <summary>
        /// Virtual, so a derived round can give its own answer for whether the player solved the
        /// puzzle.
        /// </summary>
        [ProtoMember(6)]
        public virtual bool PlayerSolvedPuzzle { get; set; }
    }
}
