/*
 * Wedge bonus that accepts only "WedgePrizeSticker" DTOs; it adds nothing beyond the slice type
 * and slice amount of its bases.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class WedgePrizeStickerBonus : WedgeBonusBase
    {
        public WedgePrizeStickerBonus(BuffDto buffDto) : base(buffDto) { }

        protected override string ValidCategory
        {
            get { return "WedgePrizeSticker"; }
        }
    }
}
