/*
 * Protobuf record of how a user finished a league season: the season, their final progress and
 * rank, the tier reached and the rank prize earned.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class LeagueSeasonResult
    {
        [ProtoMember(1)]
        public TournamentLeagueSeason TournamentLeagueSeason { get; set; }

        [ProtoMember(2)]
        public LeagueUserProgress UserProgress { get; set; }

        [ProtoMember(3)]
        public TournamentLeagueTier TierAchieved { get; set; }

        [ProtoMember(4)]
        public TournamentRankPrize RankPrizeAchieved { get; set; }

    }
}
