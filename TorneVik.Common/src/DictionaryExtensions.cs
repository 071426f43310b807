/*
 * Helpers on dictionaries read a value with a fallback, add, overwrite or increment entries, parse
 * a string entry into an int callback, and copy one dictionary's entries into another.
 */
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>
        (this IDictionary<TKey, TValue> dictionary,
            TKey key,
            TValue defaultValue = default(TValue))
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool AddIfNotNull<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value) where TValue : class 
        {
            // A null value adds nothing, but a non-null value with a duplicate key makes Add
            // throw.
            if (value == null)
                return false;

            dictionary.Add(key, value);
            return true;
        }

        public static void Set<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
            }
            else
            {
                dictionary[key] = value;
            }
        }

        public static void IncrementValue<TKey>(this Dictionary<TKey, int> dictionary, TKey key, int incrementAmount)
        {
            if (!dictionary.ContainsKey(key))
            {
                // A missing key starts at the increment amount, as if its previous value were 0.
                dictionary.Add(key, incrementAmount);
            }
            else
            {
                dictionary[key] += incrementAmount;
            }
        }

        public static bool TryConvertValue(this IDictionary<string, string> dictionary, string key, Action<int> action)
        {
            if (dictionary.ContainsKey(key))
            {
                var valueStr = dictionary[key];
                // Because the callback runs inside the try, an exception it throws is swallowed
                // and the method returns false.
                try
                {
                    int value;
                    if (int.TryParse(valueStr, out value))
                    {
                        action(value);
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Modifies and returns the first dictionary, and entries from otherDictionary overwrite
        /// matching keys. With mergeNulls false, null values are skipped and the existing entries
        /// stay.
        /// </summary>
        public static IDictionary<T, TU> Merge<T, TU>(this IDictionary<T, TU> dictionary, IDictionary<T, TU> otherDictionary, bool mergeNulls = true)
        {
            foreach (var kvp in otherDictionary)
            {
                if (!mergeNulls && kvp.Value == null)
                    continue;
                dictionary[kvp.Key] = kvp.Value;
            }
            return dictionary;
        }
    }
}
