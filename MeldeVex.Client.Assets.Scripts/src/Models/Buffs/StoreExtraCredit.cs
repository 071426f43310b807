/*
 * Buff for the "StoreExtraCredit" category; its Percent value is parsed once from the metadata key
 * "Diamonds" and becomes 0 when that entry is absent or not an integer.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class StoreExtraCredit : BuffCommodity
    {
        private readonly int _percent;

        public StoreExtraCredit(BuffDto buffDto) : base(buffDto)
        {
            _percent = GetMetadataItemInt("Diamonds");
        }

        public int Percent
        {
            get { return _percent; }
        }

        protected override string ValidCategory
        {
            get { return "StoreExtraCredit"; }
        }
    }
}
