// Stand-in for the game's server: the routes of the world tour map's inbox and collectibles. Each player's reward inbox
// holds the rewards not yet claimed (a new player's, its first rewards); claiming one credits its rewards and takes it
// out. A location's completed set of souvenirs is exchanged for the reward of its tier (the sets of that location
// exchanged before): one of each souvenir is taken for it.
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.CollectiblePrizes;
using TorneVik.Common;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private readonly Dictionary<int, List<RewardInboxEntryModel>> _rewardInboxes = new Dictionary<int, List<RewardInboxEntryModel>>();
        private readonly Dictionary<string, int> _setsExchanged = new Dictionary<string, int>();

        private void MapRoutes()
        {
            On("GET", "collectible/current-rewards", c => new CurrentRewardsResponse { Rewards = MapContent.SetRewards() });
            On("POST", "collectible/exchange-collectible-set", c =>
            {
                var location = c.Read<ExchangeCollectibleSetRequest>().LocationKey;
                if (location == null || !MapContent.SetRewards().TryGetValue(location, out var reward)) throw NotFound("Collection " + location);
                var set = MapContent.Collectibles.Values.Where(s => s.LocationKey == location)
                    .Select(s => new LineItemAdjustmentDto { CommodityKey = s.Key, Quantity = -s.QuantityNeededForCollection[0] });
                var key = c.User.Id + "/" + location;
                _setsExchanged.TryGetValue(key, out var exchanged);
                var tier = reward.Rewards[Math.Min(exchanged, reward.Rewards.Count - 1)];
                c.User.Adjust(set.Concat(new[] { new LineItemAdjustmentDto { CommodityKey = tier.CommodityKey, Quantity = tier.Quantity } }));
                _setsExchanged[key] = exchanged + 1;
                return new ExchangeCollectibleSetResponse { NextRewards = reward.Rewards.Skip(Math.Min(exchanged + 1, reward.Rewards.Count - 1)).ToList() };
            });
            On("GET", "reward-inbox/unclaimed", c => new UnclaimedRewardsResponse { UnclaimedRewards = RewardInboxWithTournaments(c.User).ToList(), Version = Content.Version });
            On("GET", "reward-inbox/claim/{id}", c =>
            {
                var inbox = RewardInbox(c.User);
                var reward = inbox.FirstOrDefault(r => r.RewardId == c.Arg(0)) ?? throw NotFound("Reward " + c.Arg(0));
                c.User.Adjust(reward.Rewards.Select(r => new LineItemAdjustmentDto { CommodityKey = r.CommodityKey, Quantity = r.Quantity }));
                inbox.Remove(reward);
                return new ClaimRewardResponse
                {
                    RewardId = reward.RewardId,
                    RewardsReceived = reward.Rewards.Select(r => new GrantedRewardDto { CommodityKey = r.CommodityKey, CategoryKey = r.CategoryKey, Quantity = r.Quantity, ItemType = r.ItemType }).ToList()
                };
            });
        }

        /// <summary>The player's unclaimed rewards; a player's first look finds the first rewards there.</summary>
        private List<RewardInboxEntryModel> RewardInbox(Account user)
        {
            if (!_rewardInboxes.TryGetValue(user.Id, out var inbox))
                _rewardInboxes[user.Id] = inbox = MapContent.FirstRewards(user.FirstLoginDate);
            return inbox;
        }
    }
}
