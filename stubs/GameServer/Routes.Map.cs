// Stand-in for the game's server: the routes of the world tour map's inbox. Each player's reward inbox holds the
// rewards not yet claimed (a new player's, the welcome reward); claiming one credits its rewards and takes it out.
using System.Collections.Generic;
using System.Linq;
using TorneVik.Common;

namespace GameServer
{
    internal sealed partial class Routes
    {
        private readonly Dictionary<int, List<RewardInboxEntryModel>> _rewardInboxes = new Dictionary<int, List<RewardInboxEntryModel>>();

        private void MapRoutes()
        {
            On("GET", "reward-inbox/unclaimed", c => new UnclaimedRewardsResponse { UnclaimedRewards = RewardInbox(c.User).ToList(), Version = Content.Version });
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

        /// <summary>The player's unclaimed rewards; a player's first look finds the welcome reward there.</summary>
        private List<RewardInboxEntryModel> RewardInbox(Account user)
        {
            if (!_rewardInboxes.TryGetValue(user.Id, out var inbox))
                _rewardInboxes[user.Id] = inbox = new List<RewardInboxEntryModel> { MapContent.WelcomeReward(user.FirstLoginDate) };
            return inbox;
        }
    }
}
