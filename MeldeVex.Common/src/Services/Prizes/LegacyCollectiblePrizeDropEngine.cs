/*
 * Picks the next collectible prize from a list of LegacyCollectible. A rarity is either forced by
 * the caller or rolled from how many rolls have passed since the last rare. Then one item of that
 * rarity class is drawn with weights that shrink as the owned count nears the class cap.
 * Configuration, Random and the optional debug logger are set once in the constructor and used by
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Shows.Prizes;
using TorneVik.Common;
using Tuple = System.Tuple;


namespace MeldeVex.Common.Services.Prizes
{
    public class LegacyCollectiblePrizeDropEngine
    {
        private readonly CollectibleDropConfiguration _config;
        private readonly Random _random;
        private readonly ILogger _logger;

        public LegacyCollectiblePrizeDropEngine(Random random, CollectibleDropConfiguration config, ILogger logger = null)
        {
            _config = config;
            _random = random;
            _logger = logger;
        }

        public Prize GetNextCollectiblePrize(RollHistory rollHistory, IDictionary<string, int> ownedCollectiblesForLocation, IList<LegacyCollectible> allCollectiblesForLocation, Rarity? forceRarity = null)
        {
            // With no catalog the caller gets 10 of the "Diamonds" key and no random number is
            // drawn.
            if (allCollectiblesForLocation.Count == 0)
            {
                Log("Empty collectible list given to GetNextCollectiblePrize, using the default instead");
                return new Prize("Diamonds", 10);
            }
            Log("Entering GetNextCollectiblePrize with rollsSinceLastRare={0}", rollHistory.RollsSinceLastRare);
            // Only an unforced call consults the roll history.
            if (forceRarity == null)
            {
                // try to determine rarity
                forceRarity = MakeRarityRoll(rollHistory);
            }
            return MakeSelectionRoll(forceRarity.Value, ownedCollectiblesForLocation, allCollectiblesForLocation);
        }

        private void Log(string format, params object[] args)
        {
            // A null logger turns every Log call into a no-op, though callers still build their
            // arguments.
            if(_logger != null)
                _logger.Log(LogLevel.Debug, string.Format(format, args));
        }

        public Rarity MakeRarityRoll(RollHistory rollHistory)
        {
            var rollsSinceLastRare = rollHistory.RollsSinceLastRare;
            var minRolls = _config.MinRollsBetweenRares;
            var maxRolls = _config.MaxRollsBetweenRares;
            var exponent = _config.RarityRollExponent;

            var rareOdds = CalculateRarityOdds(rollsSinceLastRare, minRolls, maxRolls, exponent);
            // Any odds of 1 or more make this branch certain, since NextDouble never reaches 1.
            if (_random.NextDouble() <= rareOdds)
            {
                return Rarity.Rare;
            }
            return Rarity.Common;
        }

        /// <summary>
        /// The float cast makes the division fractional: min 4, max 12, exponent 1 and 8 rolls give
        /// 4/8 = 0.5; at or below 4 rolls the value clamps to 0, and at 12 it is 1.
        /// </summary>
        private double CalculateRarityOdds(int rollsSinceLast, int minRolls, int maxRolls, float exponent)
        {
            return Math.Pow(Math.Max(0f, ((float)(rollsSinceLast - minRolls) / (maxRolls - minRolls))), exponent);
        }

        /// <summary>
        /// Folds every value but Rare into Common, so selection works on two classes only.
        /// </summary>
        private Rarity GetRarityClass(Rarity rarity)
        {
            return (rarity == Rarity.Rare ? Rarity.Rare : Rarity.Common);
        }

        public Prize MakeSelectionRoll(Rarity rarity, IDictionary<string, int> ownedCollectibles, IList<LegacyCollectible> allCollectibles)
        {
            Log("Entering MakeSelectionRoll with rarity={0}, ownedCollectibles={1}, allCollectibles={2}", rarity, DictToString(ownedCollectibles), ListToString(allCollectibles));
            // Cap and exponent come from the Rare settings only for Rare; everything else uses the
            // Common settings.
            var maxCount = (rarity == Rarity.Rare ? _config.MaxCountRare : _config.MaxCountCommon);
            var exponent = (rarity == Rarity.Rare ? _config.SelectionExponentRare : _config.SelectionExponentCommon);
            var totalWeight = 0d;
            // The lambda adds to totalWeight as it runs, and ToList forces that run now, before
            // totalWeight is tested.
            var weightTuples = allCollectibles.Where(c => GetRarityClass(c.Rarity) == rarity).Select(c =>
            {
                int count;
                // TryGetValue leaves count at 0 for a key the player does not own yet.
                ownedCollectibles.TryGetValue(c.CommodityKey, out count);
                // WeightScale is used as is, with no default.
                var weightScale = c.WeightScale;
                var weight = CalculateSelectionWeight(count, maxCount, exponent, weightScale);
                totalWeight += weight;
                return new TorneVik.Common.Tuple<string, double>(c.CommodityKey, weight);
            }).ToList();

            // Empty when the requested class has no items, such as a Rare request over a catalog
            // of commons, or a rarity that is neither Rare nor Common.
            if (weightTuples.Count == 0)
            {
                Log("No collectibles in list that are of {0} rarity type", rarity);
                // Retries with the rarity class of the first item, which that item always matches
                // when filtering.
                return MakeSelectionRoll(GetRarityClass(allCollectibles.First().Rarity), ownedCollectibles, allCollectibles);
            }
            Log("Selection weights: {0}", TuplesToString(weightTuples));
            // When every item is at or past the cap, the class is rebuilt with each item's
            // WeightScale as its weight, so the draw still has candidates.
            if (totalWeight <= 0)
            {
                // this means that we've hit the cap
                weightTuples = allCollectibles.Where(c => GetRarityClass(c.Rarity) == rarity)
                    .Select(c => new TorneVik.Common.Tuple<string, double>(c.CommodityKey, c.WeightScale))
                    .ToList();
            }
            
            // The prize is always one unit of the drawn key.
            var selectedCommodityKey = weightTuples.PickRandomWeighted(_random);

            return new Prize(selectedCommodityKey, 1);
        }

        /// <summary>
        /// Weight is (1 - (count / maxCount)^exponent) clamped at 0, times weightScale: 1 owned of
        /// max 2 with exponent 2 and scale 8 gives (1 - 0.25) * 8 = 6.
        /// </summary>
        private double CalculateSelectionWeight(int itemCount, int maxCount, float exponent, int weightScale)
        {
            return Math.Max(0, 1 - Math.Pow((float)itemCount / maxCount, exponent)) * weightScale;
        }

        /// <summary>
        /// Builds debug text as {key:value} entries, each followed by a comma; an empty dictionary
        /// gives an empty string.
        /// </summary>
        private static string DictToString(IDictionary<string,int> dict )
        {
            var builder = new StringBuilder();
            foreach (var kvp in dict)
            {
                builder.Append('{').Append(kvp.Key).Append(':').Append(kvp.Value).Append('}').Append(',');
            }
            return builder.ToString();
        }

        private static string ListToString(IList<LegacyCollectible> collectibles)
        {
            var builder = new StringBuilder();
            foreach (var dto in collectibles)
            {
                builder.Append(dto).Append(',');
            }
            return builder.ToString();
        }

        /// <summary>
        /// Pairs are written as {key:weight} with no separator between them.
        /// </summary>
        private static string TuplesToString(IList<TorneVik.Common.Tuple<string, double>> tuples)
        {
            var builder = new StringBuilder();
            foreach (var tuple in tuples)
            {
                builder.Append('{').Append(tuple.Item1).Append(':').Append(tuple.Item2).Append('}');
            }
            return builder.ToString();
        }

    }
}
