using System;
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    public class PrizeBoxLootDto
    {
        private double _min = ObfuscatorUtility.MaskedZero;
        private double _max = ObfuscatorUtility.MaskedZero;
        private double _chance = ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Min
        {
            get { return ObfuscatorUtility.UnobfuscateValue(_min); }
            set { _min = ObfuscatorUtility.ObfuscateValue(value); }
        }

        [ProtoMember(3)]
        public int Max
        {
            get { return ObfuscatorUtility.UnobfuscateValue(_max); }
            set { _max = ObfuscatorUtility.ObfuscateValue(value); }
        }

        [ProtoMember(4)]
        public string OverlayPath { get; set; }

        [ProtoMember(5)]
        public decimal Chance
        {
            get { return Convert.ToDecimal(ObfuscatorUtility.UnobfuscateValue(_chance) / 100m); }
            // Chance keeps two decimal places. Setting 12.345 stores (int)1234.5, which is 1234,
            // and reading divides by 100m to give 12.34. The cast truncates toward zero and throws
            // OverflowException if value * 100 is outside the int range.
            set { _chance = ObfuscatorUtility.ObfuscateValue((int)(value * 100)); }
        }
    }
}
