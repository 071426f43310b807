/*
 * Holds prizes grouped by level gained, built from one reward list per level, and merges the first
 * N groups on request. Every addition goes through
 * InventoryService.AddPrizeNoDuplicateCommodities, both when each level's list is built and when
 * levels are combined.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Common
{
    public class LevelUpPrizes
    {
        private List<List<Prize>> _prizes;

        public LevelUpPrizes(List<List<AchievementReward>> rewards)
        {
            _prizes = new List<List<Prize>>();
            foreach (var levelUpReward in rewards)
            {
                var levelUpRewardList = new List<Prize>();
                foreach (var reward in levelUpReward)
                {
                    // Quantity.Value throws InvalidOperationException for a reward with no
                    // quantity, so every reward must carry one.
                    var prize = new Prize(reward.CommodityKey, reward.Quantity.Value);
                    InventoryService.AddPrizeNoDuplicateCommodities(levelUpRewardList, prize);
                }
                _prizes.Add(levelUpRewardList);
            }
        }

        public List<Prize> All
        {
            get { return ForLevelUps(_prizes.Count); }
        }

        public List<Prize> ForLevelUps(int levelUps)
        {
            WoFDebug.Assert(levelUps > 0, "LevelUps value should be positive.");

            if (_prizes.Count == 0)
            {
                return new List<Prize>();
            }

            // With three levels stored, a request for five is logged as an error and served as
            // three; a zero or negative request gives an empty list.
            if (levelUps > _prizes.Count)
            {
                WoFDebug.LogError($"Asking prizes for ( {levelUps} ) levels, which is more than actual levels gained ( {_prizes.Count} )." );
                levelUps = _prizes.Count;
            }

            var prizes = new List<Prize>();
            for (var i = 0; i < levelUps; ++i)
            {
                foreach (var prize in _prizes[i])
                {
                    InventoryService.AddPrizeNoDuplicateCommodities(prizes, prize);
                }
            }
            return prizes;
        }
    }
}
