/*
 * Protobuf prize band of a tournament: its prizes, a rank level name, the rank type and the
 * threshold that defines the band.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
    [ProtoContract]
    public class TournamentRankPrize
    {
        [ProtoMember(1)]
        public List<Prize> Prizes { get; set; }

        [ProtoMember(2)]
        public string RankLevelName { get; set; }

        [ProtoMember(3)]
        public TournamentRankType RankType { get; set; }

        [ProtoMember(4)]
        public int RankThreshold { get; set; }
    }
}
