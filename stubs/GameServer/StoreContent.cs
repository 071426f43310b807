// Stand-in for the game's server: the store it hands every player, as plain data: its store fronts and their listings,
// each a price (real money in US pennies, or a commodity) and what it credits.
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using TorneVik.Common;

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
            }
        };

        private static StoreFrontStoreListingDto Listing(string name, string iapSku, string costKey, int cost, string creditKey, int credit, string subtitle,
            int? limit = null) => new StoreFrontStoreListingDto
        {
            Name = name,
            StoreListing = new StoreListingSkuDto
            {
                Name = name,
                IapSku = iapSku,
                Debit = new InventoryAdjustmentDto { Adjustments = new List<LineItemAdjustmentDto> { new LineItemAdjustmentDto { CommodityKey = costKey, Quantity = cost } } },
                Credit = new InventoryAdjustmentDto { Adjustments = new List<LineItemAdjustmentDto> { new LineItemAdjustmentDto { CommodityKey = creditKey, Quantity = credit } } },
                PurchaseLimitPerCustomer = limit,
                DisplayDetails = new Dictionary<string, string> { ["Subtitle"] = subtitle }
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
