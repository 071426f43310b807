// Stand-in for the game's server: the store it hands every player, as plain data: its store fronts and their listings,
// each a price (real money in US pennies, or a commodity) and what it credits; and the experiment service's variables
// (the Leanplum stand-in's), which turn on the offers: the starter pack, the gift box one-time offer and the
// subscription offer, from level 2.
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace GameServer
{
    internal static class StoreContent
    {
        /// <summary>The denomination of real money: US pennies.</summary>
        public const string Pennies = "USP";

        /// <summary>The listings of each store front, by its context.</summary>
        public static readonly Dictionary<string, List<StoreFrontStoreListingDto>> Fronts = new Dictionary<string, List<StoreFrontStoreListingDto>>
        {
            ["DiamondStore"] = new List<StoreFrontStoreListingDto>
            {
                Listing("Diamonds50", "diamonds_50", Pennies, 499, CommodityKeys.Diamonds, 50, "Bag of Diamonds"),
                Listing("Diamonds120", "diamonds_120", Pennies, 999, CommodityKeys.Diamonds, 120, "Chest of Diamonds"),
                Listing("Diamonds10ForCoins", null, CommodityKeys.Dollars, 1000, CommodityKeys.Diamonds, 10, "Diamonds for coins"),
                Listing("Diamonds1000ForCoins", null, CommodityKeys.Dollars, 100000, CommodityKeys.Diamonds, 1000, "Heap of diamonds for coins")
            },
            ["StarterPack"] = new List<StoreFrontStoreListingDto>
            {
                Listing("StarterPack", "starter_pack", Pennies, 199, CommodityKeys.Diamonds, 60, "Starter pack", 1, ("Title", "Starter Pack"), ("Duration", "3"))
            },
            ["GiftBoxOneTimeOffer"] = new List<StoreFrontStoreListingDto>
            {
                Listing("GiftBoxOffer", "gift_box_offer", Pennies, 299, CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.GoldBox, 1, "A gold gift box", 1,
                    ("PopupDescription", "A gold gift box, once"))
            },
            ["SubscriptionOffers"] = new List<StoreFrontStoreListingDto>
            {
                Listing("VipOffer", "vip_monthly", Pennies, 799, "Vip", 1, "VIP club, monthly")
            }
        };

        /// <summary>The subscriptions, by the commodity a listing credits to subscribe: VIP, a month of a daily gift.</summary>
        public static readonly Dictionary<string, SubscriptionDto> Subscriptions = new Dictionary<string, SubscriptionDto>
        {
            ["Vip"] = new SubscriptionDto
            {
                Id = "vip", Name = "VIP Club", Description = "Daily diamonds", Active = true, Duration = System.TimeSpan.FromDays(30),
                GracePeriod = System.TimeSpan.FromDays(1),
                Grants = new List<SubscriptionGrantDto> { new SubscriptionGrantDto { CommodityKey = CommodityKeys.Diamonds, Quantity = 5 } }
            }
        };

        /// <summary>
        /// The experiment service's variables, by name: each offer's level gate (the game leaves an offer off while its
        /// gate is 0).
        /// </summary>
        public static readonly Dictionary<string, object> Variables = new Dictionary<string, object>
        {
            ["Starter Pack"] = new Dictionary<string, object> { ["Level Gate"] = 2 },
            ["Box OTO"] = new Dictionary<string, object> { ["Level Gate"] = 2 },
            ["Subscription Offers"] = new Dictionary<string, object> { ["Level Gate"] = 2 }
        };

        private static StoreFrontStoreListingDto Listing(string name, string iapSku, string costKey, int cost, string creditKey, int credit, string subtitle,
            int? limit = null, params (string Key, string Value)[] details) => new StoreFrontStoreListingDto
        {
            Name = name,
            StoreListing = new StoreListingSkuDto
            {
                Name = name,
                IapSku = iapSku,
                Debit = new InventoryAdjustmentDto { Adjustments = new List<LineItemAdjustmentDto> { new LineItemAdjustmentDto { CommodityKey = costKey, Quantity = cost } } },
                Credit = new InventoryAdjustmentDto { Adjustments = new List<LineItemAdjustmentDto> { new LineItemAdjustmentDto { CommodityKey = creditKey, Quantity = credit } } },
                PurchaseLimitPerCustomer = limit,
                DisplayDetails = details.Concat(new[] { ("Subtitle", subtitle) }).ToDictionary(d => d.Item1, d => d.Item2)
            }
        };

        /// <summary>
        /// Configuration values of the store and its ads, added to the configuration: rewarded ads are on in the store and
        /// on the map, and the price of a ticket refill.
        /// </summary>
        public static readonly Dictionary<string, string> Configuration = new Dictionary<string, string>
        {
            ["GameConfigurations.Ads.IncentivizedVideoOnMap"] = "true",
            ["incentivized_video_enabled_store"] = "true",
            ["incentivized_video_enabled_worldmap"] = "true",
            // A ticket refill costs what a new account's diamonds can pay.
            ["GameConfigurations.Tickets.RechargeCostDiamonds"] = "20"
        };

        /// <summary>The listing of this name in any store front.</summary>
        public static StoreListingSkuDto Find(string name) =>
            Fronts.Values.SelectMany(listings => listings).Select(l => l.StoreListing).FirstOrDefault(l => l.Name == name);
    }
}
