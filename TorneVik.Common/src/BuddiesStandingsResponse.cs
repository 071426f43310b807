/*
 * Protobuf contract summarizing buddies standings: the top score, the top player and the list of
 * buddy prizes.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class BuddiesStandingsResponse
    {
        [ProtoMember(1)]
        public long? TopScore { get; set; }

        [ProtoMember(2)]
        public UserInfo TopPlayer { get; set; }

        [ProtoMember(3)]
        public List<CappedTournamentCommodity> BuddyPrizes { get; set; }

        /// <summary>
        /// Not serialized; takes the first prize's Cap when set, otherwise its Quantity (Cap null,
        /// Quantity 500 gives 500), and null when BuddyPrizes.IsNullOrEmpty() holds.
        /// </summary>
        [Obsolete]
        public long? BuddyPrize => BuddyPrizes.IsNullOrEmpty() ? (long?)null : (long?)BuddyPrizes[0].Cap.GetValueOrDefault(BuddyPrizes[0].Quantity);
    }
}
