/*
 * In-memory prize drop setup for a show: seed, roll history, collectible configuration, commodity
 * weights by puzzle type, toss-up prize, and nested category weights for standard and bonus
 * rounds. It is serialized through ShowPrizeDropsSurrogate, which stores each list of lists as a
 * dictionary keyed by int. Implicit conversions move data between the two forms.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    /// <summary>
    /// protobuf-net does not serialize a list of lists directly, so the data goes through the
    /// surrogate on the wire.
    /// </summary>
    [ProtoContract]
    [ProtobufSurrogate(typeof(ShowPrizeDropsSurrogate))]
    public class ShowPrizeDrops
    {
        [ProtoMember(1)]
        public int Seed { get; set; }

        [ProtoMember(2)]
        public RollHistory RollHistory { get; set; }

        [ProtoMember(3)]
        public CollectibleDropConfiguration CollectibleDropConfiguration { get; set; }

        [ProtoMember(4)]
        public Dictionary<PuzzleType, List<WeightedPrizeDrop>> CommodityPrizeDropDistributions { get; set; }

        [ProtoMember(5)]
        public Prize TossUpPrize { get; set; }

        /// <summary>
        /// A list of lists, so it is carried as an int-keyed dictionary in the surrogate.
        /// </summary>
        [ProtoMember(6)]
        public List<List<WeightedPrizeDropCategory>> StandardRoundPrizeCategoryDistribution { get; set; }

        /// <summary>
        /// Each slice type maps to its own list of lists, and each of those is converted on its
        /// own.
        /// </summary>
        [ProtoMember(7)]
        public Dictionary<SliceType, List<List<WeightedPrizeDropCategory>>> BonusRoundPrizeCategoryDistributions { get; set; }
    }

    /// <summary>
    /// Wire form of ShowPrizeDrops. It has the same field numbers, with each nested list replaced
    /// by a dictionary keyed by int.
    /// </summary>
    [ProtoContract]
    public class ShowPrizeDropsSurrogate
    {
        [ProtoMember(1)]
        public int Seed { get; set; }

        [ProtoMember(2)]
        public RollHistory RollHistory { get; set; }

        [ProtoMember(3)]
        public CollectibleDropConfiguration CollectibleDropConfiguration { get; set; }

        [ProtoMember(4)]
        public Dictionary<PuzzleType, List<WeightedPrizeDrop>> CommodityPrizeDropDistributions { get; set; }

        [ProtoMember(5)]
        public Prize TossUpPrize { get; set; }

        [ProtoMember(6)]
        public Dictionary<int, List<WeightedPrizeDropCategory>> StandardRoundPrizeCategoryDistribution { get; set; }

        [ProtoMember(7)]
        public Dictionary<SliceType, Dictionary<int, List<WeightedPrizeDropCategory>>> BonusRoundPrizeCategoryDistributions { get; set; }

        /// <summary>
        /// A null input gives null. Seed, roll history, configuration, commodity map and toss-up
        /// prize are assigned by reference, so both objects share them.
        /// </summary>
        public static implicit operator ShowPrizeDropsSurrogate(ShowPrizeDrops value)
        {
            if (value == null)
            {
                return null;
            }

            var surrogate = new ShowPrizeDropsSurrogate
            {
                Seed = value.Seed,
                RollHistory = value.RollHistory,
                CollectibleDropConfiguration = value.CollectibleDropConfiguration,
                CommodityPrizeDropDistributions = value.CommodityPrizeDropDistributions,
                TossUpPrize = value.TossUpPrize,
                StandardRoundPrizeCategoryDistribution = value.StandardRoundPrizeCategoryDistribution.ToListDictionary(),
            };

            // When the source map is null or empty by IsNullOrEmpty, the surrogate's map stays
            // null. An empty map therefore comes back as null.
            if (!value.BonusRoundPrizeCategoryDistributions.IsNullOrEmpty())
            {
                surrogate.BonusRoundPrizeCategoryDistributions = new Dictionary<SliceType, Dictionary<int, List<WeightedPrizeDropCategory>>>();
                foreach (var kvp in value.BonusRoundPrizeCategoryDistributions)
                {
                    // Slice keys are kept as they are. Only each value is converted to its
                    // dictionary form.
                    surrogate.BonusRoundPrizeCategoryDistributions[kvp.Key] = kvp.Value.ToListDictionary();
                }
            }

            return surrogate;
        }

        /// <summary>
        /// Reverse of the conversion above. The standard distribution is always converted back, and
        /// the bonus map is rebuilt only when it has entries.
        /// </summary>
        public static implicit operator ShowPrizeDrops(ShowPrizeDropsSurrogate surrogate)
        {
            var value = new ShowPrizeDrops
            {
                Seed = surrogate.Seed,
                RollHistory = surrogate.RollHistory,
                CollectibleDropConfiguration = surrogate.CollectibleDropConfiguration,
                CommodityPrizeDropDistributions = surrogate.CommodityPrizeDropDistributions,
                TossUpPrize = surrogate.TossUpPrize,
                StandardRoundPrizeCategoryDistribution = surrogate.StandardRoundPrizeCategoryDistribution.ToNestedList(),
            };

            if (!surrogate.BonusRoundPrizeCategoryDistributions.IsNullOrEmpty())
            {
                value.BonusRoundPrizeCategoryDistributions = new Dictionary<SliceType, List<List<WeightedPrizeDropCategory>>>();
                foreach (var kvp in surrogate.BonusRoundPrizeCategoryDistributions)
                {
                    // Each slice's dictionary becomes a list of lists again under the same key.
                    value.BonusRoundPrizeCategoryDistributions[kvp.Key] = kvp.Value.ToNestedList();
                }
            }

            return value;
        }
    }
}
