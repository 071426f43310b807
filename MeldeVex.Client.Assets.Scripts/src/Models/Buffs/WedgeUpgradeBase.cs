/*
 * Base for wedge buffs that resolves SliceType once from metadata key "SliceType", using the
 * subclass-supplied default when the entry is missing, empty or not an exact enum name.
 */
using MeldeVex.Common.Models.Game;
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public abstract class WedgeUpgradeBase : BuffCommodity
    {
        private readonly SliceType _sliceType;

        protected WedgeUpgradeBase(BuffDto buffDto, SliceType defaultValue) : base(buffDto)
        {
            _sliceType = GetMetadataItemEnum("SliceType", defaultValue);
        }

        public SliceType SliceType
        {
            get { return _sliceType; }
        }
    }
}
