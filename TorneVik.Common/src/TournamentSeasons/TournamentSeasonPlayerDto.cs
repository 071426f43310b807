/*
 * One player's standing in a season: entry and reward counts, a double average score and a long
 * rank.
 */
using ProtoBuf;

namespace TorneVik.Common.TournamentSeasons
{
    [ProtoContract]
    public class TournamentSeasonPlayerDto
    {
        [ProtoMember(1)]
        public int TotalEntries { get; set; }

        [ProtoMember(2)]
        public int TotalRewards { get; set; }

        [ProtoMember(3)]
        public double AverageScore { get; set; }

        [ProtoMember(4)]
        public long Rank { get; set; }
    }
}
