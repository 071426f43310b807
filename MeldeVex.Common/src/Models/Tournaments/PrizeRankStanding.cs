/*
 * Protobuf pair of a tournament rank prize and its associated rank score.
 */
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
	[ProtoContract]
	public class PrizeRankStanding
	{
        [ProtoMember(1)]
        public TournamentRankPrize RankPrize { get; set; }

	    [ProtoMember(2)]
	    public long RankScore { get; set; }
	}
}
