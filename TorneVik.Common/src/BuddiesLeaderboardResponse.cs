/*
 * Generic protobuf response carrying leaderboard rows, plus an invite list of player entries and
 * text messages.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class BuddiesLeaderboardResponse<T> where T : UserInfo, new()
    {
        [ProtoMember(1)]
        public List<LeaderboardEntry<T>> Leaderboard { get; set; }

        [ProtoMember(2)]
        public List<PlayerEntry> InviteList { get; set; }

        [ProtoMember(3)]
        public List<string> Messages { get; set; }
    }
}
