/*
 * Protobuf-net contract that maps user ids to their StatsResponse, carried as tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class UsersStatsResponse
    {
        [ProtoMember(1)]
        public Dictionary<int, StatsResponse> StatsResponsesPerUser { get; set; }
    }
}
