/*
 * Decides which store listings a player can see and which bundle type a listing is shown as. Level
 * limits are read from the listing's PlayerLevelMin and PlayerLevelMax metadata, where -1 means no
 * limit, and are compared with the level in the achievement service. Bundle type is chosen by
 * looking the first credited commodity up in the subscription service, then by sale and expiry
 * flags.
 */
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PaymentInfo;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class StoreListingSkuExtensions
    {
        public static bool IsStoreListingAvailableOnPlayerLevel(this StoreListingSku storeListingSku)
        {
            if (AchievementService.Instance.AchievementData == null)
            {
                return storeListingSku.GetMetaDataInt("PlayerLevelMin") != -1 || storeListingSku.GetMetaDataInt("PlayerLevelMax") != -1;
            }

            // The bounds below are inclusive: with min 5 and max 10, levels 5 through 10 return
            // true, while level 4 or 11 returns false.
            int playerLevel = AchievementService.Instance.AchievementData.Level;

            int minLevel = storeListingSku.GetMetaDataInt("PlayerLevelMin");
            if (minLevel != -1 && playerLevel < minLevel)
            {
                return false;
            }

            int maxLevel = storeListingSku.GetMetaDataInt("PlayerLevelMax");
            if (maxLevel != -1 && playerLevel > maxLevel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null listing counts as Standard rather than throwing.
        /// </summary>
        public static BundleType GetBundleType(this StoreListingSku storeListingSku)
        {
            if(storeListingSku == null)
            {
                return BundleType.Standard;
            }
            
            // Only the first credited item is checked, so a bundle is treated as a subscription
            // only when that item's commodity key names a known subscription.
            var subscription = SubscriptionsService.Instance.GetSubscription(storeListingSku.FirstCreditedItem.CommodityKey);
            
            // Subscription and trial outrank sale, which outranks promo, so a subscription on sale
            // is still reported as a subscription.
            if (subscription != null)
            {
                return subscription.IsTrial ? BundleType.Trial : BundleType.Subscription;
            }

            if (storeListingSku.IsOnSale)
            {
                return BundleType.Sale;
            }

            // Any expiry set on a listing that is not a subscription and not on sale makes it a
            // promo.
            if (storeListingSku.Expiry != null)
            {
                return BundleType.Promo;
            }

            return BundleType.Standard;
        }
    }
}
