/*
 * Record of a bonus round: solved flag, time to solve and guessed letters, keyed by user and
 * puzzle.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.RoundRecord
{
    [ProtoContract]
    public class RoundRecordBonus : RoundRecord
    {
        [ProtoMember(1)]
        public bool Solved { get; set; }

        [ProtoMember(2)]
        public float TimeToSolve { get; set; }

        [ProtoMember(3)]
        public List<Letter> GuessedLetters { get; set; }

        /// <summary>
        /// Warns any direct caller. The serializer needs it, and it leaves both ids at zero.
        /// </summary>
        [Obsolete("For serializer use only.")]
        public RoundRecordBonus() { }

        /// <summary>
        /// GuessedLetters stays null until the caller fills it.
        /// </summary>
        public RoundRecordBonus(int userId, int puzzleId)
        {
            UserId = userId;
            PuzzleId = puzzleId;
        }
    }
}
