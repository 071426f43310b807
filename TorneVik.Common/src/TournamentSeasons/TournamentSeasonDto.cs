/*
 * Bundles a tournament season's info, the player's standing and the community totals into one DTO.
 * None is initialized, so each part may be null.
 */
using ProtoBuf;

namespace TorneVik.Common.TournamentSeasons
{
    [ProtoContract]
    public class TournamentSeasonDto
    {
        [ProtoMember(1)]
        public TournamentSeasonInfoDto Season { get; set; }

        [ProtoMember(2)]
        public TournamentSeasonPlayerDto Player { get; set; }

        [ProtoMember(3)]
        public TournamentSeasonCommunityDto Community { get; set; }
    }
}
