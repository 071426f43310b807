/*
 * Serializable prize setting for one wedge: a slice type, an integer amount and a seeded
 * ShowLootConfigDto for prize draws.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    [ProtoContract]
    public class WedgeLootConfigDto
    {
        private double _amount = ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public SliceType SliceType { get; set; }

        [ProtoMember(2)]
        public int Amount
        {
            // Amount lives only encoded in _amount; get decodes it, set re-encodes it.
            get { return ObfuscatorUtility.UnobfuscateValue(_amount); }
            set { _amount = ObfuscatorUtility.ObfuscateValue(value); }
        }
        
        [ProtoMember(3)]
        public ShowLootConfigDto Loot { get; set; }
    }
}
