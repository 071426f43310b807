/*
 * Protobuf response that holds only the active legacy season, without the player status or pending
 * results.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class LegacyWorldTourLeagueSeasonMetadataResponse
    {
        [ProtoMember(1)]
        public LegacyWorldTourLeagueSeason ActiveSeason { get; set; }
    }
}
