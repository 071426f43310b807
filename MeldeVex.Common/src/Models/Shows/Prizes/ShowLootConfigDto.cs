/*
 * Loot tables for a show, one for standard prizes and one for bonus prizes. Random prizes are
 * drawn from a seeded generator. For the same Seed, a fresh instance yields the same series of
 * draws, and standard and bonus draws share that one series.
 */
using System;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;
using TorneVik.Common.PrizeBoxes;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ShowLootConfigDto
    {
        /// <summary>
        /// Not serialized. It is created from Seed on the first draw and reused after that.
        /// </summary>
        private Random _random;

        [ProtoMember(1)]
        public int Seed { get; set; }

        [ProtoMember(2)]
        public PrizeBoxTypeDto StandardLootConfig { get; set; }

        [ProtoMember(3)]
        public PrizeBoxTypeDto BonusLootConfig { get; set; }

        public PrizeBoxContentDto GetStandardRandomPrize() => GetRandomPrize(standardPrize: true);

        public PrizeBoxContentDto GetBonusRandomPrize() => GetRandomPrize();

        PrizeBoxContentDto GetRandomPrize(bool standardPrize = false)
        {
            // The ?? binds inside the false branch. Standard draws use only StandardLootConfig,
            // and bonus draws fall back to it when BonusLootConfig is null.
            var config = standardPrize ? StandardLootConfig : BonusLootConfig ?? StandardLootConfig;

            // With no table, or an empty one, the result is null and the generator is not created.
            if (config?.Loot == null || config.Loot.Count == 0)
                return null;

            if (_random == null)
                _random = new Random(Seed);

            // Each entry's Chance is truncated to an int to serve as its weight, so a Chance of
            // 2.9 weighs 2.
            var selection = config.Loot.Select(l => TorneVik.Common.Tuple.Create(l, (int)l.Chance)).ToList().PickRandomWeighted(_random);
            // Random.Next leaves out its upper bound, so Max + 1 lets Max itself be drawn; when
            // Min equals Max the result is Min.
            var quantity = _random.Next(selection.Min, selection.Max + 1);

            return new PrizeBoxContentDto
            {
                CommodityKey = selection.CommodityKey,
                Quantity = quantity
            };
        }
    }
}
