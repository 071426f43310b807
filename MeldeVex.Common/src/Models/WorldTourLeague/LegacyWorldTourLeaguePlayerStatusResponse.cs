/*
 * Protobuf response with a player's legacy league standing: league id, entry number, ranks, season
 * earnings, a finalized flag and a version. Because the ranks and version are nullable, an unset
 * value differs from zero.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class LegacyWorldTourLeaguePlayerStatusResponse
    {
        [ProtoMember(1)]
        public string LeagueId { get; set; }

        [ProtoMember(2)]
        public int LeagueEntryNumber { get; set; }

        [ProtoMember(3)]
        public int? LeagueRank { get; set; }

        [ProtoMember(4)]
        public int? GlobalRank { get; set; }

        [ProtoMember(5)]
        public int SeasonEarnings { get; set; }

        [ProtoMember(6)]
        public bool Finalized { get; set; }

        [ProtoMember(7)]
        public int? Version { get; set; }
    }
}
