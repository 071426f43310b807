/*
 * Integer location identifier with value semantics: equality, ordering and hashing all use Value
 * alone, and named static instances cover fixed keys. Both operators, both Equals overloads and
 * IEquatable all route into the static Equals(LocationKey, LocationKey), so null handling is
 * defined in one place.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Locations
{
    [ProtoContract]
    public partial class LocationKey : IComparable<LocationKey>, IEquatable<LocationKey>
    {
        /// <summary>
        /// Value 0. LegacyCollectible and LegacyVanityFrame fall back to this key when MappedValue
        /// is missing.
        /// </summary>
        public static readonly LocationKey Unknown = new LocationKey(0);
        
        public static readonly LocationKey Tutorial = new LocationKey(54);
        
        public static readonly LocationKey FreeTournament = new LocationKey(53);

        public static readonly LocationKey PremiumTournament = new LocationKey(57);

        public static readonly LocationKey SocialChallenge = new LocationKey(58);

        public static readonly LocationKey FastTournament = new LocationKey(59);
        
        public static readonly string TutorialLocationName = "Tutorial";
        
        [ProtoMember(1)]
        public int Value { get; set; }

        /// <summary>
        /// Leaves Value at 0, so such an instance equals Unknown until Value is set.
        /// </summary>
        [Obsolete("For serializer use only")]
        public LocationKey() {}

        public LocationKey(int value)
        {
            this.Value = value;
        }

        public int CompareTo(LocationKey other)
        {
            if (this.Value < other.Value) return -1;
            if (this.Value > other.Value) return 1;
            return 0;
        }

        public bool Equals(LocationKey other)
        {
            return Equals(this, other);
        }
        
        /// <summary>
        /// Calling the static Equals keeps == from recursing, because that method casts to object
        /// before its null checks.
        /// </summary>
        public static bool operator == (LocationKey key1, LocationKey key2)
        {
            return Equals(key1, key2);
        }

        public static bool operator != (LocationKey key1, LocationKey key2)
        {
            return ! Equals(key1, key2);
        }

        public static bool Equals(LocationKey key1, LocationKey key2)
        {
            // Two nulls are equal and a single null is not. Otherwise the Values are compared, so
            // new LocationKey(53) == FreeTournament is true.
            if ((object)key1 == null || (object)key2 == null)
            {
                if ((object)key1 == null && (object)key2 == null) return true;

                return false;
            }

            return key1.Value == key2.Value;
        }

        public static explicit operator int(LocationKey key)
        {
            return key.Value;
        }

        /// <summary>
        /// Always allocates a new instance, so matching it against the static keys needs equality
        /// rather than reference identity.
        /// </summary>
        public static explicit operator LocationKey(int key)
        {
            return new LocationKey(key);
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            return Equals(this, obj as LocationKey);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: equal Values give equal hashes, so keys work in dictionaries
            // and hash sets.
            return this.Value.GetHashCode();
        }
    }
}
