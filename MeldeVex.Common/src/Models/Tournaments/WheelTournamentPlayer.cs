/*
 * Protobuf state of a player in a tournament: optional rank and cumulative score, a list of
 * scores, and whether they entered.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
    [ProtoContract]
    public class WheelTournamentPlayer
    {
        /// <summary>
        /// Starts Scores as an empty list, so it is non-null before any score arrives.
        /// </summary>
        public WheelTournamentPlayer()
        {
            Scores = new List<long>();
        }

        [ProtoMember(1)]
        public long? Rank { get; set; }

        [ProtoMember(2)]
        public List<long> Scores { get; set; }

        [ProtoMember(3)]
        public long? CumulativeScore { get; set; }

        [ProtoMember(4)]
        public bool HasEntered { get; set; }
    }
}
