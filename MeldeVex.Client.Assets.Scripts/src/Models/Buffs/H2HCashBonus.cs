/*
 * Buff for the "H2HCashBonus" category whose Percent is read once from metadata key "Percent",
 * falling back to 0 when that value is missing or not an integer.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class H2HCashBonus : BuffCommodity
    {
        private readonly int _percent;

        public H2HCashBonus(BuffDto buffDto) : base(buffDto)
        {
            _percent = GetMetadataItemInt("Percent");
        }

        public int Percent
        {
            get { return _percent; }
        }

        protected override string ValidCategory
        {
            get { return "H2HCashBonus"; }
        }
    }
}
