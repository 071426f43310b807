/*
 * Models one wedge of a spinning wheel along with extension helpers that classify wedge types. A
 * Slice carries its type, payout amounts, selection weight, color, behavior and near-miss chance.
 * Amount and BuffAmount pass through converting backing fields on every get and set, and
 * TotalAmount adds the two. The SliceTypeExtensions methods answer yes-or-no questions about a
 * SliceType value alone.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    public class Slice
    {
        /// <summary>
        /// Amount is not kept in an int. Each get and set converts through this double, which
        /// starts at MaskedZero.
        /// </summary>
        private double _amount = TorneVik.Common.ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public SliceType Type { get; set; }

        [ProtoMember(2)]
        public int Amount { get { return TorneVik.Common.ObfuscatorUtility.UnobfuscateValue(_amount); }
            set { _amount = TorneVik.Common.ObfuscatorUtility.ObfuscateValue(value); }
        }

        [ProtoMember(3)]
        public int AlternateAmount { get; set; }

        [ProtoMember(4)]
        public int Weight { get; set; }

        [ProtoMember(5)]
        public SliceColor Color { get; set; }

        [ProtoMember(6)]
        public SliceBehavior Behavior { get; set; }

        /// <summary>
        /// This value is read against MaxNearMissProbability: Wheel.GetNearMissEffect treats 30 as
        /// a 30 in 100 chance.
        /// </summary>
        [ProtoMember(7)]
        public int NearMissProbability { get; set; }

        public bool IsBadWedge => Behavior == SliceBehavior.Bad;

        public override string ToString()
        {
            // The amount is appended only when positive. A Money slice of 500 prints "Money(500)",
            // and a slice with amount 0 prints only its type name.
            return Type + (Amount > 0 ? "(" + Amount + ")" : "");
        }

        // This is only set after applying the buff to the slice
        public bool HasProtectionBuff { get; set; }

        // Only set after applying the buff to the slice
        public bool HasPrizeBuff { get; set; }

        // This is only set after applying the buff to the slice
        public int BuffAmount
        {
            get { return TorneVik.Common.ObfuscatorUtility.UnobfuscateValue(_buffAmount); }
            set { _buffAmount = TorneVik.Common.ObfuscatorUtility.ObfuscateValue(value); }
        }

        // Only set after applying the buff to the slice
        private double _buffAmount = TorneVik.Common.ObfuscatorUtility.MaskedZero;

        // Only set after applying the buff to the slice
        public int TotalAmount { get { return Amount + BuffAmount; } }

        /// <summary>
        /// This is the exclusive upper bound of the roll in Wheel.GetNearMissEffect. Rolls
        /// therefore run 0 to 99, and a NearMissProbability of 100 or more always hits.
        /// </summary>
        public const int MaxNearMissProbability = 100;
    }

    public static class SliceTypeExtensions
    {
        public static bool IsBonusSlice(this SliceType sliceType)
        {
            return sliceType == SliceType.BronzeEnvelope ||
                sliceType == SliceType.SilverEnvelope ||
                sliceType == SliceType.GoldEnvelope;
        }

        public static bool IsSpecialWedge(this SliceType sliceType)
        {
            // Compares the enum's underlying int, so any SliceType valued 1000 or higher counts,
            // named or not.
            return (int)sliceType >= 1000;
        }

        public static bool HasMoneyValue(this SliceType sliceType)
        {
            // Six types are excluded here; any other SliceType is treated as having a money value.
            return !(sliceType == SliceType.Bankrupt ||
                sliceType == SliceType.LoseATurn ||
                sliceType == SliceType.BronzeEnvelope ||
                sliceType == SliceType.SilverEnvelope ||
                sliceType == SliceType.GoldEnvelope ||
                sliceType == SliceType.Surprise);
        }

        public static bool HasAlternateMoneyValue(this SliceType sliceType)
        {
            // Only Mystery qualifies, which matches Wheel.GetMysteryWedgeOutcome paying out
            // AlternateAmount.
            return sliceType == SliceType.Mystery;
        }
    }
}
