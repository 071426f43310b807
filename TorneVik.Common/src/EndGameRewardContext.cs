/*
 * Holds end-of-game reward settings and results for protobuf transfer. PopulateEndGameReward turns
 * a point total into a commodity reward using Threshold, RewardAmount, Multiplier and
 * WinningBonus, and merges any reached threshold rewards; SetScratchersInfo instead zeroes those
 * settings and keeps only the scratchers.
 */
namespace TorneVik.Common
{
    using ProtoBuf;
    using System.Collections.Generic;
    using System.Linq;

    [ProtoContract]
    public class EndGameRewardContext
    {
        /// <summary>
        /// Default settings grant 10 per full 50 points with no bonus, and leave the reward
        /// disabled.
        /// </summary>
        public EndGameRewardContext()
        {
            Threshold = 50;
            Multiplier = 1;
            WinningBonus = 0;
            RewardAmount = 10;
            EndGameReward = 0;
            CommodityKey = "DiamondDice";
            EndGameRewardEnabled = false;
        }

        [ProtoMember(1)]
        public int Threshold{ get; set; }

        [ProtoMember(2)]
        public int WinningBonus{ get; set; }

        [ProtoMember(3)]
        public int Multiplier{ get; set; }

        [ProtoMember(4)]
        public string CommodityKey{ get; set; }

        [ProtoMember(5)]
        public int RewardAmount{ get; set; }

        [ProtoMember(6)]
        public int EndGameReward{ get; set; }

        [ProtoMember(7)]
        public InventoryAdjustmentDto Scratchers{ get; set; }

        [ProtoMember(8)]
        public bool EndGameRewardEnabled{ get; set; }

        [ProtoMember(10)]
        public InventoryAdjustmentDto PvPAdditionalRewards { get; set; }

        public void PopulateEndGameReward(int points, bool playerWon, InventoryAdjustmentDto scratchers, Dictionary<int, InventoryAdjustmentDto> thresholdRewards, bool enabled)
        {
            EndGameRewardEnabled = enabled;
            if (enabled)
            {
                // Integer division drops partial thresholds: 175 points with the defaults gives
                // (175/50)*10*1 = 30, plus WinningBonus on a win. Threshold must be nonzero; after
                // SetScratchersInfo it is 0 and this throws DivideByZeroException.
                EndGameReward = ((points / Threshold) * RewardAmount * Multiplier) + (playerWon ? WinningBonus : 0);
                Scratchers = scratchers;
                PvPAdditionalRewards = this.CalculateThresholdRewards(thresholdRewards, points);
            }
            else
            {
                // PvPAdditionalRewards is not cleared on this path.
                EndGameReward = 0;
                Scratchers = null;
            }
        }

        public void SetScratchersInfo(InventoryAdjustmentDto scratchers)
        {
            this.EndGameRewardEnabled = false;
            this.Threshold = 0;
            this.Multiplier = 0;
            this.WinningBonus = 0;
            this.RewardAmount = 0;
            this.EndGameReward = 0;
            this.Scratchers = scratchers;
        }

        /// <summary>
        /// Sums quantities per CommodityKey over every threshold at or below score: thresholds 100
        /// {Gems 2} and 200 {Gems 3, Coins 5} with score 250 give Gems 5, Coins 5. Null input
        /// returns null; when no threshold is reached the result holds an empty list.
        /// </summary>
        private InventoryAdjustmentDto CalculateThresholdRewards(Dictionary<int, InventoryAdjustmentDto> thresholdRewards, int score)
        {
            if (thresholdRewards == null)
                return null;

            var rewardDict = new Dictionary<string, int>();

            foreach (var thresholdReward in thresholdRewards)
            {
                if (score < thresholdReward.Key)
                    continue;

                // Null Adjustments are skipped.
                thresholdReward.Value.Adjustments?.ForEach(adj =>
                {
                    if (!rewardDict.ContainsKey(adj.CommodityKey))
                    {
                        rewardDict.Add(adj.CommodityKey, adj.Quantity);
                    }
                    else
                    {
                        rewardDict[adj.CommodityKey] += adj.Quantity;
                    }
                });
            }

            return new InventoryAdjustmentDto { Adjustments = rewardDict.Select(r => new LineItemAdjustmentDto { CommodityKey = r.Key, Quantity = r.Value }).ToList() };
        }
    }
}
