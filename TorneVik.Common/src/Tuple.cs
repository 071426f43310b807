/*
 * Provides two- and three-item tuples with settable items, value equality and an XOR-based hash.
 * The static Tuple class offers Create factories that infer the type arguments.
 */
using System.Collections.Generic;

namespace TorneVik.Common
{
    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        /// <summary>
        /// Matches only an object that casts to the same closed tuple type. Items are compared with
        /// their default equality comparers, so a null item equals only a null item.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Tuple<T1, T2>;
            if (other == null)
                return false;

            return EqualityComparer<T1>.Default.Equals(Item1, other.Item1)
                && EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
        }

        /// <summary>
        /// XORs the item hashes, and a null item is replaced by its position. For example, a null
        /// Item1 and an Item2 hashing to 7 give 1 ^ 7 = 6. Because items are settable, changing one
        /// changes the hash of a tuple already stored in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return (Item1 == null ? 1 : Item1.GetHashCode())
                ^ (Item2 == null ? 2 : Item2.GetHashCode());
        }
    }

    public class Tuple<T1, T2, T3>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }

        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Tuple<T1, T2, T3>;
            if (other == null)
                return false;

            return EqualityComparer<T1>.Default.Equals(Item1, other.Item1)
                && EqualityComparer<T2>.Default.Equals(Item2, other.Item2)
                && EqualityComparer<T3>.Default.Equals(Item3, other.Item3);
        }

        public override int GetHashCode()
        {
            return (Item1 == null ? 1 : Item1.GetHashCode())
                ^ (Item2 == null ? 2 : Item2.GetHashCode())
                ^ (Item3 == null ? 3 : Item3.GetHashCode());
        }
    }

    public static class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple<T1, T2>(item1, item2);
        }

        public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
        {
            return new Tuple<T1, T2, T3>(item1, item2, item3);
        }

        /// <summary>
        /// Computes (h1 * 33) ^ h2, since shifting left by 5 and adding h1 multiplies by 33. For h1
        /// = 1 and h2 = 2 this gives 33 ^ 2 = 35. In an unchecked context, overflow wraps.
        /// </summary>
        internal static int CombineHashCodes(int h1, int h2)
        {
            return (((h1 << 5) + h1) ^ h2);
        }
    }
}
