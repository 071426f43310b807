/*
 * Describes one player's fast-play entry as a serialized record. It holds who entered, the room
 * and tier, the answer given, when the entry was made, its status, and the outcome as rank, entry
 * count, score and rewards.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.FastPlay
{
    [ProtoContract]
    public class FastPlayPlayerEntryDto
    {
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public string RoomId { get; set; }

        [ProtoMember(3)]
        public string PuzzleAnswer { get; set; }

        [ProtoMember(4)]
        public FastPlayTierDto Tier { get; set; }

        [ProtoMember(5)]
        public DateTime EntryDate { get; set; }

        [ProtoMember(6)]
        public FastPlayStatus Status { get; set; }

        /// <summary>
        /// Rank and NumEntries are nullable ints, so either can be absent. Score is a non-nullable
        /// long and always carries a value.
        /// </summary>
        [ProtoMember(7)]
        public int? Rank { get; set; }

        [ProtoMember(8)]
        public int? NumEntries { get; set; }

        [ProtoMember(9)]
        public long Score { get; set; }

        [ProtoMember(10)]
        public List<Prize> RewardsWon { get; set; }
    }
}
