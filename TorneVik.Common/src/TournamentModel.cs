/*
 * Serializes an active tournament for a response: its metadata, leaderboard ids, rank standings
 * and the player's data.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class TournamentModel
    {
        [ProtoMember(1)]
        public TournamentMetadataModel TournamentMetadata { get; set; }

        [ProtoMember(2)]
        public string LeaderboardId { get; set; }

        /// <summary>
        /// Declared before tags 3 and 4; the tag numbers, not declaration order, fix the wire
        /// layout.
        /// </summary>
        [ProtoMember(5)]
        public string BuddiesLeaderboardId { get; set; }

        /// <summary>
        /// Each standing pairs a rank threshold with its rewards.
        /// </summary>
        [ProtoMember(3)]
        public List<TournamentRankStanding> Standings { get; set; }

        [ProtoMember(4)]
        public ActiveTournamentV4PlayerModel PlayerData { get; set; }
    }
}
