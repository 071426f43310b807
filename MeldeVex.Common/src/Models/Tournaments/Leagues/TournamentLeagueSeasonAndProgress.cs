/*
 * Pairs a league season with a user's progress. UserTier feeds that progress and rank into the
 * season's tier lookup, which throws when no tier is reached.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class TournamentLeagueSeasonAndProgress
    {
        [ProtoMember(1)]
        public TournamentLeagueSeason Season { get; set; }

        [ProtoMember(2)]
        public LeagueUserProgress UserProgress { get; set; }

        public TournamentLeagueTier UserTier
        {
            get
            {
                return Season.TierForScoreAndRank(UserProgress.Progress, UserProgress.Rank);
            }
        }   
    }
}
