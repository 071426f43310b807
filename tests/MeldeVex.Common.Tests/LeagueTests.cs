/*
 * Checks lookups on TournamentLeagueSeason across four tiers listed out of order. The tier for a
 * score and rank is the highest one whose thresholds are met. Medal-tier queries group tiers by
 * Medal.LeagueTier and order them by sub-tier. Tier builds a tier from a level, medal, sub-tier,
 * score threshold and optional rank threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Tournaments.Leagues;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class LeagueTests
    {
        private static TournamentLeagueTier Tier(int level, int medal, int subTier, long score, long? rank = null)
        {
            return new TournamentLeagueTier
            {
                TierLevel = level,
                Medal = new TournamentLeagueMedal { LeagueTier = medal, LeagueSubTier = subTier },
                ScoreThreshold = score,
                RankThreshold = rank,
            };
        }

        /// <summary>
        /// The list is out of order, so the results cannot come from list position. Tier 4 needs
        /// 5000 points and also has a rank threshold of 11.
        /// </summary>
        private static readonly TournamentLeagueSeason Season = new TournamentLeagueSeason
        {
            LeagueTiers = new List<TournamentLeagueTier>
            {
                Tier(4, 2, 2, 5000, rank: 11),
                Tier(1, 1, 1, 0),
                Tier(3, 2, 1, 2000),
                Tier(2, 1, 2, 1000),
            }
        };

        [Fact]
        public void TierForScoreAndRankIsTheHighestAchieved()
        {
            Assert.Equal(1, Season.TierForScoreAndRank(0, 0).TierLevel);
            // 2500 meets tier 3's threshold of 2000 but not tier 4's 5000, so the answer is tier
            // 3.
            Assert.Equal(3, Season.TierForScoreAndRank(2500, 50).TierLevel);
            // The top tier also needs a rank from 1 to 10.
            Assert.Equal(3, Season.TierForScoreAndRank(9000, 11).TierLevel);
            Assert.Equal(4, Season.TierForScoreAndRank(9000, 10).TierLevel);
            Assert.Equal(3, Season.TierForScoreAndRank(9000, 0).TierLevel);
        }

        [Fact]
        public void MedalTiersAreOrderedBySubTier()
        {
            // The Silver tiers are the ones with medal value 2, levels 3 and 4, returned in
            // sub-tier order.
            Assert.Equal(new[] { 3, 4 }, Season.LeagueTiersForMedalTier(LeagueMedalTier.Silver).Select(t => t.TierLevel));
            Assert.Equal(1, Season.FirstTierForMedalTier(LeagueMedalTier.Bronze).TierLevel);
            Assert.Equal(2, Season.HighestTierForMedalTier(LeagueMedalTier.Bronze).TierLevel);
            // Tiers are compared with > directly, and the highest Silver tier must rank above the
            // highest Bronze one.
            Assert.True(Season.HighestTierForMedalTier(LeagueMedalTier.Silver) > Season.HighestTierForMedalTier(LeagueMedalTier.Bronze));
            // No tier has the Gold medal, so asking for its first tier throws instead of returning
            // null.
            Assert.Throws<InvalidOperationException>(() => Season.FirstTierForMedalTier(LeagueMedalTier.Gold));
        }
    }
}
