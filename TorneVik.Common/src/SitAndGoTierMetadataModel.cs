/*
 * Protobuf definition of one Sit and Go tier: name, description and icon, entry cost as a
 * commodity key and quantity, free entry count, player and duration limits, and rank-based
 * rewards.
 */
namespace TorneVik.Common
{
    using System.Collections.Generic;
    using ProtoBuf;

    [ProtoContract]
    public class SitAndGoTierMetadataModel
    {
        [ProtoMember(1)]
        public int TierId { get; set; }

        [ProtoMember(2)]
        public string TierName { get; set; }

        [ProtoMember(3)]
        public string TierDescription { get; set; }

        [ProtoMember(4)]
        public string EntryCommodityKey { get; set; }

        [ProtoMember(5)]
        public int EntryCommodityQuantity { get; set; }

        [ProtoMember(6)]
        public int NumFreeEntries { get; set; }

        [ProtoMember(7)]
        public int MaxPlayers { get; set; }

        [ProtoMember(8)]
        public int MaxDurationMinutes { get; set; }

        [ProtoMember(9)]
        public string TierIconUrl { get; set; }

        /// <summary>
        /// Each SitAndGoRankReward pairs a rank threshold and method with its rewards.
        /// </summary>
        [ProtoMember(10)]
        public List<SitAndGoRankReward> RankRewards { get; set; }
    }
}
