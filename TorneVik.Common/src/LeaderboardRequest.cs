/*
 * Leaderboard request adding a tournament id and optional prize category to the shared base
 * parameters.
 */
namespace TorneVik.Common
{
    public class LeaderboardRequest : LeaderboardRequestBase
    {
        /// <summary> ["GlobalTournament"]</summary>
        public string TournamentId { get; set; }

        public TournamentPrizeCategory? TournamentPrizeCategory { get; set; }
    }
}
