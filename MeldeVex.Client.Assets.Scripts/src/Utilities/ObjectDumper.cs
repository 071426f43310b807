/*
 * Turns an object graph into indented text through reflection. Dump starts Write at depth 0. Write
 * prints value-like objects as they are, IEnumerable items inside brackets, and other objects as
 * their public instance fields and then their readable properties inside braces, recursing with
 * depth + 1. A composite object at MaxDepth or deeper is written as its type name only, which also
 * keeps reference cycles from recursing without end.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Writes an object's public fields and properties as indented "Name: value" lines, going into
    /// nested objects and collections down to a fixed depth. Strings, primitives, enums and
    /// dates are written as values.
    /// </summary>
    public static class ObjectDumper
    {
        private const int MaxDepth = 5;
        private const string Indent = "  ";

        public static string Dump(object obj)
        {
            var builder = new StringBuilder();
            Write(builder, obj, 0);
            return builder.ToString();
        }

        /// <summary>
        /// Strings are caught here before the IEnumerable branch, so a string prints as text rather
        /// than as a list of characters.
        /// </summary>
        private static bool IsValue(object obj)
        {
            Type type = obj.GetType();
            return type.IsPrimitive || type.IsEnum || obj is string || obj is decimal || obj is DateTime || obj is TimeSpan || obj is Guid;
        }

        private static void Write(StringBuilder builder, object obj, int depth)
        {
            if (obj == null)
            {
                builder.Append("null");
                return;
            }
            if (IsValue(obj))
            {
                builder.Append(obj);
                return;
            }
            // Null and values are written at any depth, and only composite objects are cut off.
            if (depth >= MaxDepth)
            {
                builder.Append("{ ").Append(obj.GetType().Name).Append(" }");
                return;
            }

            // Children sit one step deeper than the current depth: depth 0 gives 2 spaces and
            // depth 1 gives 4.
            string indent = new string(' ', (depth + 1) * Indent.Length);
            var enumerable = obj as IEnumerable;
            // Dictionaries land here too. Each entry is a KeyValuePair, printed as an object with
            // Key and Value.
            if (enumerable != null)
            {
                builder.Append(obj.GetType().Name).Append(" [");
                foreach (object item in enumerable)
                {
                    builder.AppendLine().Append(indent);
                    Write(builder, item, depth + 1);
                }
                builder.Append(" ]");
                return;
            }

            Type type = obj.GetType();
            builder.Append(type.Name).Append(" {");
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                builder.AppendLine().Append(indent).Append(field.Name).Append(": ");
                Write(builder, field.GetValue(obj), depth + 1);
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Write-only properties and indexers are skipped, since neither can be read
                // without arguments.
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                builder.AppendLine().Append(indent).Append(property.Name).Append(": ");
                object value;
                try
                {
                    value = property.GetValue(obj, null);
                }
                catch (Exception e)
                {
                    // A getter that throws prints the type name of its innermost exception instead
                    // of stopping the dump.
                    value = e.GetBaseException().GetType().Name;
                }
                Write(builder, value, depth + 1);
            }
            builder.Append(" }");
        }
    }
}
