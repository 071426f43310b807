using System;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Extensions;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    /// <summary>
    /// Pairs a non-null commodity with a count; the count is not range-checked.
    /// </summary>
    public class Reward
    {
        public Reward(WheelCommodity commodity, int count)
        {
            if (commodity == null)
            {
                throw new ArgumentException("Commodity cannot be null");
            }
            Commodity = commodity;
            Count = count;
        }

        public int Count { get; private set; }
        public WheelCommodity Commodity { get; private set; }

        private bool IsAwarded { get; set; }

        /// <summary>
        /// Credits a diamonds, tickets or hints reward to the local inventory, once: a reward
        /// summary leaves these out of its lists on the gift box pass, so the box moment credits
        /// them itself. Other commodities are credited by the summary or, for collectibles, when
        /// the box hides, and are left alone here.
        /// </summary>
        public void HandleOnAfterReward(string gameAwardContext = null)
        {
            if (IsAwarded || !Commodity.Key.EqualsAny(CommodityKeys.Diamonds, CommodityKeys.Tickets, CommodityKeys.Hint))
            {
                return;
            }
            IsAwarded = true;
            WoFDebug.LogFormatted("{0}: awarding {1} {2}", gameAwardContext, Count, Commodity.Key);
            InventoryService.Instance.AdjustInventoryLocally(Commodity.Key, Count);
        }
    }
}
