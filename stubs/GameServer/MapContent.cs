// Stand-in for the game's server: the world tour map's content, as plain data: the reward a new player finds in the
// reward inbox.
using System;
using System.Collections.Generic;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;
using TorneVik.Common;

namespace GameServer
{
    internal static class MapContent
    {
        /// <summary>The welcome reward each account's reward inbox holds until it is claimed.</summary>
        public static RewardInboxEntryModel WelcomeReward(DateTime created) => new RewardInboxEntryModel
        {
            RewardId = "welcome",
            Title = "Welcome to the World Tour",
            ItemType = RewardInboxItemType.CustomerService,
            Metadata = "{}",
            Rewards = new List<RewardModel>
            {
                new RewardModel { CommodityKey = CommodityKeys.Diamonds, CategoryKey = CommodityKeys.CategoryKeys.DiamondsCategory, Quantity = 5 }
            },
            Created = created
        };
    }
}
