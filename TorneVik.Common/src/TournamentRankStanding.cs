/*
 * Serializes one rank tier: the rewards it grants, how rank is measured, the rank threshold and
 * the score tied to it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentRankStanding
    {
        [ProtoMember(1)]
        public List<TournamentCommodity> Rewards { get; set; }

        [ProtoMember(2)]
        public LeaderboardRankMethod RankMethod { get; set; }

        [ProtoMember(3)]
        public int RankThreshold { get; set; }

        [ProtoMember(4)]
        public long RankScore { get; set; }
    }
}
