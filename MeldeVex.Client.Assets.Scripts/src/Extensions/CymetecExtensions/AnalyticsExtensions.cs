/*
 * Turns prizes, achievement rewards and store purchases into lists of commodity-key and
 * signed-quantity pairs, and maps commodity keys and streak dictionaries to simple values, for use
 * as analytics payloads. The list builders return an empty list rather than null on missing input.
 * Gains are positive and a purchase's cost is negative.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class AnalyticsExtensions
    {
        /// <summary>
        /// Keeps prize order and keeps duplicates: two prizes with the same CommodityKey give two
        /// entries, not one summed entry.
        /// </summary>
        public static List<KeyValuePair<string, int>> GetAssociatedList(this List<Prize> prizes)
        {
            var userChanges = new List<KeyValuePair<string, int>>();

            if (prizes.IsNullOrEmpty())
            {
                return userChanges;
            }

            foreach (var prize in prizes)
            {
                userChanges.AddKeyValuePair(prize.CommodityKey, prize.Quantity);
            }

            return userChanges;
        }

        /// <summary>
        /// Rewards whose Quantity has no value are skipped rather than recorded as zero.
        /// </summary>
        public static List<KeyValuePair<string, int>> GetAssociatedList(this List<AchievementReward> rewards)
        {
            var userChanges = new List<KeyValuePair<string, int>>();

            if (rewards.IsNullOrEmpty())
            {
                return userChanges;
            }

            foreach (var reward in rewards)
            {
                if (reward.Quantity.HasValue)
                {
                    userChanges.AddKeyValuePair(reward.CommodityKey, reward.Quantity.Value);
                }
            }

            return userChanges;
        }

        /// <summary>
        /// Credited items come first in their listed order, then the cost is appended as a negative
        /// amount. Example: credits of key A ×3 and cost of key B ×50 give [(A, 3), (B, -50)]. The
        /// Sku, CreditedItems and Cost are not null-checked.
        /// </summary>
        public static List<KeyValuePair<string, int>> GetAssociatedList(this StoreListingSku storeListingSku)
        {
            var userChanges = new List<KeyValuePair<string, int>>();
            userChanges.AddRange(storeListingSku.CreditedItems.Select(creditedItem =>
                new KeyValuePair<string, int>(creditedItem.CommodityKey, creditedItem.Quantity)));
            // The cost entry is always added, even when its quantity is zero.
            var cost = storeListingSku.Cost;
            userChanges.Add(new KeyValuePair<string, int>(cost.CommodityKey, -cost.Quantity));
            return userChanges;
        }

        /// <summary>
        /// Checks run in this order and the first match wins, so a key matching several tests gets
        /// the earliest category; a key matching none is returned unchanged as its own category.
        /// </summary>
        public static string GetCommodityCategory(this string commodityKey)
        {
            if (commodityKey.IsCommodityKeyCollectibles())
            {
                return "Collectibles";
            }
            if (commodityKey.IsCommodityKeyVanityFrame())
            {
                return "VanityFrames";
            }
            if (commodityKey.IsCommodityKeyLetter())
            {
                return "Crafting";
            }
            return commodityKey;
        }

        /// <summary>
        /// Get world tour streak level
        /// </summary>
        /// <param name="streakLevels"></param>
        /// <returns>level value</returns>
        public static int GetWorldTourStreakLevel(this Dictionary<StreakLocationType, int> streakLevels)
        {
            // TryGetValue also writes 0 on a miss, so both a null dictionary and a missing key
            // give 0.
            var level = 0;
            return streakLevels != null && streakLevels.TryGetValue(StreakLocationType.WorldTour, out level) ? level : 0;
        }

        /// <summary>
        /// Get special destination streak level
        /// </summary>
        /// <param name="streakLevels"></param>
        /// <returns>level value</returns>
        public static int GetSpecialDestinationStreakLevel(this Dictionary<StreakLocationType, int> streakLevels)
        {
            // Same fallback as the world tour lookup: null or missing entry gives 0.
            var level = 0;
            return streakLevels != null && streakLevels.TryGetValue(StreakLocationType.SpecialDestination, out level) ? level : 0;
        }
    }
}
