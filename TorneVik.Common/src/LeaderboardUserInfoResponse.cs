using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// This is a standard version of the leaderboard response intended for use on
    /// games that do not need to add custom data to UserInfo.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class LeaderboardUserInfoResponse
    {
        public LeaderboardUserInfoResponse()
        {
        }

        /// <summary>
        /// Interconversion constructor. Use this when converting from the
        /// backend's leaderboard response with custom data to this one.
        /// </summary>
        /// <param name="response">The response to downcast</param>
        public LeaderboardUserInfoResponse(LeaderboardResponse<UserInfo> response)
        {
            TotalEntries = response.TotalEntries;
            // Standings and each Player are shared by reference with the source response, not
            // cloned.
            Standings = response.Standings;
            // Presized to the source count so the copy loop does not reallocate.
            Leaderboard = new List<LeaderboardUserInfoEntry>(response.Leaderboard != null ? response.Leaderboard.Count : 0);
            if (response.Leaderboard != null)
            foreach (var entry in response.Leaderboard)
            {
                // Field order is irrelevant here; the wire layout comes from the ProtoMember
                // numbers below.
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

        [ProtoMember(1)]
        public List<LeaderboardUserInfoEntry> Leaderboard { get; set; }
        [ProtoMember(2)]
        public long TotalEntries { get; set; }
        [ProtoMember(3)]
        public StandingsResponse Standings { get; set; }
    }
}
