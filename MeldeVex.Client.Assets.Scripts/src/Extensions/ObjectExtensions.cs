/*
 * General helpers: defaults for null, array and dictionary lookups with fallbacks, collection
 * conversions, MD5 text forms, argument guards, and a weighted random pick. The weighted pick has
 * two steps. The list overload turns each item into an (index, weight) tuple through
 * GetWeightedTupleList. The tuple overload then lays the weights end to end as inclusive ranges,
 * draws one number and binary-searches those ranges. Get and GetOrLast handle only indexes past
 * the upper end; IsIndexInBounds checks both ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
    public static class ObjectExtensions
    {
        public static T NotNull<T>(this T thing) where T : class, new()
        {
            // When thing is null, a new T is made on each call and is not stored, so the caller's
            // variable stays null.
            return thing ?? new T();
        }

        public static T Get<T>(this T[] array, int index, T alternative)
        {
            // Only the upper end is checked: index 3 on a three-item array gives the alternative,
            // while -1 reaches the indexer and throws.
            return array.Length > index ? array[index] : alternative;
        }

        public static bool IsNullOrEmpty<T>(this T[] array)
        {
            return array == null || array.Length == 0;
        }

        /// <summary>
        /// Limited to value types so the nullable result can tell a missing key (null) from a
        /// stored default such as 0.
        /// </summary>
        public static T? GetOrNull<T,TKey>(this IDictionary<TKey, T> dict, TKey key) where T : struct
        {
            T value;
            if (dict.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        public static T Get<T,TKey>(this IDictionary<TKey, T> dict, TKey key, T alternative)
        {
            T value;
            if (dict.TryGetValue(key, out value))
            {
                return value;
            }
            return alternative;
        }

        public static T GetOrAdd<T, TKey>(this IDictionary<TKey, T> dict, TKey key, Func<TKey, T> creator)
        {
            T value;

            if (!dict.TryGetValue(key, out value))
            {
                // creator runs only on a miss and gets the key; its result is stored even when it
                // is null.
                value = creator(key);
                dict[key] = value;
            }

            return value;
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            // Calls LINQ's two-selector ToDictionary, so a repeated key throws ArgumentException.
            return items.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        public static Dictionary<TValue, TKey> Invert<TKey, TValue>(this IDictionary<TKey, TValue> dict)
        {
            // Values become keys, so two entries with the same value throw ArgumentException, and
            // a null value throws ArgumentNullException.
            return dict.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
        }

        public static IDictionary<TKey, TValue> ToDistinctDictionary<T, TKey, TValue>(
            this IEnumerable<T> collection, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            var dict = new Dictionary<TKey, TValue>();
            foreach (var t in collection)
            {
                var key = keySelector(t);
                // The first item for each key wins, and valueSelector is not called for later
                // duplicates: keys a, b, a keep the first a's value.
                if (!dict.ContainsKey(key))
                {
                    dict[key] = valueSelector(t);
                }
            }
            return dict;
        }

        #region Dictionary extensions

        public static string PrintEntries<T, U>(this IDictionary<T, U> dict)
        {
            var builder = new StringBuilder();
            // The first line is the dictionary's own ToString, which for Dictionary is its type
            // name. One "key: value" line per entry follows.
            builder.Append(dict.ToString());
            builder.AppendLine();
            foreach (var pair in dict)
            {
                builder.AppendFormat("{0}: {1}", pair.Key, pair.Value);
                builder.AppendLine();
            }
            return builder.ToString();
        }

        #endregion

        #region Array Extensions

        public static bool IsArrayEqual<T>(this T[] arr, T[] other)
        {
            // Two nulls count as equal and one null does not; elements are compared in order with
            // EqualityComparer<T>.Default.
            if (arr == null && other == null)
            {
                return true;
            }
            if (arr == null || other == null)
            {
                return false;
            }
            if (arr.Length != other.Length)
            {
                return false;
            }

            for (int i = 0; i < arr.Length; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(arr[i], other[i]))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Converts a byte array to a timestamp string
        /// </summary>
        /// <param name="binarybytes">The binary data</param>
        /// <returns>a string in the for of "XX|YY|ZZ|WW|RR|QQ|" where XX, YY, etc are bytes (0-255)</returns>
        public static string TimestampToString(this byte[] binarybytes)
        {
            // A null array throws here. An empty one returns before the last-character removal,
            // which would otherwise call Substring(0, -1).
            if (binarybytes.Length == 0)
            {
                return string.Empty;
            }

            string result = string.Empty;
            foreach (byte bin in binarybytes)
            {
                // Each byte is written in decimal with no padding, so {1, 20, 255} builds
                // "1|20|255|", and the step below leaves "1|20|255".
                result += bin.ToString() + '|';
            }
            result = result.Substring(0, result.Length - 1);  // remove last char
            return result;
        }

        /// <summary>
        /// Hash a password string with MD5
        /// </summary>
        /// <param name="s">The password string</param>
        /// <returns>The hash's bytes read as ASCII text</returns>
        public static string HashPassword(this string s)
        {
            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var data = System.Text.Encoding.ASCII.GetBytes(s);
            data = md5.ComputeHash(data);
            // ASCII decoding gives one character per byte, so the result is always 16 characters.
            return System.Text.Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// Compute the MD5 hash of a string input.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <returns>The MD5 hash in hex.</returns>
        [Obsolete("Use StringExtensions.MD5 instead.")]
        public static string Md5(this string input)
        {
            var md5Hash = System.Security.Cryptography.MD5.Create();
            var data = md5Hash.ComputeHash(System.Text.Encoding.ASCII.GetBytes(input));
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // For pure ASCII input this gives the same 32 hex digits as CalculateMd5Hash, but
                // in upper case.
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        private static bool IsValidUsernameChar(char c)
        {
            // Accepts ASCII digits and letters only; accented letters and '_' are rejected.
            return (c >= '0' && c <= '9') ||
                (c >= 'a' && c <= 'z') ||
                (c >= 'A' && c <= 'Z');
        }

        private static bool HasBadWords(this string input)
        {
            // Lower-casing first makes the test case-insensitive, and the substring test also
            // matches a listed word inside a longer word.
            string temp = input.ToLower();
            string[] badWords = { "fuck",
                "nigger",
                "nigga",
                "pussy",
                "penis",
                "vagina",
                "cunt",
                "jamesmaslow"
            };
            return badWords.Any(temp.Contains);
        }

        public static HashSet<T> ToSet<T>(this IEnumerable<T> enumerable)
        {
            return new HashSet<T>(enumerable);
        }

        public static TorneVik.Common.Tuple<List<T>, List<T>> Split<T>(this IEnumerable<T> enumerable, Predicate<T> firstTypeSelector)
        {
            var first = new List<T>();
            var second = new List<T>();
            foreach (var item in enumerable)
            {
                // Makes one pass and keeps order: Item1 collects the items the predicate accepts,
                // and Item2 the rest.
                if (firstTypeSelector(item))
                {
                    first.Add(item);
                }
                else
                {
                    second.Add(item);
                }
            }
            return new TorneVik.Common.Tuple<List<T>, List<T>>(first, second);
        }

        public static List<TorneVik.Common.Tuple<int, int>> GetWeightedTupleList<T>(this IList<T> enumerable, Func<T, int> weightFunc)
        {
            // Convert enumerable into a weighted tuple List.
            // Tuple.Item1 is the item's index.
            // Tuple.Item2 is the item's weight.
            var processedWeightTuple = new List<TorneVik.Common.Tuple<int, int>>();
            var itemIndex = 0;

            foreach (var item in enumerable)
            {
                // Item1 is the position in enumeration order, and weightFunc runs once per item.
                processedWeightTuple.Add(new TorneVik.Common.Tuple<int, int>(itemIndex, weightFunc(item)));
                ++itemIndex;
            }

            return processedWeightTuple;
        }

        public static int PickRandomWeighted<T>(this IList<T> enumerable, Func<T, int> weightFunc, Random random)
        {
            var tupleList = enumerable.GetWeightedTupleList(weightFunc);
            // Returns an index into the list, not the item.
            return tupleList.PickRandomWeighted(random);
        }

        public static int PickRandomWeighted(this IList<TorneVik.Common.Tuple<int, int>> enumerable, Random random)
        {
            var totalWeight = 0;
            for (var index = 0; index < enumerable.Count; ++index)
            {
                totalWeight += enumerable[index].Item2;
            }

            if (totalWeight < 1)
            {
                // An empty list has a total of 0, so it also throws here.
                throw new InvalidOperationException("Total weight must be greater than 0.");
            }
            
            var currentEndingWeight = -1;
            var sortedItemList = new List<ItemWithWeightRange<int>>();
            foreach (var tuple in enumerable)
            {
                var itemWeight = tuple.Item2;

                // The ranges are inclusive and laid end to end, so they are sorted by Start, which
                // the binary search needs. Weights 2, 0, 3 give [0,1], [2,1] and [2,4]. The zero
                // weight's End is below its Start, an empty range that is never picked.
                var itemBeginningWeight = currentEndingWeight + 1;
                var itemEndingWeight = currentEndingWeight + itemWeight;
                sortedItemList.Add(new ItemWithWeightRange<int>
                {
                    Item = tuple.Item1,
                    Start = itemBeginningWeight,
                    End = itemEndingWeight
                });
                currentEndingWeight = itemEndingWeight;
            }

            // Pick a random number between 0 and totalWeight - 1.
            var pickedWeight = random.Next(0, totalWeight);

            // Do a binary search in the item list for where the pickedWeight lands (how convenient it's already sorted)
            var searchingMin = 0;
            var searchingMax = sortedItemList.Count - 1;
            
            while (true)
            {
                // Trace for weights 2, 0, 3 and a draw of 3: min 0 and max 2 try index 1, whose
                // End is 1, so min becomes 2. Index 2 spans [2,4] and holds 3, so it is returned.
                var tryingIndex = (searchingMin + searchingMax) / 2;
                var tryingItem = sortedItemList[tryingIndex];
                if (pickedWeight > tryingItem.End)
                {
                    searchingMin = tryingIndex + 1;
                }
                else if (pickedWeight < tryingItem.Start)
                {
                    searchingMax = tryingIndex - 1;
                }
                else
                {
                    // Returns the stored Item1, not the position in the tuple list, so a list
                    // built by the caller can map draws to any int.
                    return tryingItem.Item;
                }
            }
        }

        #region ItemWeight used for weighted items

        public class ItemWithWeightRange<T>
        {
            /// <summary>
            /// Start and End are inclusive; End is one below Start for a zero weight.
            /// </summary>
            public T Item;
            public int Start;
            public int End;
        }

        #endregion

        public static TReturn SafeValue<TParent, TReturn>(this TParent parentObject, Func<TParent, TReturn> get, TReturn defaultValue) where TParent : class
        {
            return parentObject != null ? get(parentObject) : defaultValue;
        }

        public static T GetOrLast<T>(this IList<T> collection, int index)
        {
            // Indexes past the end give the last item: with three items, index 7 returns the item
            // at 2. An empty list or a negative index reaches the indexer and throws.
            return collection[Math.Min(index, collection.Count - 1)];
        }

        public static T Get<T>(this IList<T> collection, int index, T alternative = default(T))
        {
            return index >= collection.Count ? alternative : collection[index];
        }

        /// <summary>
        /// Copies every instance field of source into target, a shallow copy like MemberwiseClone.
        /// </summary>
        public static void MemberwiseCloneTo<T>(this T source, T target)
        {
            // Walks from source's runtime type up through each base type. DeclaredOnly limits each
            // pass to fields that type declares, so no field is copied twice. Reference fields end
            // up shared between the two objects. target must have every field of source's runtime
            // type, or SetValue throws.
            for (var type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(target, field.GetValue(source));
                }
            }
        }

        public static string AsString(this object instance)
        {
            if (instance == null)
            {
                return string.Empty;
            }

            return instance.ToString();
        }

        public static string AsString(this object instance, string defaultText)
        {
            if (instance == null)
            {
                return defaultText;
            }

            return instance.ToString();
        }

        public static bool In<T>(this T instance, IEnumerable<T> collection)
        {
            // Copies the sequence to an array and checks it with the params overload, which uses
            // default equality.
            return In(instance, collection.ToArray());
        }

        public static bool In<T>(this T instance, params T[] collection)
        {
            return collection.Contains(instance);
        }

        #region Exceptions
        
        public static T ThrowIfNull<T>(this T value, string variableName) where T : class
        {
            if (value == null)
            {
                // Throws ArgumentException, not ArgumentNullException, and returns the value so
                // calls can be chained.
                throw new ArgumentException(string.Format("Value is Null: {0}", variableName));
            }
            return value;
        }

        public static T ThrowIf<T>(this T value, bool check, string message, params object[] args) where T : class
        {
            if (check)
            {
                throw new ArgumentException(string.Format(message, args));
            }
            return value;
        }

        public static Enum ThrowIfNullOrNotDefined(this Enum value, Type enumType, string paramName)
        {
            // Enum.IsDefined needs an exact named value, so a flags combination with no name of
            // its own throws here. A value whose type differs from enumType throws from IsDefined
            // itself.
            if (!Enum.IsDefined(enumType, value))
            {
                throw new ArgumentException(string.Format("value {0} is not a valid enumeration of type: {1}", value, enumType.Name),
                    paramName);
            }
            return value;
        }

        #endregion

        #region Functional

        public static bool IsIndexInBounds<T>(this T[] array, int index)
        {
            return (index >= 0) && (index < array.Length);
        }

        public static void DoActionIfInBounds<T>(this T[] array, int index, Action<T> action)
        {
            // Indexes out of range, negative ones included, skip the action without throwing.
            if(IsIndexInBounds(array, index))
                action(array[index]);
        }

        #endregion

        public static void DoToAll<T>(this Action<T> action, params T[] targets)
        {
            foreach (var target in targets)
            {
                // Runs the targets in order; an exception from one stops the rest.
                action(target);
            }
        }

        public static void InvokeIfNotNull(this EventHandler handler, object sender)
        {
            if (handler != null)
            {
                // The handler is a parameter, so the null check and the call see the same
                // delegate. The event args are passed as null, not EventArgs.Empty.
                handler(sender, null);
            }
        }

        public static void InvokeIfNotNull<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
