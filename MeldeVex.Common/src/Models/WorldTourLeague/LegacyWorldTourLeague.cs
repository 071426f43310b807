/*
 * Protobuf contract for one league in a legacy season: id, rank prizes, level bounds, badge and
 * maximum shard size. MaxLevel is nullable, so it can stay unset.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    public class LegacyWorldTourLeague
	{
		[ProtoMember(1)]
		public string LeagueId { get; set; }

		[ProtoMember(2)]
		public List<TournamentRankPrize> RankPrizes { get; set; }

		[ProtoMember(3)]
		public int MinLevel { get; set; }

		[ProtoMember(4)]
		public int? MaxLevel { get; set; }

		[ProtoMember(5)]
		public LegacyWorldTourLeagueBadge Badge { get; set; }

		[ProtoMember(6)]
		public int MaxShardSize { get; set; }
	}
}
