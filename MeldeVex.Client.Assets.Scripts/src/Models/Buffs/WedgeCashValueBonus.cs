/*
 * Wedge bonus for the "WedgeCashValue" category: on top of the slice type and slice amount from
 * its bases, it parses Amount from metadata key "Amount", 0 when absent.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class WedgeCashValueBonus : WedgeBonusBase
    {
        private readonly int _amount;

        public WedgeCashValueBonus(BuffDto buffDto) : base(buffDto)
        {
            _amount = GetMetadataItemInt("Amount");
        }

        public int Amount
        {
            get { return _amount; }
        }

        protected override string ValidCategory
        {
            get { return "WedgeCashValue"; }
        }
    }
}
