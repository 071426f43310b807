/*
 * Asks to enter a user into a tournament, carrying the entry commodity key and cost the client
 * expects along with two flags that affect entry.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentEntryRequest
    {
        [ProtoMember(1)]
        public string TournamentId { get; set; }

        [ProtoMember(2)]
        public int UserId { get; set; }

        [ProtoMember(3)]
        public string GameId { get; set; }

        [ProtoMember(4)]
        public string ExpectedEntryCommodityKey { get; set; }

        /// <summary>
        /// Nullable, so a request may name no expected cost at all.
        /// </summary>
        [ProtoMember(5)]
        public decimal? ExpectedEntryCost { get; set; }

        [ProtoMember(6)]
        public bool ForceEntry { get; set; }

        /// <summary>
        /// Sent alongside ForceEntry; how either flag changes entry is decided by whoever handles
        /// the request.
        /// </summary>
        [ProtoMember(7)]
        public bool IncentivizedVideoOverrideCost { get; set; }
    }
}
