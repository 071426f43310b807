namespace TorneVik.Common
{
    /// <summary>
    /// Not a protobuf contract; the fields are sent as plain request values.
    /// </summary>
    public class LeaderboardRequestBase : Request
    {
        /// <summary> ["GT_BUDDIES"] || ["GT_PLAYER"] || ["GT_FRIENDS"] || ["OTCR"]</summary>
        public string LeaderboardId { get; set; }

        /// <summary>the user Id for session token authentication</summary>
        public int? SessionTokenUserId { get; set; }

        /// <summary> default is [BuddiesAroundUser]</summary>
        public LeaderboardLoadBehavior InitialLoad { get; set; }

        /// <summary>[InitialLoad = TournamentLeadersAndAroundUser]</summary>
        public int? LeadersPage { get; set; }

        /// <summary>
        /// How many entries to load around the user.
        /// </summary>
        public int? AroundUser { get; set; }

        /// <summary>range [Start..End] instead of "around the user"</summary>
        public long? Start { get; set; }
        /// <summary>range [Start..End] instead of "around the user"</summary>
        public long? End { get; set; }

        /// <summary>default is [Buddies]</summary>
        public LeaderboardSparseness Sparse { get; set; }

        /// <summary>
        /// Null leaves the page size to the server.
        /// </summary>
        public int? PageSize { get; set; }
    }
}
