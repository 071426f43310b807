/*
 * Null-tolerant helpers for world-tour leagues. They turn league thresholds into rank positions,
 * find a league by id, and compare season or cycle dates with the current UTC time.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    using System;
    using MeldeVex.Common.Models.WorldTourLeague;

    public static class WorldTourLeaderboardsExtensions
    {
        public static int GetPromotionPosition(this WorldTourLeague league)
        {
            if (league == null || !league.PromotionThreshold.HasValue)
            {
                return 0;
            }

            return league.PromotionThreshold.Value;
        }

        public static int GetDemotionPosition(this WorldTourLeague league)
        {
            if (league == null)
            {
                return int.MaxValue;
            }

            if (!league.DemotionThreshold.HasValue)
            {
                return league.MaxShardSize + 1;
            }

            // The demotion threshold counts places from the bottom, so MaxShardSize 50 with
            // threshold 10 gives 41. Without a threshold the result is one past the shard size,
            // and a null league gives int.MaxValue.
            return league.MaxShardSize - league.DemotionThreshold.Value + 1;
        }

        public static WorldTourLeague GetLeagueById(this WorldTourLeagueSeason season, string leagueId)
        {
            return season?.Leagues.Find(x => x.Id == leagueId);
        }

        public static bool IsSeasonActive(this WorldTourLeagueSeason season)
        {
            // Both date bounds are exclusive, and a season with a null or empty Id is never
            // active. IsSeasonEnded, by contrast, treats a null season as ended.
            return season != null &&
                   !string.IsNullOrEmpty(season.Id) &&
                   season.StartDate < DateTime.UtcNow &&
                   season.EndDate > DateTime.UtcNow;
        }

        public static bool IsSeasonEnded(this WorldTourLeagueSeason season)
        {
            return season == null || season.EndDate <= DateTime.UtcNow;
        }

        public static bool IsCycleEnded(this WorldTourLeagueCycleSchedule cycleSchedule)
        {
            return cycleSchedule == null || cycleSchedule.EndDateTime <= DateTime.UtcNow;
        }
    }
}
