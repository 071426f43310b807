/*
 * Wedge upgrade for the "WedgeProtection" category whose slice type defaults to Bankrupt when
 * metadata gives none; the constructor then asserts through WoFDebug that the resolved type is
 * LoseATurn or Bankrupt.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Common.Models.Game;
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class WedgeProtection : WedgeUpgradeBase
    {
        public WedgeProtection(BuffDto buffDto) : base(buffDto, SliceType.Bankrupt)
        {
            WoFDebug.AssertFormatted(SliceType.In(SliceType.LoseATurn, SliceType.Bankrupt),
                "WedgeProtection must have SliceType equal to LoseATurn or a Bankrupt. Received SliceType: {0}", SliceType);
        }

        protected override string ValidCategory
        {
            get { return "WedgeProtection"; }
        }
    }
}
