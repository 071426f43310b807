/*
 * Null-aware and accumulate-style helpers for dictionaries. Increase and AddOrUpdate read the
 * current value through TryGetValue and write the result back through the indexer, so they insert
 * or overwrite without throwing, while the AddIfNotNull overloads use Add and skip empty input.
 */
using System;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class IDictionaryExtensions
    {
        public static bool IsNullOrEmpty<TKey, T>(this IDictionary<TKey, T> dictionary)
        {
            return dictionary == null || dictionary.Count == 0;
        }
    }

    public static class DictionaryExtensions
    {
        public static void Increase<T>(this Dictionary<T, int> dictionary, T key, int amount)
        {
            // A missing key counts as 0: increasing an absent key by 3 stores 3, and a second call
            // stores 6.
            dictionary[key] = dictionary.GetValueOrDefault(key, 0) + amount;
        }

        public static void Increase<T>(this Dictionary<T, float> dictionary, T key, float amount)
        {
            dictionary[key] = dictionary.GetValueOrDefault(key, 0) + amount;
        }

        public static U GetValueOrDefault<T, U>(this Dictionary<T, U> dictionary, T key, U defaultValue = default(U))
        {
            U value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// A missing key gets addValue; a present one is replaced by update applied to its value.
        /// </summary>
        public static void AddOrUpdate<T, U>(this Dictionary<T, U> dictionary, T key, Func<U, U> update, U addValue)
        {
            U value;
            dictionary[key] = dictionary.TryGetValue(key, out value) ? update(value) : addValue;
        }

        /// <summary>
        /// Both null and empty strings are skipped; a duplicate key throws from Add.
        /// </summary>
        public static void AddIfNotNull<T>(this Dictionary<T, object> dictionary, T key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                dictionary.Add(key, value);
            }
        }

        public static void AddIfNotNull<T>(this Dictionary<T, object> dictionary, T key, int? value)
        {
            if (value.HasValue)
            {
                // The value is stored boxed as its underlying number.
                dictionary.Add(key, value);
            }
        }

        public static void AddIfNotNull<T>(this Dictionary<T, object> dictionary, T key, long? value)
        {
            if (value.HasValue)
            {
                dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// If multiple keys in dictionary map to the same value, only the first found key is returned.
        /// </summary>
        public static TKey FindKeyForValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value)
        {
            // Scans in enumeration order using the stored value's Equals; with no match the result
            // is default(TKey), which cannot be told apart from a real default key.
            foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
            {
                if (kvp.Value.Equals(value))
                {
                    return kvp.Key;
                }
            }
            return default(TKey);
        }
    }
}
