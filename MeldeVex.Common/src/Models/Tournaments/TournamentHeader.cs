/*
 * Protobuf summary of a tournament: its identity and type, its start time, optional end and
 * last-entry times, and its status. It also holds ante and show-entry costs, rank prizes, and the
 * linked score config and wheels.
 */
using System;
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
	[ProtoContract]
    [ProtobufGenericType(typeof(Dictionary<string, TournamentHeader>))]
    public class TournamentHeader
	{
        [ProtoMember(1)]
        public string Id { get; set; }

	    [ProtoMember(2)]
	    public string Name { get; set; }

        [ProtoMember(3)]
        public TournamentType Type { get; set; }

        [ProtoMember(4)]
        public DateTime Start { get; set; }

        /// <summary>
        /// End, LastEntry, AnteCost and both wheel ids are nullable, so check for a value before
        /// using them.
        /// </summary>
        [ProtoMember(5)]
        public DateTime? End { get; set; }

        [ProtoMember(6)]
        public DateTime? LastEntry { get; set; }

        [ProtoMember(7)]
        public TournamentStatus Status { get; set; }
        
        [ProtoMember(8)]
        public String AnteCommodityKey { get; set; }

        [ProtoMember(9)]
        public int? AnteCost { get; set; }

        [ProtoMember(10)]
        public string ShowEntryCommodityKey { get; set; }
        
        [ProtoMember(11)]
        public List<int> ShowEntryCosts { get; set; }

        /// <summary>
        /// Rank prize levels, each with the rank type and threshold that earn it.
        /// </summary>
        [ProtoMember(12)]
        public List<TournamentRankPrize> RankPrizes { get; set; }

        [ProtoMember(13)]
        public string TieredScoreConfigName { get; set; }

        [ProtoMember(14)]
        public int? BonusWheelId { get; set; }

        [ProtoMember(15)]
        public int? StandardWheelId { get; set; }

    }
}
