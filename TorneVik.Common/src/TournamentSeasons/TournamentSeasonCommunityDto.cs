/*
 * Season-wide figure: the total number of matches played.
 */
using ProtoBuf;

namespace TorneVik.Common.TournamentSeasons
{
    [ProtoContract]
    public class TournamentSeasonCommunityDto
    {
        [ProtoMember(1)]
        public int TotalMatchesPlayed { get; set; }
    }
}
