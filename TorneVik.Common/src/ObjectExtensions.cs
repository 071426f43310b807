using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TorneVik.Common
{
    public static class ObjectExtensions
    {
        public class ItemWithWeightRange<T>
        {
            public T Item;
            public double Start;
            public double End;
        }

        public static bool In<T>(this T instance, params T[] collection)
        {
            return collection.Contains(instance);
        }

        /// <summary>
        /// Item1 holds the items the selector accepts, Item2 the rest, both in source order.
        /// </summary>
        public static Tuple<List<T>, List<T>> Split<T>(this IEnumerable<T> enumerable, Predicate<T> firstTypeSelector)
        {
            var first = new List<T>();
            var second = new List<T>();
            foreach (var item in enumerable)
            {
                if (firstTypeSelector(item))
                {
                    first.Add(item);
                }
                else
                {
                    second.Add(item);
                }
            }
            return new Tuple<List<T>, List<T>>(first, second);
        }

        /// <summary>
        /// The value under key, or default when the key is missing.
        /// </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }

        /// <summary>
        /// The value under key converted to T, or default when the key is missing or null.
        /// </summary>
        public static T Get<T>(this Dictionary<string, object> dictionary, string key)
        {
            object value;
            if (!dictionary.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }
            return (T)TypeUtility.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// SHA-1 of the UTF-8 bytes, as lowercase hex.
        /// </summary>
        public static string Sha1(this string input)
        {
            using (var sha1 = SHA1.Create())
            {
                var data = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
                var sb = new StringBuilder();
                foreach (var b in data)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private static readonly Regex EmailAddress = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsValidEmailAddress(this string input)
        {
            return input != null && EmailAddress.IsMatch(input);
        }

        public static ValidationResult Validate(this object instance)
        {
            return ValidationUtil.Validate(instance);
        }
    }
}
