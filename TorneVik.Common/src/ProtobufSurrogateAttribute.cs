/*
 * Holds a surrogate Type for a protobuf class. It also converts between a list of lists and a
 * dictionary keyed by position.
 */
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ProtobufSurrogateAttribute : Attribute
    {
        public Type SurrogateType { get; set; }

        public ProtobufSurrogateAttribute(Type type)
        {
            SurrogateType = type;
        }
    }

    public static class ProtobufSurrogateExtensions
    {
        /// <summary>
        /// Maps each inner list to its index: [a, b] becomes {0: a, 1: b}. When IsNullOrEmpty
        /// reports true, the result is null, not an empty dictionary.
        /// </summary>
        public static Dictionary<int, List<T>> ToListDictionary<T>(this List<List<T>> list)
        {
            Dictionary<int, List<T>> dict = null;
            if (!list.IsNullOrEmpty())
            {
                dict = new Dictionary<int, List<T>>();
                for (int i = 0; i < list.Count; i++)
                {
                    dict[i] = list[i];
                }
            }
            return dict;
        }

        /// <summary>
        /// Each value is placed at its key as an array index. Keys must therefore be exactly 0
        /// through Count-1; any other key throws IndexOutOfRangeException.
        /// </summary>
        public static List<List<T>> ToNestedList<T>(this Dictionary<int, List<T>> dictionary)
        {
            List<List<T>> list = null;
            if (!dictionary.IsNullOrEmpty())
            {
                List<T>[] lists = new List<T>[dictionary.Count];
                foreach (var kv in dictionary)
                {
                    lists[kv.Key] = kv.Value;
                }
                list = new List<List<T>>(lists);
            }
            return list;
        }
    }
}
