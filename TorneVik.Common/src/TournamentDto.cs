using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Full tournament description sent to clients; new fields need fresh tag numbers never used
    /// before.
    /// </summary>
    [ProtoContract]
    public class TournamentDto
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public int Game { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public DateTime Start { get; set; }

        [ProtoMember(5)]
        public DateTime? End { get; set; }

        [ProtoMember(6)]
        public DateTime? LastEntry { get; set; }

        [ProtoMember(7)]
        public TournamentType Type { get; set; }

        [ProtoMember(8)]
        public TournamentSubType SubType { get; set; }

        [ProtoMember(9)]
        public TournamentStatus Status { get; set; }

        [ProtoMember(10)]
        public int FirstEntryCost { get; set; }

        [ProtoMember(11)]
        public List<TournamentCommodity> EntryCommodities { get; set; }

        /// <summary>
        /// Kept with its tag so older payloads still read; new code uses EntryCommodities.
        /// </summary>
        [ProtoMember(12), Obsolete]
        public int? ReentryCost { get; set; }

        [ProtoMember(13)]
        public int? LeaderboardRankConfigId { get; set; }

        /// <summary>
        /// this will be set to the grand price when we only have one prize (paying out to the winner)
        /// </summary>
        [ProtoMember(14), Obsolete]
        public long GrandPrize { get; set; }

        /// <summary>
        /// this will be a list of all prizes for a specific placement, replacing =
        /// Place, PlacePrize, HonorableMention, HonorableMentionPrize and GrandPrize
        /// </summary>
        public List<TournamentCommodity> GrandPrizes { get; set; }

        /// <summary>
        /// Double, so this may be a fraction rather than a whole place count; the rank method
        /// decides.
        /// </summary>
        [ProtoMember(15)]
        public double PlaceRank { get; set; }

        /// <summary>
        /// this will be set to the place prize when we have multiple prizes
        /// </summary>
        [ProtoMember(16), Obsolete]
        public long PlacePrize { get; set; }

        /// <summary>
        /// this will be a list of all prizes for a specific placement, replacing =
        /// Place, PlacePrize, HonorableMention, HonorableMentionPrize and GrandPrize
        /// </summary>
        public List<TournamentCommodity> PlacePrizes { get; set; }

        [ProtoMember(17)]
        public double HonorableMentionRank { get; set; }

        /// <summary>
        /// this will be set to the honorable mention prize when we have multiple prizes
        /// </summary>
        [ProtoMember(18), Obsolete]
        public long HonorableMentionPrize { get; set; }

        /// <summary>
        /// this will be a list of all prizes for a specific placement, replacing =
        /// Place, PlacePrize, HonorableMention, HonorableMentionPrize and GrandPrize
        /// </summary>
        public List<TournamentCommodity> HonorableMentionPrizes { get; set; }

        [ProtoMember(19)]
        public List<RangedTournamentCommodity> RangedPrizes { get; set; }

        [ProtoMember(20)]
        public LeaderboardRankMethod RankMethod { get; set; }

        [ProtoMember(21)]
        public int? PromoId { get; set; }
        
        [ProtoMember(22)]
        public PromoDisplayBehavior PromoDisplayBehavior { get; set; }

        [ProtoMember(23)]
        public string IconUrl { get; set; }

        /// <summary>
        /// Free-form key and value pairs; null and empty both mean no metadata.
        /// </summary>
        [ProtoMember(24)]
        public Dictionary<string, string> Metadata { get; set; }

        [ProtoMember(25)]
        public int? Level { get; set; }

        [ProtoMember(26)]
        public string LeaderboardId { get; set; }

        [ProtoMember(27)]
        public string BuddiesLeaderboardId { get; set; }

        [ProtoMember(28)]
        public bool IsReentry { get; set; }

        [ProtoMember(29)]
        public bool HasFreeEntry { get; set; }

        [ProtoMember(30)]
        public bool ShowTakeOver { get; set; }

        [ProtoMember(31)]
        public StandingsResponse Standings { get; set; }

        [ProtoMember(32)]
        public BuddiesStandingsResponse BuddiesStandings { get; set; }

        /// <summary>
        /// HashSet drops duplicate sub-tournament ids when read back.
        /// </summary>
        [ProtoMember(33)]
        public HashSet<string> SubTournamentIds { get; set; }

        [ProtoMember(34)]
        public int? NumShards { get; set; }

        [ProtoMember(35)]
        public int? NumCumulativeSlots { get; set; }

        [ProtoMember(36)]
        public string Description { get; set; }

        // not serialized
        public bool CanUseIncentivizedVideo { get; set; }
    }
}
