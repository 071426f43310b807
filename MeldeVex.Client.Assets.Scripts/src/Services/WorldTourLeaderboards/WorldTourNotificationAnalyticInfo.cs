/*
 * Holds the data of one analytics event about a World Tour player notification, on top of the base
 * analytics fields. The nullable leaderboard, rank and award numbers stay null when a notification
 * carries none of them.
 */
#region

using MeldeVex.Common;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards
{
    // Abstraction of analytics for the World Tour player notifications
    public class WorldTourNotificationAnalyticInfo : WorldTourAnalyticsInfoBase
    {
        public string NotificationType { get; set; }
        public WorldTourNotificationAction Action { get; set; }
        public WorldTourLeaderboard? Leaderboard { get; set; }
        public int? Rank { get; set; }
        public string AwardType { get; set; }
        public int? AwardAmount { get; set; }
        public int? FinalBalance { get; set; }
        public WorldTourLeaderboardsPromotionType LeagueMovement { get; set; }
    }
}
