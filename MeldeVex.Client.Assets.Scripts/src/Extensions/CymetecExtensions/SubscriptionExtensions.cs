/*
 * Helpers for subscriptions. They label a subscription's duration, list display texts for its
 * grants, match a user's buff commodity to its grants, and judge whether a user subscription has
 * expired or needs a renewal reminder. Grant texts come from
 * StoreBundleExtensions.GetBuffTextFromLineItemAdjustment, and the reminder window comes from
 * store configuration.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class SubscriptionExtensions
    {
        private const int DaysInWeek = 7;
        private const int DaysInMonth = 30;
        private const int DaysInYear = 365;

        /// <summary>
        /// The checks run from largest to smallest with half-open ranges: 90 days gives "MONTH",
        /// 29.9 days gives "WEEK", and 6.5 days gives "DAY".
        /// </summary>
        public static string GetDurationDisplayName(this Subscription subscription)
        {
            double totalDays = subscription.Duration.TotalDays;
            if (totalDays >= DaysInYear)
            {
                return "YEAR";
            }

            if (totalDays is >= DaysInMonth and < DaysInYear)
            {
                return "MONTH";
            }

            if (totalDays is >= DaysInWeek and < DaysInMonth)
            {
                return "WEEK";
            }

            return "DAY";
        }

        /// <summary>
        /// Builds texts the same way as the store bundle list, skipping empty texts, but does not
        /// guard against a null subscription or null grants.
        /// </summary>
        public static List<string> GetGrantsTexts(this Subscription subscription)
        {
            var result = new List<string>();

            foreach (var item in subscription.Grants)
            {
                var itemText =
                    StoreBundleExtensions.GetBuffTextFromLineItemAdjustment(item.CommodityKey, item.Quantity);

                if (!string.IsNullOrEmpty(itemText))
                    result.Add(itemText);
            }

            return result;
        }

        /// <summary>
        /// Returns the user's buff commodity for the category only when one of the subscription's
        /// grants has that commodity's key; otherwise, or when either the buff or the subscription
        /// is null, it returns null.
        /// </summary>
        public static BuffCommodity FindSubscriptionBuffCommodity(this Subscription subscription, string categoryKey)
        {
            var buffCommodity = BuffInventoryService.Instance.FindUserBuffCommodity(categoryKey);
            if (buffCommodity != null && subscription != null)
            {
                foreach (var grant in subscription.Grants)
                {
                    if (grant.CommodityKey.Equals(buffCommodity.Key))
                    {
                        return buffCommodity;
                    }
                }
            }

            return null;
        }

        public static bool IsUserSubscriptionExpired(this UserSubscriptionDto userSubscription)
        {
            // Compares against UTC now, so ExpiresOn is expected to be in UTC.
            return !userSubscription.Active || userSubscription.ExpiresOn < DateTime.UtcNow;
        }

        public static bool IsUserSubscriptionReminderRequired(this UserSubscriptionDto userSubscription)
        {
            // A reminder is needed only when auto-renewal is off and the subscription has already
            // expired or expires within the configured number of minutes; with a 60-minute window,
            // an expiry 30 minutes away returns true.
            return !userSubscription.AutoRenewal && (userSubscription.IsUserSubscriptionExpired() ||
                                                     userSubscription.ExpiresOn < DateTime.UtcNow +
                                                     TimeSpan.FromMinutes(StoreConfigurations.Subscriptions
                                                         .RenewalReminderPopupShowTime));
        }
    }
}
