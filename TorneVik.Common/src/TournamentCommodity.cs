/*
 * Describes a commodity amount by key and category for protobuf serialization. Two subclasses
 * extend it: one adds an optional cap, the other a min and max score.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentCommodity
    {
        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string CategoryKey { get; set; }

        /// <summary>
        /// A decimal, so quantities need not be whole numbers.
        /// </summary>
        [ProtoMember(3)]
        public decimal Quantity { get; set; }

        [ProtoMember(4)]
        public CommodityItemType ItemType { get; set; }

        /// <summary>
        /// Uses tag 6, and no member in this type uses tag 5.
        /// </summary>
        [ProtoMember(6)]
        public bool IsHidden { get; set; }
    }

    [ProtoContract]
    public class CappedTournamentCommodity : TournamentCommodity
    {
        /// <summary>
        /// Subclass tags start at 101, well clear of the base type's tags 1 to 6.
        /// </summary>
        [ProtoMember(101)]
        public decimal? Cap { get; set; }
    }

    [ProtoContract]
    public class RangedTournamentCommodity : TournamentCommodity
    {
        /// <summary>
        /// MinScore and MaxScore hold a score range that this commodity is tied to.
        /// </summary>
        [ProtoMember(101)]
        public int MinScore { get; set; }

        [ProtoMember(102)]
        public int MaxScore { get; set; }
    }
}
