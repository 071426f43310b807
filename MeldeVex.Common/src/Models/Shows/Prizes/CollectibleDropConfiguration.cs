/*
 * Tuning values for collectible prize drops: bounds on rolls between rares, a rarity roll
 * exponent, caps on how many common and rare items there are, and selection exponents. Static
 * factories build two preset configurations. GetDefaultConfiguration chooses between them by how
 * many collections the player has completed.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    [ProtoContract]
    public class CollectibleDropConfiguration
    {
        /// <summary>
        /// These defaults feed only the optional parameters of GetRecommendedDefaultConfiguration.
        /// </summary>
        private const int DefaultRareCount = 4;
        private const int DefaultMinPrizesToCompleteCollection = 12;
        private const int DefaultMaxPrizesToCompleteCollection = 50;
        
        [ProtoMember(1)]
        public int MinRollsBetweenRares { get; set; }

        [ProtoMember(2)]
        public int MaxRollsBetweenRares { get; set; }

        [ProtoMember(3)]
        public float RarityRollExponent { get; set; }

        [ProtoMember(4)]
        public int MaxCountCommon { get; set; }

        [ProtoMember(5)]
        public int MaxCountRare { get; set; }

        [ProtoMember(6)]
        public float SelectionExponentCommon { get; set; }

        [ProtoMember(7)]
        public float SelectionExponentRare { get; set; }

        public static CollectibleDropConfiguration GetRecommendedDefaultConfiguration(int rareCount = DefaultRareCount, int minPrizesToCompleteCollection = DefaultMinPrizesToCompleteCollection, int maxPrizesToCompleteCollection = DefaultMaxPrizesToCompleteCollection)
        {
            // Integer division truncates. With the defaults, 12 / 4 - 1 = 2. A rareCount of zero
            // throws DivideByZeroException here.
            var minRollsBetweenRares = (minPrizesToCompleteCollection / rareCount) - 1;
            // The divisor is 3 * rareCount - 2. With the defaults, 3 * 4 - 3 + 1 = 10, and 50 / 10
            // = 5, so rolls between rares range from 2 to 5.
            var maxRollsBetweenRares = maxPrizesToCompleteCollection / (3 * rareCount - 3 + 1);

            return new CollectibleDropConfiguration
            {
                MinRollsBetweenRares = minRollsBetweenRares,
                MaxRollsBetweenRares = maxRollsBetweenRares,
                RarityRollExponent = 1.5f,
                MaxCountRare = 3,
                MaxCountCommon = 10,
                SelectionExponentRare = 0.2f,
                SelectionExponentCommon = 0.4f
            };
        }

        /// <summary>
        /// Fixed preset with no inputs: rares may come back to back and are at most 7 rolls apart,
        /// with larger caps of 7 rare and 20 common.
        /// </summary>
        public static CollectibleDropConfiguration GetDefaultSecondaryConfiguration()
        {
            return new CollectibleDropConfiguration
            {
                MinRollsBetweenRares = 0,
                MaxRollsBetweenRares = 7,
                RarityRollExponent = 3,
                MaxCountRare = 7,
                MaxCountCommon = 20,
                SelectionExponentRare = 0.2f,
                SelectionExponentCommon = 0.5f
            };
        }

        /// <summary>
        /// Only exactly zero completed collections gets the recommended preset with default
        /// arguments. Any other value, negative ones included, gets the secondary preset.
        /// </summary>
        public static CollectibleDropConfiguration GetDefaultConfiguration(int numCompletedCollections)
        {
            if (numCompletedCollections == 0)
            {
                return GetRecommendedDefaultConfiguration();
            }

            return GetDefaultSecondaryConfiguration();
        }
    }
}
