/*
 * Defines one fast-play tier as serialized data: its name and description, the commodity key and
 * quantity charged to enter, the player cap, the time limit in minutes and the prizes paid per
 * rank.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Common.Models.FastPlay
{
    [ProtoContract]
    public class FastPlayTierDto
    {
        [ProtoMember(1)]
        public int TierId { get; set; }

        [ProtoMember(2)]
        public string TierName { get; set; }

        [ProtoMember(3)]
        public string TierDescription { get; set; }

        /// <summary>
        /// The entry cost is split into a commodity key and a separate quantity under tag 5, not a
        /// Prize object.
        /// </summary>
        [ProtoMember(4)]
        public string EntryCommodityKey { get; set; }

        [ProtoMember(5)]
        public int EntryCommodityQuantity { get; set; }
        
        [ProtoMember(6)]
        public int MaxPlayers { get; set; }

        [ProtoMember(7)]
        public int MaxDurationMinutes { get; set; }

        [ProtoMember(8)]
        public List<TournamentRankPrize> RankPrizes { get; set; }
    }
}
