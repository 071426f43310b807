/*
 * List helpers for cloning, bounds-checked access, random ordering, and using a list of key-value
 * pairs as a small counter map. Shuffle and GetRandomElement draw from the shared
 * RandomUtil.Random, so they consume the same random sequence as its other users. Increase keeps
 * one pair per key only if every change to such a list goes through it.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Deep clones the list by invoking ICloneable.Clone on all elements.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list) where T : ICloneable
        {
            // ConvertAll builds a new list in which each element is replaced by whatever its own
            // Clone returns, cast back to T.
            return list.ConvertAll(obj => (T) obj.Clone());
        }

        public static List<T> ConvertElementToList<T>(this T element)
        {
            return new List<T> { element };
        }

        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool HasIndex<T>(this List<T> list, int index)
        {
            return list != null && index >= 0 && index < list.Count;
        }

        public static T GetValueOrNull<T>(this List<T> list, int unsafeIndex) where T : class
        {
            // Out-of-range or negative indices return null instead of throwing. The class
            // constraint is what lets null stand for a missing element.
            return list != null && list.HasIndex(unsafeIndex) ? list[unsafeIndex] : null;
        }

        /// <summary>
        /// Shuffles this list to a new random order using System.Random.
        /// <see href="https://en.wikipedia.org/wiki/Knuth_shuffle">Knuth algorithm</see>.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            // Fisher–Yates from the end: at each step i, j is drawn from 0 to i inclusive and the
            // two elements swap in place. Lists of zero or one element are left as they are.
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = RandomUtil.Random.Next(i + 1);
                var tmp = list[j];
                list[j] = list[i];
                list[i] = tmp;
            }
        }

        public static T GetRandomElement<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            // Next(Count) returns 0 to Count - 1, so the index is always valid here.
            var index = RandomUtil.Random.Next(list.Count);
            return list[index];
        }

        public static void AddKeyValuePair<T, U>(this List<KeyValuePair<T, U>> list, T tValue, U uValue)
        {
            list.Add(new KeyValuePair<T,U>(tValue, uValue));
        }

        public static void InsertKeyValuePair<T, U>(this List<KeyValuePair<T, U>> list, int index, T tValue, U uValue)
        {
            list.Insert(index, new KeyValuePair<T, U>(tValue, uValue));
        }

        public static void Increase<T>(this List<KeyValuePair<T, int>> list, T key, int amount)
        {
            Predicate<KeyValuePair<T, int>> predicate = pair => pair.Key.Equals(key);
            // A matching pair is removed and re-added at the end with the summed value, so the key
            // moves to the last position. For example, [(a,1),(b,2)] with Increase(a,3) becomes
            // [(b,2),(a,4)]. A missing key is appended with amount.
            if (list.Exists(predicate))
            {
                var oldPair = list.Find(predicate);
                amount += oldPair.Value;
                list.Remove(oldPair);
            }
            list.AddKeyValuePair(key, amount);
        }

        public static List<T> GetClampedList<T>(this List<T> list, int maxSize)
        {
            // Returns a new list of the first min(Count, maxSize) elements. A negative maxSize
            // makes GetRange throw.
            var countToRetrieve = Math.Min(list.Count, maxSize);
            return list.GetRange(0, countToRetrieve);
        }

        public static List<T> ToEmptyIfNull<T>(this List<T> list)
        {
            return list ?? new List<T>();
        }
    }
}
