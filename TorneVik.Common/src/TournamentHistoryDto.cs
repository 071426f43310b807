/*
 * Pairs a tournament with one player's record in it, plus a flag for whether its leaderboard is
 * available.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentHistoryDto
    {
        [ProtoMember(1)]
        public TournamentDto Tournament { get; set; }

        [ProtoMember(2)]
        public TournamentPlayerDto Player { get; set; }

        [ProtoMember(3)]
        public bool LeaderboardAvailable { get; set; }
    }
}
