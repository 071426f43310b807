namespace TorneVik.Common
{
    /// <summary>
    /// A plain request with no protobuf contract, unlike the responses.
    /// </summary>
    public class BuddiesLeaderboardRequest
    {
        /// <summary> ["GlobalTournament"] || ["GT_BUDDIES"] || ["GT_PLAYER"] || ["GT_FRIENDS"] || ["OTCR"]</summary>
        public string LeaderboardId { get; set; }

        /// <summary>
        /// The user whose leaderboard is requested; SessionTokenUserId is the one authenticated.
        /// </summary>
        public int? UserId { get; set; }

        /// <summary>The user Id for session token authentication</summary>
        public int? SessionTokenUserId { get; set; }

        /// <summary> ["GlobalTournament"]</summary>
        public string TournamentId { get; set; }
    }
}
