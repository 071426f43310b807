// Stand-in for the game's server: the world tour map's content, as plain data: the rewards a new player finds in the
// reward inbox, each world tour location's (and the special destination's) set of souvenirs (collectibles), those a
// gift box deals and the reward a completed set is exchanged for.
using System;
using System.Collections.Generic;
using System.Linq;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.CollectiblePrizes;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace GameServer
{
    internal static class MapContent
    {
        /// <summary>
        /// The locations with souvenirs: each of Content.Locations but the tutorial's, and the special destination of
        /// SpecialDestinationContent (its collection is asked for by its location's id, as a world tour location's).
        /// </summary>
        private static readonly Dictionary<int, string> SouvenirLocations = new Dictionary<int, string>
        {
            [1] = "Harbor Town", [2] = "Desert Springs", [3] = "Mountain Lodge", [4] = "Island Resort", [5] = "Grand City"
        }.Concat(SpecialDestinationContent.Locations().ToDictionary(l => l.Id, l => l.Name)).ToDictionary(l => l.Key, l => l.Value);

        /// <summary>Three souvenirs a location, one of each needed for its set; the third is rare.</summary>
        public static readonly Dictionary<string, WheelCommodityDto> Collectibles = SouvenirLocations
            .SelectMany(l => Enumerable.Range(1, 3).Select(i => new WheelCommodityDto
            {
                Key = Souvenir(l.Key, i),
                CategoryKey = CommodityKeys.CategoryKeys.CollectiblesCategory,
                Name = l.Value + " souvenir " + i,
                LocationKey = new LocationKey(l.Key),
                Rarity = i == 3 ? Rarity.Rare : Rarity.Common,
                RelativeIndex = i,
                QuantityNeededForCollection = new List<int> { 1 }
            }))
            .ToDictionary(c => c.Key);

        public static string Souvenir(int location, int index) => "C." + location + "." + index;

        /// <summary>
        /// The souvenirs of a location a gift box opened there deals, one at a time: each the one of its set the player
        /// holds fewest of (the first of those), so that a box of three or more completes the set. None at a location
        /// without souvenirs.
        /// </summary>
        public static List<Prize> DealSouvenirs(Account user, int location, int count)
        {
            var set = Collectibles.Values.Where(s => s.LocationKey == new LocationKey(location)).OrderBy(s => s.RelativeIndex).ToList();
            var dealt = new List<Prize>();
            for (var i = 0; i < count && set.Count > 0; i++)
            {
                var souvenir = set.OrderBy(s => user.Count(s.Key) + dealt.Where(p => p.CommodityKey == s.Key).Sum(p => p.Quantity)).First();
                var same = dealt.FirstOrDefault(p => p.CommodityKey == souvenir.Key);
                if (same != null) same.Quantity++;
                else dealt.Add(new Prize(souvenir.Key, 1));
            }
            return dealt;
        }

        /// <summary>
        /// What each location's completed set of souvenirs is exchanged for, by the sets completed before (the client shows
        /// three tiers): diamonds, then coins, then hints, more at each location further on (the special destination last).
        /// </summary>
        public static Dictionary<LocationKey, CollectibleRewardCollection> SetRewards() => SouvenirLocations.Keys.Select((key, i) => (key, worth: i + 1)).ToDictionary(
            l => new LocationKey(l.key),
            l => new CollectibleRewardCollection
            {
                Rewards = new List<CollectibleReward>
                {
                    new CollectibleReward { CommodityKey = CommodityKeys.Diamonds, Quantity = 10 * l.worth },
                    new CollectibleReward { CommodityKey = CommodityKeys.Dollars, Quantity = 1000 * l.worth },
                    new CollectibleReward { CommodityKey = CommodityKeys.Hint, Quantity = 2 * l.worth }
                }
            });

        /// <summary>
        /// The rewards each account's reward inbox holds until they are claimed: a welcome (diamonds and two of the first
        /// location's three souvenirs) and a bronze gift box to start with.
        /// </summary>
        public static List<RewardInboxEntryModel> FirstRewards(DateTime created) => new List<RewardInboxEntryModel>
        {
            new RewardInboxEntryModel
            {
                RewardId = "welcome",
                Title = "Welcome to the World Tour",
                ItemType = RewardInboxItemType.CustomerService,
                Metadata = "{}",
                Rewards = new[] { new RewardModel { CommodityKey = CommodityKeys.Diamonds, CategoryKey = CommodityKeys.CategoryKeys.DiamondsCategory, Quantity = 5 } }
                    .Concat(Enumerable.Range(1, 2).Select(i => new RewardModel { CommodityKey = Souvenir(1, i), CategoryKey = CommodityKeys.CategoryKeys.CollectiblesCategory, Quantity = 1 })).ToList(),
                Created = created
            },
            new RewardInboxEntryModel
            {
                RewardId = "first-box",
                Title = "A gift box to start with",
                ItemType = RewardInboxItemType.CustomerService,
                Metadata = "{}",
                Rewards = new List<RewardModel> { new RewardModel { CommodityKey = CommodityKeys.GiftBoxPrefix + CommodityKeys.GiftBox.BronzeBox, CategoryKey = CommodityKeys.CategoryKeys.GiftBoxes, Quantity = 1 } },
                Created = created
            }
        };
    }
}
