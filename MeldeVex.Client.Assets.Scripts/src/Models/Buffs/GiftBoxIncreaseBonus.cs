/*
 * Buff for the "GiftboxPartIncrease" category that reads its BonusAmount once, at construction,
 * from metadata key "BonusAmount"; a missing or non-numeric value becomes 0.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class GiftBoxIncreaseBonus : BuffCommodity
    {
        private readonly int _bonusAmount;

        public GiftBoxIncreaseBonus(BuffDto buffDto) : base(buffDto)
        {
            _bonusAmount = GetMetadataItemInt("BonusAmount");
        }

        public int BonusAmount
        {
            get { return _bonusAmount; }
        }

        protected override string ValidCategory
        {
            get { return "GiftboxPartIncrease"; }
        }
    }
}
