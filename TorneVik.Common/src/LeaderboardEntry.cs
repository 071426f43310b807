/*
 * One protobuf leaderboard row: user id, rank, optional display rank, score and player details
 * typed by a UserInfo subclass.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class LeaderboardEntry<T> where T : UserInfo, new()
    {
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public long Rank { get; set; }

        /// <summary>
        /// Nullable and separate from the required Rank.
        /// </summary>
        [ProtoMember(3)]
        public long? DisplayRank { get; set; }

        [ProtoMember(4)]
        public long Score { get; set; }

        [ProtoMember(5)]
        public T Player { get; set; }
    }
}
