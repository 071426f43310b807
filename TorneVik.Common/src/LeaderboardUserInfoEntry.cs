/*
 * Serializes one leaderboard row, and LeaderboardUserInfoResponse fills it field by field from
 * generic entries.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class LeaderboardUserInfoEntry
    {
        [ProtoMember(1)]
        public int UserId { get; set; }
        [ProtoMember(2)]
        public long Rank { get; set; }
        /// <summary>
        /// Nullable, unlike Rank, so a row can leave its display rank unset.
        /// </summary>
        [ProtoMember(3)]
        public long? DisplayRank { get; set; }
        [ProtoMember(4)]
        public long Score { get; set; }
        [ProtoMember(5)]
        public UserInfo Player { get; set; }
    }
}
