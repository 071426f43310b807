/*
 * Property bags for World Tour analytics. The abstract base holds the season start, end, id and
 * level shared by these records. The leaderboards subclass adds page, balance and an optional rank
 * that may be null.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards
{
    using System;

    public abstract class WorldTourAnalyticsInfoBase
    {
        protected WorldTourAnalyticsInfoBase()
        {
        }

        public DateTime SeasonStart { get; set; }

        public DateTime SeasonEnd { get; set; }

        public string SeasonId { get; set; }

        public string SeasonLevel { get; set; }
    }

    public class WorldTourLeaderboardsAnalyticInfo : WorldTourAnalyticsInfoBase
    {
        public WorldTourLeaderboardsAnalyticInfo()
        {
        }

        public string Page { get; set; }

        public int Balance { get; set; }

        public int? Rank { get; set; }
    }
}
