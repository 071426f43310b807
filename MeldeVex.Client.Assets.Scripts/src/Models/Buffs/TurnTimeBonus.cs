/*
 * Buff for the "TurnTimeBonus" category exposing Seconds, parsed once in the constructor from
 * metadata key "Seconds"; absent or non-integer metadata gives 0 seconds.
 */
using TorneVik.Common.Modules.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Models.Buffs
{
    public class TurnTimeBonus : BuffCommodity
    {
        private readonly int _seconds;

        public TurnTimeBonus(BuffDto buffDto) : base(buffDto)
        {
            _seconds = GetMetadataItemInt("Seconds");
        }

        public int Seconds
        {
            get { return _seconds; }
        }

        protected override string ValidCategory
        {
            get { return "TurnTimeBonus"; }
        }
    }
}
