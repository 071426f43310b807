/*
 * Implements the project's JSON serializer on top of MiniJSON. The byte and stream overloads
 * decode UTF-8 and funnel into Deserialize(string, Type). That method parses into MiniJSON's
 * generic dictionaries, lists and plain values, and ToType then fits the result to the requested
 * type. Serializing runs the other way, through Json.Serialize and UTF-8 encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using MiniJSON;

namespace TorneVik.Common.Serialization
{
    /// <summary>
    /// IJsonSerializer over MiniJSON: text parses to dictionaries, lists and plain values, which are
    /// then fitted to the requested type (a class gets its public properties set by name).
    /// </summary>
    public class MiniJsonSerializer : IJsonSerializer
    {
        public string MimeType => "application/json";

        public object Deserialize(string json, Type type)
        {
            return ToType(Json.Deserialize(json), type);
        }

        public T Deserialize<T>(string json)
        {
            return (T)Deserialize(json, typeof(T));
        }

        public string SerializeToString(object obj)
        {
            return Json.Serialize(obj);
        }

        public Dictionary<string, object> DeserializeMetadata(string metadata)
        {
            // Null or empty metadata gives null, and so does JSON whose top level is not an
            // object.
            return string.IsNullOrEmpty(metadata) ? null : Json.Deserialize(metadata) as Dictionary<string, object>;
        }

        public object Deserialize(byte[] data, Type type)
        {
            return Deserialize(data, data.Length, type);
        }

        public object Deserialize(byte[] data, int length, Type type)
        {
            return Deserialize(Encoding.UTF8.GetString(data, 0, length), type);
        }

        public T Deserialize<T>(byte[] data)
        {
            return (T)Deserialize(data, typeof(T));
        }

        public T Deserialize<T>(byte[] data, int length)
        {
            return (T)Deserialize(data, length, typeof(T));
        }

        public T Deserialize<T>(Stream stream)
        {
            // Disposing the reader also closes the stream that was passed in.
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return Deserialize<T>(reader.ReadToEnd());
            }
        }

        public byte[] Serialize(object obj)
        {
            return Encoding.UTF8.GetBytes(SerializeToString(obj));
        }

        public void Serialize(Stream stream, object obj)
        {
            var bytes = Serialize(obj);
            // Writes the whole UTF-8 payload at the stream's current position and leaves the
            // stream open.
            stream.Write(bytes, 0, bytes.Length);
        }

        private static object ToType(object value, Type type)
        {
            var fields = value as Dictionary<string, object>;
            // Non-objects, values already of the target type, and dictionary targets go to
            // TypeUtility.ChangeType. Only a JSON object aimed at some other type is mapped member
            // by member.
            if (fields == null || type.IsInstanceOfType(value) || TypeUtility.HasInterface(type, typeof(IDictionary<,>)))
            {
                return TypeUtility.ChangeType(value, type);
            }

            // Public fields are never filled. Properties without a matching key, read-only
            // properties and indexers keep whatever CreateInstance gave them.
            var instance = TypeUtility.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                object fieldValue;
                if (property.CanWrite && property.GetIndexParameters().Length == 0 && fields.TryGetValue(property.Name, out fieldValue))
                {
                    // Each value is converted recursively to its property's type, so nested JSON
                    // objects become nested instances.
                    property.SetValue(instance, ToType(fieldValue, property.PropertyType), null);
                }
            }
            return instance;
        }
    }
}
