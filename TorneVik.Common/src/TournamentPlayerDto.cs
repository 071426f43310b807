/*
 * Serializes one player's state in a tournament. It holds placement and prize results, score
 * statistics, entry counts and commodity spending. TournamentHistoryDto embeds it, and
 * TournamentResultsDto reads PrizeCategory and PrizesWon from it.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentPlayerDto
    {
        //metadata
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public string TournamentId { get; set; }

        [ProtoMember(3)]
        public string SubTournamentId { get; set; }

        [ProtoMember(4)]
        public int? Level { get; set; }

        /// <summary>
        /// Rank and FinalRank are separate nullable values, so either can be unset on its own.
        /// </summary>
        [ProtoMember(5)]
        public long? Rank { get; set; }

        [ProtoMember(6)]
        public long? FinalRank { get; set; }

        [ProtoMember(7)]
        public TournamentPrizeCategory PrizeCategory { get; set; }

        [ProtoMember(8), Obsolete]
        public long? PrizeWon { get; set; }

        /// <summary>
        /// Has no ProtoMember, so this list is left out of the serialized form even though the
        /// obsolete tag 8 beside it is still written.
        /// </summary>
        public List<TournamentCommodity> PrizesWon { get; set; }

        [ProtoMember(9), Obsolete]
        public long? BuddiesListPrizeWon { get; set; }

        /// <summary>
        /// Also has no ProtoMember, so it too is skipped during serialization.
        /// </summary>
        public List<TournamentCommodity> BuddiesListPrizesWon { get; set; }

        [ProtoMember(10)]
        public int? NumberOfBuddiesBeaten { get; set; }

        //player related data
        [ProtoMember(11)]
        public long? MinScore { get; set; }

        [ProtoMember(12)]
        public long? MaxScore { get; set; }

        [ProtoMember(13)]
        public long? AverageScore { get; set; }

        /// <summary>
        /// Holds one long per element with no ordering rule enforced here.
        /// </summary>
        [ProtoMember(14)]
        public List<long> CumulativeScores { get; set; }

        [ProtoMember(15)]
        public int Entries { get; set; }

        /// <summary>
        /// Stored apart from Entries, so the two counts can differ.
        /// </summary>
        [ProtoMember(16)]
        public int CompletedEntries { get; set; }

        [ProtoMember(17), Obsolete]
        public decimal? TotalPricePaid { get; set; }

        /// <summary>
        /// A non-nullable decimal that defaults to 0, unlike the obsolete nullable TotalPricePaid
        /// before it.
        /// </summary>
        [ProtoMember(18)]
        public decimal TotalPrimaryCommodityUsed { get; set; }

        [ProtoMember(19)]
        public DateTime? LastInvitedTime { get; set; }
    }
}
