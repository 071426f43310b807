/*
 * Record of a standard round: turn list, solved flag and category family, keyed by user and
 * puzzle.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Turn;

namespace MeldeVex.Common.Models.RoundRecord
{
    [ProtoContract]
    public class RoundRecordStandard : RoundRecord
    {
        [ProtoMember(1)]
        public List<Turn.Turn> Turns { get; set; }

        [ProtoMember(2)]
        public bool Solved { get; set; }

        [ProtoMember(3)]
        public string CategoryFamily { get; set; }

        /// <summary>
        /// Warns any direct caller. The serializer needs it, and it leaves both ids at zero.
        /// </summary>
        [Obsolete("For serializer use only.")]
        public RoundRecordStandard() { }

        /// <summary>
        /// Turns stays null until the caller adds a list.
        /// </summary>
        public RoundRecordStandard(int userId, int puzzleId)
        {
            UserId = userId;
            PuzzleId = puzzleId;
        }
    }
}
