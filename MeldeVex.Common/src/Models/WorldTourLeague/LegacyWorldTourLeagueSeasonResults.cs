/*
 * Protobuf contract that pairs a legacy season with a player's status in it. The pending-results
 * lists carry these.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    public class LegacyWorldTourLeagueSeasonResults
    {
        [ProtoMember(1)]
        public LegacyWorldTourLeagueSeason Season { get; set; }

        [ProtoMember(2)]
        public LegacyWorldTourLeaguePlayerStatusResponse PlayerStatus { get; set; }
    }
}
