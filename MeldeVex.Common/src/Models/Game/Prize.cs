/*
 * Names one reward as a commodity key plus a quantity. Value equality covers both fields, so equal
 * prizes hash alike and can serve as dictionary or set keys.
 */
using System;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    public class Prize
    {
        /// <summary>
        /// Quantity is not kept in a plain int. The setter converts it into this double and the
        /// getter converts it back, and the field starts from MaskedZero rather than 0.0.
        /// </summary>
        private double _quantity = TorneVik.Common.ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Quantity
        {
            get { return TorneVik.Common.ObfuscatorUtility.UnobfuscateValue(_quantity); }
            set { _quantity = TorneVik.Common.ObfuscatorUtility.ObfuscateValue(value); }
        }

		/// <summary>
		/// This parameterless constructor is for deserialization. The Obsolete attribute makes any
		/// direct call in code produce a compiler warning.
		/// </summary>
		[Obsolete("For serializer use only")]
		public Prize()
		{

		}
		
		public Prize(string commodityKey, int quantity)
        {
            CommodityKey = commodityKey;
            Quantity = quantity;
        }

        /// <summary>
        /// The static string.Equals compares keys ordinally and accepts null on either side.
        /// </summary>
        protected bool Equals(Prize other)
        {
            return string.Equals(CommodityKey, other.CommodityKey) && Quantity == other.Quantity;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact runtime type match is required, so an instance of a derived class never
            // equals a plain Prize.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Prize) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply wrap on overflow. With a null key the hash is just
                // Quantity, e.g. 0 * 397 ^ 5 = 5.
                return ((CommodityKey != null ? CommodityKey.GetHashCode() : 0) * 397) ^ Quantity;
            }
        }
    }
}
