/*
 * Wedge buff base whose slice type defaults to Money; SliceAmount is parsed from metadata
 * "SliceAmount" only when the resolved slice type is Money, and otherwise stays 0.
 */
using MeldeVex.Common.Models.Game;
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public abstract class WedgeBonusBase : WedgeUpgradeBase
    {
        private readonly int _sliceAmount;

        protected WedgeBonusBase(BuffDto buffDto) : base(buffDto, SliceType.Money)
        {
            _sliceAmount = SliceType == SliceType.Money ? GetMetadataItemInt("SliceAmount") : 0;
        }

        public int SliceAmount
        {
            get { return _sliceAmount; }
        }
    }
}
