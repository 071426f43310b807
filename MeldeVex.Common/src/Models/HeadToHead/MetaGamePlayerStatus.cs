/*
 * Holds a player's standing in one cycle as a protobuf message: cycle id, rank and cycle earnings,
 * plus global and title leaderboard ranks that stay null when not set.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.HeadToHead
{
    [ProtoContract]
    public partial class MetaGamePlayerStatus
    {
        [ProtoMember(1)]
        public int CycleId { get; set; }

        [ProtoMember(2)]
        public int Rank { get; set; }

        [ProtoMember(3)]
        public int CycleEarnings { get; set; }

        [ProtoMember(4)]
        public int? GlobalLeaderboardRank { get; set; }
        
        [ProtoMember(5)]
        public int? TitleLeaderboardRank { get; set; }
    }
}
