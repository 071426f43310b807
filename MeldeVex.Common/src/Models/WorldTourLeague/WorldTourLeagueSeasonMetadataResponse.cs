/*
 * Protobuf response carrying the active World Tour League season, registered for use inside the
 * generic Response wrapper.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<WorldTourLeagueSeasonMetadataResponse>))]
    public class WorldTourLeagueSeasonMetadataResponse
    {
        [ProtoMember(1)]
        public WorldTourLeagueSeason ActiveSeason { get; set; }
    }
}
