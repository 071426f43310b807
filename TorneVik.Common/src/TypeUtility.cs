/*
 * Reflection helpers that inspect generic interfaces and Nullable types, and convert values
 * between types. ChangeType drives the conversion by trying a fixed series of cases in order.
 * These cover strings, JSON, enums, Nullable, dictionaries, TimeSpan and enumerables, with
 * Convert.ChangeType as the fallback. Deciding whether a string should be treated as JSON depends
 * on TypeUtilityJsonConvertableAttribute, which caches its per-type answer.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace TorneVik.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TypeUtilityJsonConvertableAttribute : Attribute
    {
        /// <summary>
        /// A copy-on-write cache: readers use whichever snapshot is current without locking, and
        /// writers publish a new dictionary instead of changing the old one.
        /// </summary>
        private static volatile Dictionary<Type, bool> _isJsonConvertable = new Dictionary<Type, bool>();

        public static bool IsJsonConvertable(Type type)
        {
            bool val;
            var cur = _isJsonConvertable;
            if (cur.TryGetValue(type, out val)) return val;

            // On a miss, the entry is rechecked under the lock, because another thread may have
            // added it after the first lookup. The dictionary is copied, the new entry added, and
            // the copy swapped in, so no reader ever sees a dictionary being modified.
            lock (typeof (TypeUtilityJsonConvertableAttribute))
            {
                cur = _isJsonConvertable;
                if (cur.TryGetValue(type, out val)) return val;
                val = type.GetCustomAttributes(typeof (TypeUtilityJsonConvertableAttribute)).Any();
                var replacement = new Dictionary<Type, bool>(_isJsonConvertable);
                replacement.Add(type, val);
                _isJsonConvertable = replacement;
                return val;
            }
        }
    }

    public static class TypeUtility
    {
        /// <summary>
        /// Returns int for int?, and null for any type that is not a closed Nullable.
        /// </summary>
        public static Type GetUnderlyingNullableType(Type instanceType)
        {
            if (instanceType.IsGenericType && instanceType.GetGenericTypeDefinition() == typeof (Nullable<>))
            {
                return instanceType.GetTypeInfo().GetGenericArguments()[0];
            }

            return null;
        }

        /// <summary>
        /// Returns the type arguments of the first match, or an empty array. For example,
        /// List&lt;int&gt; with IEnumerable&lt;&gt; gives [int].
        /// </summary>
        public static Type[] GetGenericInterfaceArguments(Type instanceType, Type openGenericInterfaceType)
        {
            // The type itself comes first, as in IsOpenGeneric: an interface does not list itself.
            var interfaceType = new[] { instanceType }.Concat(instanceType.GetInterfaces())
                                            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == openGenericInterfaceType);

            if (interfaceType == null)
            {
                return new Type[0];
            }

            return interfaceType.GetGenericArguments();
        }

        /// <summary>
        /// An open generic interface is matched by generic definition and a closed one by exact
        /// type. Only interfaces the type implements are searched, so an interface passed as
        /// instanceType is not matched against itself.
        /// </summary>
        public static bool HasInterface(Type instanceType, Type interfaceType)
        {
            if (!interfaceType.GetTypeInfo().IsInterface)
            {
                throw new InvalidOperationException(interfaceType + " is not an interface.");
            }

            if (interfaceType.GetTypeInfo().IsGenericTypeDefinition)
            {
                var genericInterfaces = instanceType.GetTypeInfo().GetInterfaces().Where(
                    i => i.IsGenericType).Select(i => i.GetGenericTypeDefinition());
                return genericInterfaces.Any(i => i == interfaceType);
            }

            var interfaces = instanceType.GetTypeInfo().GetInterfaces();
            return interfaces.Any(i => i == interfaceType);
        }

        /// <summary>
        /// Checks the type itself, then its interfaces; base classes are not searched.
        /// </summary>
        public static bool IsOpenGeneric(Type instanceType, Type openGenericType)
        {
            if (!openGenericType.GetTypeInfo().IsGenericTypeDefinition)
            {
                throw new InvalidOperationException(openGenericType + " must be an open generic type.");
            }

            if (instanceType.GetTypeInfo().IsGenericType && instanceType.GetGenericTypeDefinition() == openGenericType)
            {
                return true;
            }

            foreach (var @interface in instanceType.GetTypeInfo().GetInterfaces())
            {
                if (@interface.GetTypeInfo().IsGenericType && @interface.GetGenericTypeDefinition() == openGenericType)
                {
                    return true;
                }
            }

            return false;
        }

        // Normalize and cast
        public static object ChangeType(object instance, Type targetType)
        {
            // Failures are rethrown with the value, its type name and the target type, keeping the
            // original as the inner exception. Recursive calls nest one wrapper per level.
            try
            {
                return ChangeTypeInternal(instance, targetType);
            }
            catch (Exception e)
            {
                throw new Exception(
                    string.Format("Failed to convert value '{0}' of type '{1}' to type '{2}'.",
                                  instance, instance == null ? "(null)" : instance.GetType().FullName,
                                  targetType.FullName), e);
            }
        }

        private static object ChangeTypeInternal(object instance, Type targetType)
        {
            // Null comes back as null for any target, value types included.
            if (instance == null)
            {
                return null;
            }

            // string is IEnumerable too
            if (targetType == typeof (string))
            {
                return instance.ToString();
            }

            // Instances that already fit the target are returned as they are, not copied.
            if (targetType.IsInstanceOfType(instance))
            {
                return instance;
            }

            var json = instance as string;
            if (json != null && TypeUtilityJsonConvertableAttribute.IsJsonConvertable(targetType))
            {
                var serializer = CommonServiceFactory.GetService<IJsonSerializer>();
                return serializer.Deserialize(json, targetType);
            }

            if (targetType.GetTypeInfo().IsEnum)
            {
                // No safe way to generically cast from an arbitrary integer value or string to enum
                if (instance is string)
                {
                    // Enum.Parse accepts a member name or a numeric string and is case-sensitive.
                    // A non-string value continues to the later steps.
                    return Enum.Parse(targetType, (string) instance);
                }
            }

            // An empty string becomes null. Any other value is converted to the underlying type:
            // "5" to int? converts "5" to int, giving 5.
            if (IsOpenGeneric(targetType, typeof (Nullable<>)))
            {
                if (instance is string && string.IsNullOrEmpty((string) instance))
                {
                    return null;
                }

                return ChangeType(instance, targetType.GetTypeInfo().GetGenericArguments()[0]);
            }

            // A value that implements IDictionary<,>, going to a type that does not, is
            // round-tripped through JSON. For example, a Dictionary<string, object> becomes an
            // object of the target type.
            if (HasInterface(instance.GetType(), typeof (IDictionary<,>)) &&
                !HasInterface(targetType, typeof (IDictionary<,>)))
            {
                var serializer = CommonServiceFactory.GetService<IJsonSerializer>();
                return serializer.Deserialize(serializer.SerializeToString(instance), targetType);
            }

            if (targetType == typeof (TimeSpan) && (instance is string))
            {
                return TimeSpan.Parse(instance as string);
            }

            // The target must be or implement IEnumerable<>. The result is always a List of the
            // item type, whatever the target's own type. For example, string[] {"1", "2"}
            // converted to IEnumerable<int> converts each element and gives List<int> {1, 2}.
            if (IsOpenGeneric(targetType, typeof (IEnumerable<>)) && HasInterface(instance.GetType(), typeof (IEnumerable<>)))
            {
                var itemType = GetGenericInterfaceArguments(targetType, typeof (IEnumerable<>))[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));

                foreach (object val in (IEnumerable)instance)
                {
                    list.Add(ChangeType(val, itemType));
                }
                return list;
            }

            // The fallback relies on IConvertible. A long 3 converted to int gives 3, while "abc"
            // converted to int throws FormatException, which ChangeType then wraps.
            return Convert.ChangeType(instance, targetType);
        }

        public static object CreateInstance(Type instanceType)
        {
            // string has no parameterless constructor, so it gets the empty string. Value types
            // get their default, such as 0 for int.
            if (instanceType == typeof (string))
            {
                return string.Empty;
            }

            return Activator.CreateInstance(instanceType);
        }

        public static bool IsNumeric(Type type)
        {
            // The listed types are the eleven built-in integral and floating-point types, decimal
            // included, plus their nullable forms. char and bool are not among them.
            return type.In(
                typeof (sbyte),
                typeof (byte),
                typeof (short),
                typeof (ushort),
                typeof (int),
                typeof (uint),
                typeof (long),
                typeof (ulong),
                typeof (float),
                typeof (double),
                typeof (decimal),
                typeof (sbyte?),
                typeof (byte?),
                typeof (short?),
                typeof (ushort?),
                typeof (int?),
                typeof (uint?),
                typeof (long?),
                typeof (ulong?),
                typeof (float?),
                typeof (double?),
                typeof (decimal?)
                );
        }

        public static bool IsNumeric(object val)
        {
            // A boxed int? arrives as int, so the runtime type is enough. A null val has no type,
            // and GetType throws NullReferenceException.
            return IsNumeric(val.GetType());
        }

        public static bool IsEnumerable(object instance)
        {
            // A string counts as enumerable, because it implements IEnumerable<char>.
            return HasInterface(instance.GetType(), typeof (IEnumerable<>));
        }

        public static bool IsCollection(object instance)
        {
            return HasInterface(instance.GetType(), typeof (ICollection<>));
        }

        public static bool TryGetEnumerableItemType(object instance, out Type type)
        {
            if (!IsEnumerable(instance))
            {
                type = null;
                return false;
            }

            // The item type comes from the first IEnumerable<> found: a Dictionary<string, int>
            // gives KeyValuePair<string, int>.
            type = GetGenericInterfaceArguments(instance.GetType(), typeof (IEnumerable<>)).FirstOrDefault();
            return true;
        }

        public static bool TryGetCollectionItemType(object instance, out Type type)
        {
            if (!IsCollection(instance))
            {
                type = null;
                return false;
            }

            // Works the same way with ICollection<>: an int[] gives int.
            type = GetGenericInterfaceArguments(instance.GetType(), typeof (ICollection<>)).FirstOrDefault();
            return true;
        }
    }
}
