/*
 * Looks up the player's owned buffs and applies them to wheel slices and turn timing for one
 * round. CacheBuffs takes the available buff list from BuffInventoryService and must run before
 * any lookup, because both FindBuff methods iterate that list without a null check. Each public
 * query first checks the allowed flag fixed in the constructor, and returns no buff, zero or the
 * unchanged duration when buffs are not allowed. Lookups match on a category key string and, for
 * wedge buffs, also on slice type and, for Money bonuses, on slice amount.
 */
#region

using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class RoundBuffsManager
    {
        public RoundBuffsManager(bool areBuffsAllowed)
        {
            AreBuffsAllowed = areBuffsAllowed;
        }

        /// <summary>
        /// Fixed at construction; when false, every query reports no buff.
        /// </summary>
        private bool AreBuffsAllowed { get; set; }

        private List<BuffCommodity> BuffCommodities { get; set; }

        /// <summary>
        /// Empties the cached list in place, if one was cached; CacheBuffs calls this before taking
        /// a new list.
        /// </summary>
        public void CleanUp()
        {
            if (BuffCommodities != null)
                BuffCommodities.Clear();
        }

        public void CacheBuffs()
        {
            CleanUp();
            BuffCommodities = Singleton<BuffInventoryService>.Instance.AvailableBuffCommodities;
        }

        public bool HasPrizeBuff(Slice slice)
        {
            if (!AreBuffsAllowed)
                return false;

            WedgePrizeStickerBonus buff = FindBuff<WedgePrizeStickerBonus>("WedgePrizeSticker", slice.Type, slice.Amount);
            return buff != null;
        }

        /// <summary>
        /// Example: a 500 slice with a matching cash-value buff of 100 returns 600; without the
        /// buff, or with buffs disallowed, it returns 500.
        /// </summary>
        public int GetMoneyAmountForSlice(Slice slice, bool randomMoney = false)
        {
            var sliceMoney = slice.Amount;
            var moneyBuff = GetOnlyBuffMoneyAmount(slice, randomMoney);
            return sliceMoney + moneyBuff;
        }

        public int GetOnlyBuffMoneyAmount(Slice slice, bool randomMoney = false)
        {
            if (!AreBuffsAllowed)
                return 0;

            // The slice amount is passed, so a cash-value bonus on a Money slice matches only when
            // its amount equals the slice's amount.
            WedgeCashValueBonus buff = FindBuff<WedgeCashValueBonus>("WedgeCashValue", slice.Type, slice.Amount);
            if (buff != null)
                return buff.Amount;

            return 0;
        }

        private bool HasMoneyBuff(Slice slice)
        {
            if (!AreBuffsAllowed)
                return false;

            WedgeCashValueBonus buff = FindBuff<WedgeCashValueBonus>("WedgeCashValue", slice.Type, slice.Amount);
            return buff != null;
        }

        public bool HasProtectionBuff(SliceType type)
        {
            // Only Money and Mystery slices can be protected; a Mystery slice is looked up as
            // Money protection.
            if (!AreBuffsAllowed || !type.EqualsAny(SliceType.Money, SliceType.Mystery))
                return false;

            // No amount is passed here, so the first Money protection buff matches whatever the
            // slice's value is.
            WedgeProtection buff = FindBuff<WedgeProtection>("WedgeProtection", type == SliceType.Mystery ? SliceType.Money : type);
            return buff != null;
        }

        /// <summary>
        /// Returns the first commodity whose category equals the key and that is a wedge upgrade
        /// for the same slice type. For a wedge bonus on Money, when an amount is given, the
        /// amounts must also match. The search stops at that first match, so if it is not a
        /// BuffType the result is null, even when a later commodity would fit.
        /// </summary>
        public BuffType FindBuff<BuffType>(string categoryKey, SliceType sliceType, int? sliceAmount = null) where BuffType : WedgeUpgradeBase
        {
            if (string.IsNullOrEmpty(categoryKey))
                return null;

            foreach (BuffCommodity commodity in BuffCommodities)
            {
                if (categoryKey != commodity.Category)
                    continue;

                WedgeUpgradeBase wedgeUpgradeCommodity = commodity as WedgeUpgradeBase;
                if (wedgeUpgradeCommodity == null || wedgeUpgradeCommodity.SliceType != sliceType)
                    continue;

                WedgeBonusBase bonusCommodity = commodity as WedgeBonusBase;
                if (bonusCommodity != null && sliceAmount.HasValue && bonusCommodity.SliceType == SliceType.Money)
                {
                    if (bonusCommodity.SliceAmount != sliceAmount.Value)
                        continue;
                }
                return commodity as BuffType;
            }
            return null;
        }

        /// <summary>
        /// Example: a 10-second turn with a 5-second turn time bonus becomes 15 seconds.
        /// </summary>
        public float ApplyTurnTimeBonus(float duration)
        {
            if (!AreBuffsAllowed)
                return duration;

            TurnTimeBonus buff = FindBuff<TurnTimeBonus>("TurnTimeBonus");
            if (buff == null)
                return duration;

            return duration + buff.Seconds;
        }

        /// <summary>
        /// Matches on category alone and returns the first hit cast to BuffType, or null.
        /// </summary>
        private BuffType FindBuff<BuffType>(string categoryKey) where BuffType : BuffCommodity
        {
            if (string.IsNullOrEmpty(categoryKey))
                return null;

            foreach (var commodity in BuffCommodities)
            {
                if (categoryKey == commodity.Category)
                    return commodity as BuffType;
            }
            return null;
        }
    }
}
