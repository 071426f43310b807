/*
 * Protobuf model pairing a season's list of league prizes with a single tournament rank prize held
 * in GlobalPrizes.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    public class WorldTourLeagueSeasonPrizes
    {
        [ProtoMember(1)]
        public List<Prize> LeaguePrizes { get; set; }

        [ProtoMember(2)]
        public TournamentRankPrize GlobalPrizes { get; set; }
    }
}
