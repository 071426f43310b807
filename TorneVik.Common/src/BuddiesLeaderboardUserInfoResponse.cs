/*
 * Flattens a generic buddies leaderboard response over UserInfo into a concrete protobuf message.
 * It copies each leaderboard entry field by field and passes the invite and message lists through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class BuddiesLeaderboardUserInfoResponse
    {
        /// <summary>
        /// Lets the serializer create an instance when reading; all three lists start null.
        /// </summary>
        public BuddiesLeaderboardUserInfoResponse() { }
        /// <summary>
        /// Flattens a generic response; its message and invite lists are shared, not copied.
        /// response.Leaderboard must not be null.
        /// </summary>
        public BuddiesLeaderboardUserInfoResponse(BuddiesLeaderboardResponse<UserInfo> response)
        {
            Messages = response.Messages;
            InviteList = response.InviteList;
            // Presized to the source count; entries keep their source order.
            Leaderboard = new List<LeaderboardUserInfoEntry>(response.Leaderboard.Count);
            foreach (var entry in response.Leaderboard)
            {
                Leaderboard.Add(new LeaderboardUserInfoEntry
                                {
                                    UserId = entry.UserId,
                                    Rank = entry.Rank,
                                    DisplayRank = entry.DisplayRank,
                                    Score = entry.Score,
                                    Player = entry.Player
                                });
            }
        }

        /// <summary>
        /// Member numbers 1 to 3 define the wire format, so renumbering breaks reading data
        /// serialized before.
        /// </summary>
        [ProtoMember(1)]
        public List<LeaderboardUserInfoEntry> Leaderboard { get; set; }

        [ProtoMember(2)]
        public List<PlayerEntry> InviteList { get; set; }

        [ProtoMember(3)]
        public List<string> Messages { get; set; }
    }
}
