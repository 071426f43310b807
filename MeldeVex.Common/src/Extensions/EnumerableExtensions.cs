/*
 * Matches by CompareTo returning 0, not Equals. An empty options list returns false.
 */
using System;

namespace MeldeVex.Common.Extensions
{
    public static class EnumerableExtensions
    {        
        public static bool EqualsAny<T>(this T value, params T[] options) where T : IComparable
        {
            foreach (T option in options)
            {
                if (value.CompareTo(option) == 0)
                    return true;
            }

            return false;
        }

        public class ItemWithWeightRange<T>
        {
            public T Item;
            public double Start;
            public double End;
        }
    }
}
