using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// This is a generic version of a leaderboard response entry intended for game
    /// developers to implement their own versions of with their own user data.
    /// </summary>
    /// <typeparam name="T">The type of data associated to each entry on the
    /// leaderboard. The base object must extend UserInfo.</typeparam>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class LeaderboardResponse<T> where T : UserInfo, new()
    {
        /// <summary>
        /// Entries are sent in list order, so the order the server fills this list is the order
        /// clients see.
        /// </summary>
        [ProtoMember(1)]
        public List<LeaderboardEntry<T>> Leaderboard { get; set; }
        /// <summary>
        /// Count of all entries on the board, which can be larger than the page carried in
        /// Leaderboard.
        /// </summary>
        [ProtoMember(2)]
        public long TotalEntries { get; set; }
        [ProtoMember(3)]
        public StandingsResponse Standings { get; set; }
    }
}
