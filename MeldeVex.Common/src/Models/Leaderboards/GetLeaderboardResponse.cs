/*
 * Protobuf response carrying a list of leaderboard entries, tied to Response<> through
 * ProtobufGenericType.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Leaderboards
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class GetLeaderboardResponse
    {
        [ProtoMember(1)]
        public List<LeaderboardEntry> Entries { get; set; }
    }
}
