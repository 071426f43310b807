/*
 * Protobuf result of a tournament win, joining the tournament header, the player's rank and
 * scores, and the prizes won.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Tournaments
{
    [ProtoContract]
    public class TournamentWinResult
    {
        [ProtoMember(1)]
        public TournamentHeader TournamentHeader { get; set; }

        [ProtoMember(2)]
        public WheelTournamentPlayer TournamentPlayer { get; set; }

        [ProtoMember(3)]
        public List<Prize> PrizesWon { get; set; }
    }
}
