/*
 * Turns commodity grants into short display lines for store bundles and subscription grants. The
 * list builder and the subscription-grant method both pass each commodity key and quantity to
 * GetBuffTextFromLineItemAdjustment. That method handles a few fixed keys first, then vanity
 * frames and buffs, and otherwise falls back to the quantity followed by the commodity's display
 * text.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;


namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class StoreBundleExtensions
    {
        /// <summary>
        /// Returns an empty list, never null, for a null SKU or one with no credited items.
        /// </summary>
        public static List<string> GetTextsForBundleBuffs(this StoreListingSku sku)
        {
            var textResults = new List<string>();

            if (sku == null || sku.CreditedItems.IsNullOrEmpty())
                return textResults;

            foreach (var item in sku.CreditedItems)
            {
                var itemText = GetBuffTextFromLineItemAdjustment(item.CommodityKey, item.Quantity);
                
                // Drops items whose text is null or empty, such as a buff whose description is
                // empty.
                if(!string.IsNullOrEmpty(itemText))
                    textResults.Add(itemText);
            }

            return textResults;
        }

        public static string ToBuffText(this SubscriptionGrantDto subscriptionGrant)
        {
            return GetBuffTextFromLineItemAdjustment(subscriptionGrant.CommodityKey, subscriptionGrant.Quantity);
        }

        /// <summary>
        /// Exact key matches are checked before the vanity-frame and buff tests, so these three
        /// keys never reach the generic formatting below.
        /// </summary>
        public static string GetBuffTextFromLineItemAdjustment(string commodityKey, int quantity)
        {
            switch (commodityKey)
            {
                case "Coins":
                    return $"{commodityKey.GetDisplayQuantity(quantity)} cash";
                case "EnergyCap_11":
                    return $"Increase Max Tickets by {quantity}";
                case "NoAds":
                    return "No More Ads";
            }
            var displayCommodityText = commodityKey.GetDisplayTextForCommodityKey(quantity);

            if (commodityKey.IsCommodityKeyVanityFrame())
            {
                return "Exclusive VIP Frame";
            }
            if (commodityKey.IsCommodityKeyBuff())
            {
                // If the buff inventory has no matching commodity, control falls through to the
                // generic quantity text.
                var buffCommodity = BuffInventoryService.Instance.FindBuffCommodity(commodityKey);

                if(buffCommodity != null)
                {
                    return buffCommodity.Description;
                }
            }

            // For example, quantity 3 with display text "X" gives "3 X".
            return $"{quantity} {displayCommodityText}";
        }
    }
}
