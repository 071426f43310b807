/*
 * Leaderboard query parameters: a load type, a 64-bit starting rank and a page size.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Leaderboards
{
    [ProtoContract]
    public partial class LeaderboardRequest
    {
        [ProtoMember(1)]
        public LeaderboardLoadType LoadType { get; set; }

        [ProtoMember(2)]
        public long StartRank { get; set; }

        [ProtoMember(3)]
        public int PageSize { get; set; }
    }
}
