/*
 * Forwards one league tier's threshold, medal, achieved state, progress and passive bonus to its
 * reward card view. EndOfSeasonPrizes fills reward slots in prize order, then disables the
 * remaining slots up to three.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TierRewardCardViewController : TierRewardCellBase
    {
        public string Name { set { GetView<TierRewardCardView>().Name = value; } }
        /// <summary>
        /// The long threshold is cast to int for the view, so only values within int range display
        /// as given.
        /// </summary>
        public long ScoreThreshold { set { GetView<TierRewardCardView>().RequiredCash = (int)value; } }
        public TournamentLeagueMedal Medal { set { GetView<TierRewardCardView>().Medal = value; } }
        public bool Achieved { set { GetView<TierRewardCardView>().Achieved = value; } }
        public float TierProgress { set { GetView<TierRewardCardView>().TierProgress = value; } }
        public bool EnableProgress { set { GetView<TierRewardCardView>().ProgressEnabled = value; } }
        public ScoreBonus PassiveBonus { set { GetView<TierRewardCardView>().PassiveBonus = value; } }

        public List<Prize> EndOfSeasonPrizes
        {
            set
            {
                TierRewardCardView view = GetView<TierRewardCardView>();
                int rewardsAdded = 0;
                // Each prize's commodity is looked up through the inventory service and placed in
                // the slot matching its position in the list.
                foreach (Prize prize in value)
                {
                    WheelCommodity commodity = InventoryService.Instance.FindCommodity(prize.CommodityKey);
                    view.SetCommodityForIndex(commodity, prize.Quantity, rewardsAdded);
                    rewardsAdded++;
                }
                rewardsAdded = value.Count; // value could still be 0
                // Slots from the prize count up to 2 are disabled. For one prize, slots 1 and 2
                // are hidden; for none, all three are hidden, and the last DisableIndex hides the
                // rewards group.
                while (rewardsAdded < 3)
                {
                    view.DisableIndex(rewardsAdded);
                    rewardsAdded++;
                }
            }
        }
    }
}
