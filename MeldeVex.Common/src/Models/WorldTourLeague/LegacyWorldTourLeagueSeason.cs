/*
 * Protobuf contract for a legacy season: id, start and end dates, global rank prizes, its leagues
 * and a global shard count. The active-season, metadata and season-results contracts reuse it.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    public class LegacyWorldTourLeagueSeason
	{
		[ProtoMember(1)]
		public string SeasonId { get; set; }

		[ProtoMember(2)]
		public DateTime StartDate { get; set; }

		[ProtoMember(3)]
		public DateTime EndDate { get; set; }

		[ProtoMember(4)]
		public List<TournamentRankPrize> GlobalRankPrizes { get; set; }

		[ProtoMember(5)]
		public List<LegacyWorldTourLeague> Leagues { get; set; }

		[ProtoMember(6)]
		public int GlobalShardCount { get; set; }
	}
}
