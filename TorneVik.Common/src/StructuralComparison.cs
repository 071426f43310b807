/*
 * Compares two object graphs by value, choosing a strategy from a's runtime type. Primitives and
 * strings use Equals, dictionaries are matched per key, collections per position, and comparables
 * through CompareTo. Any other object has its public fields and properties compared recursively.
 * The helper methods call back into AreEqual for each nested value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorneVik.Common
{
    public class StructuralComparison
    {
        /// <summary>
        /// Will do a comparison both equality and inequality comparison of primitives elements (recursively)
        /// If either equality comparison or reference comparison passes, then returns True.
        /// </summary>
        public static bool AreEqual(object a, object b)
        {
            if (a == null && b == null)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // if value type or string then pass to statically typed comparison (not reflection)
            if (a.GetType().GetTypeInfo().IsPrimitive || a is string)
            {
                // Equals also compares the boxed types, so 1 (int) and 1L (long) are unequal. Only
                // a's type picks this branch.
                return Equals(a, b);
            }

            // Dictionaries are tested before collections because every IDictionary is also an
            // ICollection. The collection path would match entries by enumeration order instead of
            // by key.
            if (a is System.Collections.IDictionary)
            {
                return AreDictionariesEqual(a, b);
            }

            if (a is System.Collections.ICollection)
            {
                return AreCollectionsEqual(a, b);
            }

            // Non-primitive comparables such as decimal, DateTime or Guid arrive here, and
            // CompareTo receives b as it is.
            if (a is IComparable)
            {
                return ((IComparable) a).CompareTo(b) == 0;
            }

            return AreObjectsEqual(a, b);
        }

        /// <summary>
        /// The runtime types must match exactly. Public instance fields are compared first, then
        /// public properties that are not indexers, each recursively.
        /// </summary>
        private static bool AreObjectsEqual(object a, object b)
        {
            var type = a.GetType();
            var bType = b.GetType();

            if (type != bType)
            {
                return false;
            }

            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!AreEqual(f.GetValue(a), f.GetValue(b)))
                {
                    return false;
                }
            }

            // Compare Props
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(
                p => !p.GetIndexParameters().Any()); // ignore indexers
            
            foreach (var p in properties)
            {
                if (!AreEqual(p.GetValue(a, null), p.GetValue(b, null)))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool AreCollectionsEqual(object a, object b)
        {
            // compare list elements
            var aCollection = a as System.Collections.ICollection;
            var bCollection = b as System.Collections.ICollection;

            if (aCollection == null || bCollection == null)
            {
                return false;
            }

            if (aCollection.Count != bCollection.Count)
            {
                return false;
            }

            // The comparison is order-sensitive: [1, 2] and [2, 1] are unequal even though the
            // counts match.
            var ae = aCollection.GetEnumerator();
            var be = bCollection.GetEnumerator();

            while (ae.MoveNext() && be.MoveNext())
            {
                if (!AreEqual(ae.Current, be.Current))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool AreDictionariesEqual(object a, object b)
        {
            var aDict = a as System.Collections.IDictionary;
            var bDict = b as System.Collections.IDictionary;

            if (aDict == null || bDict == null)
            {
                return false;
            }

            if (aDict.Keys.Count != bDict.Keys.Count)
            {
                return false;
            }

            // Each of a's keys is looked up in b, so entries are matched by key whatever order the
            // two dictionaries enumerate in.
            foreach (var k in aDict.Keys)
            {
                var aValue = aDict[k];
                var bValue = bDict[k];

                if (!AreEqual(aValue, bValue))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
