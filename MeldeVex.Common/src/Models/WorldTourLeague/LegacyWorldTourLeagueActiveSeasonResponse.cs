/*
 * Protobuf response that bundles the active legacy season, a player status and the list of season
 * results still pending, each reusing the contracts alongside it.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class LegacyWorldTourLeagueActiveSeasonResponse
    {
        [ProtoMember(1)]
        public LegacyWorldTourLeagueSeason ActiveSeason { get; set; }

        [ProtoMember(2)]
        public LegacyWorldTourLeaguePlayerStatusResponse PlayerStatus { get; set; }

        [ProtoMember(3)]
        public List<LegacyWorldTourLeagueSeasonResults> PendingResults { get; set; }
    }
}
