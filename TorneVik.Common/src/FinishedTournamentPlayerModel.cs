/*
 * Protobuf result of a finished tournament for one player: optional rank and score, and the prizes
 * won.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class FinishedTournamentPlayerModel
    {
        [ProtoMember(1)]
        public long? Rank { get; set; }

        [ProtoMember(2)]
        public long? Score { get; set; }

        [ProtoMember(3)]
        public List<TournamentCommodity> PrizesWon { get; set; }
    }
}
