/*
 * Buff for the "QuickSolveBonus" category; BonusAmount is parsed once in the constructor from
 * metadata key "BonusAmount", and a missing or unparsable value yields 0.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class QuickSolveBonus : BuffCommodity
    {
        private readonly int _bonusAmount;

        public QuickSolveBonus(BuffDto buffDto) : base(buffDto)
        {
            _bonusAmount = GetMetadataItemInt("BonusAmount");
        }

        public int BonusAmount
        {
            get { return _bonusAmount; }
        }

        protected override string ValidCategory
        {
            get { return "QuickSolveBonus"; }
        }
    }
}
