/*
 * Shows one redeemed crafting prize. Init stores the prize record, fills the view once it has
 * loaded with the record's first buff or else its first commodity, then hands the record to the
 * base class's SetupBuffTimer. The countdown stays hidden from load until timer ticks write the
 * formatted remaining time into it, and expiry hides it again and cleans up the timer.
 */
using System;
using System.Linq;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingRedeemedPrizeViewController : BaseCraftingPrizePlanViewController
    {
        private PrizePlanPrizesDto PrizePlanPrize { get; set; }

        public PrizePlanType PrizePlanType => PrizePlanPrize.PrizePlanType;


        public void Init(PrizePlanPrizesDto prizePlanPrize)
        {
            // A null record returns early, leaving the view and timer untouched.
            if (prizePlanPrize == null)
            {
                return;
            }

            PrizePlanPrize = prizePlanPrize;
            SetupPrize();
            SetupBuffTimer(prizePlanPrize);
        }

        private void SetupPrize()
        {
            ExecuteWhenLoaded(() =>
            {
                var view = GetView<CraftingRedeemedPrizeView>();

                // Buffs take precedence: when any exist the commodities are never examined, and
                // only the first entry of either list is shown.
                if (!PrizePlanPrize.Buffs.IsNullOrEmpty())
                {
                    var buffReward = PrizePlanPrize.Buffs.FirstOrDefault();

                    WoFDebug.Assert(buffReward != null, $"{nameof(CraftingRedeemedPrizeViewController)}: prize plan buff must not be null");

                    if (buffReward == null)
                    {
                        return;
                    }

                    var buff = BuffInventoryService.Instance.FindBuffCommodity(buffReward.CommodityKey);

                    // An unknown buff key leaves the view uninitialized without an error.
                    if (buff != null)
                    {
                        view.Init(buff.Name, buff.Description, buff);
                    }

                    return;
                }

                if (!PrizePlanPrize.Commodities.IsNullOrEmpty())
                {
                    var commodityLineItem = PrizePlanPrize.Commodities.FirstOrDefault();

                    WoFDebug.Assert(commodityLineItem != null, $"{nameof(CraftingRedeemedPrizeViewController)}: prize plan commodity must not be null");

                    if (commodityLineItem == null)
                    {
                        return;
                    }

                    WheelCommodity wagerItem = InventoryService.Instance.FindCommodity(commodityLineItem.CommodityKey);

                    // Likewise, an unknown commodity key leaves the view as it was.
                    if (wagerItem != null)
                    {
                        view.Init(wagerItem.Name, wagerItem.GetDescription(), wagerItem);
                    }
                }
            });
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var view = GetView<CraftingRedeemedPrizeView>();
            // Hidden until the first timer tick.
            view.TimeRemaining = null;
        }

        protected override void BuffTimerTickHandler(object sender, EventArgs args)
        {
            var view = GetView<CraftingRedeemedPrizeView>();
            // Each tick rewrites the label with the timer's formatted remaining time.
            view.TimeRemaining = BuffTimer.FormattedTimeRemaining();
        }

        protected override void BuffTimerExpiredHandler(object sender, EventArgs args)
        {
            var view = GetView<CraftingRedeemedPrizeView>();
            view.TimeRemaining = null;

            // Cleanup runs only after the label is hidden.
            CleanupBuffTimer();
        }
    }
}
