/*
 * League season with its date range, tiers and rank prizes. Medal lookups group tiers by the
 * medal's LeagueTier and order them by sub-tier. The score-and-rank lookup instead picks the
 * highest TierLevel the user qualifies for.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class TournamentLeagueSeason
    {
        [ProtoMember(1)]
        public string SeasonId { get; set; }

        [ProtoMember(2)]
        public DateTime StartDate { get; set; }

        [ProtoMember(3)]
        public DateTime EndDate { get; set; }

        [ProtoMember(4)]
        public List<TournamentLeagueTier> LeagueTiers { get; set; }

        [ProtoMember(5)]
        public List<TournamentRankPrize> SeasonRankPrizes { get; set; }

        /// <summary>
        /// Only EndDate is checked against UTC now, so a season that has not started yet still
        /// counts as active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return EndDate > DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns a new list of tiers whose medal tier matches, sorted by sub-tier ascending; it
        /// is empty when none match.
        /// </summary>
        public List<TournamentLeagueTier> LeagueTiersForMedalTier(LeagueMedalTier medalTier)
        {
            return LeagueTiers
                .FindAll(tier => tier.Medal.LeagueTier == (int)medalTier)
                .OrderBy(tier => tier.Medal.LeagueSubTier)
                .ToList();
        }

        /// <summary>
        /// This and FirstTierForMedalTier throw InvalidOperationException when no tier carries that
        /// medal tier.
        /// </summary>
        public TournamentLeagueTier HighestTierForMedalTier(LeagueMedalTier medalTier)
        {
            return LeagueTiersForMedalTier(medalTier).Last();
        }

        public TournamentLeagueTier FirstTierForMedalTier(LeagueMedalTier medalTier)
        {
            return LeagueTiersForMedalTier(medalTier).First();
        }

        /// <summary>
        /// Keeps the tiers Achieved by this score and rank, then takes the one with the highest
        /// TierLevel; Last throws when no tier is achieved.
        /// </summary>
        public TournamentLeagueTier TierForScoreAndRank(long score, long rank)
        {
            return
                LeagueTiers
                    .Where(tier => tier.Achieved(score, rank))
                    .OrderBy(tier => tier.TierLevel)
                    .Last();
        }
    }
}
