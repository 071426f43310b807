/*
 * Protobuf pair of a user's league progress score and rank, marked for Response and for
 * string-keyed dictionary use.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    [ProtobufGenericType(typeof(System.Collections.Generic.Dictionary<string, LeagueUserProgress>))]
    public class LeagueUserProgress
    {
        [ProtoMember(1)]
        public long Progress{ get ;set; }

        [ProtoMember(2)]
        public long Rank { get; set; }
    }
}
