/*
 * Encodes .NET values to MessagePack bytes and decodes them back, using reflection over public
 * read/write properties for plain objects. Writing goes through one recursive Write that chooses a
 * type tag by testing the value's runtime type in a fixed order; helpers pick the shortest integer
 * or length form. Reading first decodes a value's lead byte into a Header, then ReadValue turns it
 * into the requested type, recursing through ReadArray, ReadMap and FillObject. Writer and reader
 * both order members with GetMembers, so in the Array form the class must have the same members on
 * both sides for the values to line up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Cymetec.Platform.MessagePack
{
    /// <summary>
    /// Settings shared by every MsgPackSerializer.
    /// </summary>
    public class SerializationContext
    {
        /// <summary>
        /// Array writes an object as the values of its properties ordered by MessagePackMember id
        /// (declaration order when no property has one); Map writes name/value pairs.
        /// </summary>
        public SerializationMethod SerializationMethod { get; set; }
    }

    /// <summary>
    /// MessagePack serializer for the analytics batches and the legacy user file. Objects follow
    /// DefaultContext.SerializationMethod; lists and arrays become MessagePack arrays,
    /// dictionaries maps, enums their numbers and DateTime the milliseconds since the Unix epoch
    /// (UTC). Values typed object are read back as bool, long, ulong, double, string, byte[],
    /// List&lt;object&gt; or Dictionary&lt;object, object&gt;.
    /// </summary>
    public class MsgPackSerializer
    {
        /// <summary>
        /// A DateTime is stored as whole milliseconds from this instant. For example, 1970-01-01
        /// 00:00:01 UTC is written as 1000, which is 0xcd 0x03 0xe8.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Static and shared: changing its SerializationMethod changes how every later object is
        /// written. Reading accepts either form, because FillObject looks at the header kind.
        /// </summary>
        public static SerializationContext DefaultContext { get; } = new SerializationContext { SerializationMethod = SerializationMethod.Array };

        /// <summary>
        /// Used only by the instance Deserialize overload; the static methods take their type from
        /// the value or from T.
        /// </summary>
        private readonly Type _type;

        public MsgPackSerializer(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Writes the whole value tree into a memory stream and returns a copy of its contents; a
        /// null obj yields the single nil byte 0xc0.
        /// </summary>
        public static byte[] SerializeObject(object obj)
        {
            using (var stream = new MemoryStream())
            {
                Write(new BinaryWriter(stream), obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads one value from the start of bytes and converts it to T; any trailing bytes are
        /// ignored. A nil value gives null, and the cast then throws when T is a non-nullable value
        /// type.
        /// </summary>
        public static T Deserialize<T>(byte[] bytes)
        {
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                return (T)ReadValue(reader, typeof(T));
            }
        }

        /// <summary>
        /// Fills the properties of an existing object of this serializer's type from the reader.
        /// </summary>
        public void Deserialize(object target, BinaryReader reader)
        {
            // The header is read here because the target already exists. An Array header fills
            // members by position, a Map header fills them by name, and nil leaves target
            // unchanged.
            FillObject(reader, ReadHeader(reader), _type, target);
        }

        #region Writing

        /// <summary>
        /// The order of the tests matters. Strings, byte arrays and dictionaries are all
        /// enumerable, so each is caught before the IEnumerable branch, and enums are caught before
        /// the integer test so they go out as their numbers.
        /// </summary>
        private static void Write(BinaryWriter writer, object value)
        {
            if (value == null) { writer.Write((byte)0xc0); return; }

            var type = value.GetType();
            if (value is bool) { writer.Write((byte)((bool)value ? 0xc3 : 0xc2)); return; }
            if (value is string) { WriteString(writer, (string)value); return; }
            if (value is byte[]) { WriteBinary(writer, (byte[])value); return; }
            // An enum member whose value is 3 is written as the single byte 0x03.
            if (type.IsEnum) { WriteInteger(writer, Convert.ToInt64(value)); return; }
            // ulong is kept apart because values above long.MaxValue would not fit the signed
            // path.
            if (value is ulong) { WriteUnsigned(writer, (ulong)value); return; }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            {
                WriteInteger(writer, Convert.ToInt64(value));
                return;
            }
            // Floats keep the 4-byte 0xca form, but ReadHeader widens them, so a float written
            // here comes back as a double when read as object.
            if (value is float) { writer.Write((byte)0xca); WriteBigEndian(writer, BitConverter.GetBytes((float)value)); return; }
            if (value is double) { writer.Write((byte)0xcb); WriteBigEndian(writer, BitConverter.GetBytes((double)value)); return; }
            // The value is converted to UTC first so the stored count does not depend on its Kind;
            // the cast drops any fraction of a millisecond.
            if (value is DateTime) { WriteInteger(writer, (long)(((DateTime)value).ToUniversalTime() - UnixEpoch).TotalMilliseconds); return; }

            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                WriteMapHeader(writer, dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    Write(writer, entry.Key);
                    Write(writer, entry.Value);
                }
                return;
            }

            var list = value as IEnumerable;
            if (list != null)
            {
                // The items are materialised first because the array header needs the count before
                // any element is written.
                var items = list.Cast<object>().ToList();
                WriteArrayHeader(writer, items.Count);
                foreach (var item in items)
                {
                    Write(writer, item);
                }
                return;
            }

            // Anything else is treated as an object made of its public read/write properties.
            var properties = GetMembers(type);
            if (DefaultContext.SerializationMethod == SerializationMethod.Map)
            {
                // Map form writes each property name as a string key, which makes the output
                // larger but lets the reader match members by name.
                WriteMapHeader(writer, properties.Count);
                foreach (var property in properties)
                {
                    WriteString(writer, property.Name);
                    Write(writer, property.GetValue(value, null));
                }
            }
            else
            {
                // Array form writes values only; the reader assigns them by position.
                WriteArrayHeader(writer, properties.Count);
                foreach (var property in properties)
                {
                    Write(writer, property.GetValue(value, null));
                }
            }
        }

        /// <summary>
        /// Non-negative values take the unsigned path, so 5 is one byte. Negatives use the smallest
        /// signed form: -1 becomes 0xe0 | 31 = 0xff, -100 becomes 0xd0 0x9c, and -1000 becomes 0xd1
        /// followed by two big-endian bytes.
        /// </summary>
        private static void WriteInteger(BinaryWriter writer, long value)
        {
            if (value >= 0) { WriteUnsigned(writer, (ulong)value); return; }
            if (value >= -32) { writer.Write((byte)(0xe0 | (value + 32))); return; }
            if (value >= sbyte.MinValue) { writer.Write((byte)0xd0); writer.Write((sbyte)value); return; }
            if (value >= short.MinValue) { writer.Write((byte)0xd1); WriteBigEndian(writer, BitConverter.GetBytes((short)value)); return; }
            if (value >= int.MinValue) { writer.Write((byte)0xd2); WriteBigEndian(writer, BitConverter.GetBytes((int)value)); return; }
            writer.Write((byte)0xd3);
            WriteBigEndian(writer, BitConverter.GetBytes(value));
        }

        private static void WriteUnsigned(BinaryWriter writer, ulong value)
        {
            // Values under 0x80 are their own byte; 200 needs 0xcc 0xc8, and 1000 needs 0xcd 0x03
            // 0xe8.
            if (value < 0x80) { writer.Write((byte)value); return; }
            if (value <= byte.MaxValue) { writer.Write((byte)0xcc); writer.Write((byte)value); return; }
            if (value <= ushort.MaxValue) { writer.Write((byte)0xcd); WriteBigEndian(writer, BitConverter.GetBytes((ushort)value)); return; }
            if (value <= uint.MaxValue) { writer.Write((byte)0xce); WriteBigEndian(writer, BitConverter.GetBytes((uint)value)); return; }
            writer.Write((byte)0xcf);
            WriteBigEndian(writer, BitConverter.GetBytes(value));
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            // The length counts UTF-8 bytes, not characters. A 31-byte string fits the one-byte
            // 0xa0 form, while 32 to 255 bytes take 0xd9 plus a length byte, and longer strings
            // take the 16- or 32-bit forms.
            if (bytes.Length < 32) writer.Write((byte)(0xa0 | bytes.Length));
            else WriteLength(writer, bytes.Length, 0xd9, 0xda, 0xdb);
            writer.Write(bytes);
        }

        private static void WriteBinary(BinaryWriter writer, byte[] value)
        {
            // Binary data has no short form packed into the header byte, so even an empty array is
            // written as 0xc4 0x00.
            WriteLength(writer, value.Length, 0xc4, 0xc5, 0xc6);
            writer.Write(value);
        }

        private static void WriteArrayHeader(BinaryWriter writer, int count)
        {
            // Up to 15 elements fit inside the header byte. Arrays and maps have no 8-bit length
            // form, so 16 elements go straight to 0xdc with a two-byte count.
            if (count < 16) writer.Write((byte)(0x90 | count));
            else WriteLength(writer, count, null, 0xdc, 0xdd);
        }

        private static void WriteMapHeader(BinaryWriter writer, int count)
        {
            if (count < 16) writer.Write((byte)(0x80 | count));
            else WriteLength(writer, count, null, 0xde, 0xdf);
        }

        /// <summary>
        /// Picks the smallest allowed length form. code8 is used only when present and the length
        /// is at most 255; otherwise lengths up to 65535 take code16, and anything larger takes
        /// code32.
        /// </summary>
        private static void WriteLength(BinaryWriter writer, int length, byte? code8, byte code16, byte code32)
        {
            if (code8.HasValue && length <= byte.MaxValue) { writer.Write(code8.Value); writer.Write((byte)length); return; }
            if (length <= ushort.MaxValue) { writer.Write(code16); WriteBigEndian(writer, BitConverter.GetBytes((ushort)length)); return; }
            writer.Write(code32);
            WriteBigEndian(writer, BitConverter.GetBytes((uint)length));
        }

        /// <summary>
        /// Reverses the array it is given in place on little-endian machines, since MessagePack
        /// stores multi-byte numbers most significant byte first; every caller passes a fresh array
        /// from BitConverter.
        /// </summary>
        private static void WriteBigEndian(BinaryWriter writer, byte[] littleEndianBytes)
        {
            if (BitConverter.IsLittleEndian) Array.Reverse(littleEndianBytes);
            writer.Write(littleEndianBytes);
        }

        #endregion

        #region Reading

        /// <summary>
        /// A value's first byte split into its kind and, for containers, strings and binaries,
        /// its length; Scalar carries the value itself.
        /// </summary>
        private struct Header
        {
            public char Kind; // n nil, s scalar, t string, b binary, a array, m map
            /// <summary>
            /// Element count for 'a', pair count for 'm' and byte count for 't' and 'b'; unused for
            /// other kinds.
            /// </summary>
            public int Length;
            /// <summary>
            /// For kind 's' this is a bool, long, ulong or double. Every integer is widened to
            /// long, except 64-bit unsigned values above long.MaxValue.
            /// </summary>
            public object Scalar;
        }

        /// <summary>
        /// Consumes the lead byte plus any length or fixed-size value bytes. For strings, binaries
        /// and containers the payload stays in the stream for the caller to read.
        /// </summary>
        private static Header ReadHeader(BinaryReader reader)
        {
            byte code = reader.ReadByte();
            // Positive fixints 0x00 to 0x7f and negative fixints 0xe0 to 0xff carry the value in
            // the byte itself; the sbyte cast turns 0xff into -1 and 0xe0 into -32.
            if (code <= 0x7f) return Scalar(code);
            if (code >= 0xe0) return Scalar((long)(sbyte)code);
            // These three masks pick out fixmap, fixarray and fixstr, whose low bits hold the
            // length: 0x93 is an array of 3, and 0xa5 is a 5-byte string.
            if ((code & 0xf0) == 0x80) return new Header { Kind = 'm', Length = code & 0x0f };
            if ((code & 0xf0) == 0x90) return new Header { Kind = 'a', Length = code & 0x0f };
            if ((code & 0xe0) == 0xa0) return new Header { Kind = 't', Length = code & 0x1f };

            switch (code)
            {
                case 0xc0: return new Header { Kind = 'n' };
                case 0xc2: return Scalar(false);
                case 0xc3: return Scalar(true);
                case 0xc4: return new Header { Kind = 'b', Length = reader.ReadByte() };
                case 0xc5: return new Header { Kind = 'b', Length = ReadUInt16(reader) };
                case 0xc6: return new Header { Kind = 'b', Length = (int)ReadUInt32(reader) };
                // Single-precision values are widened so that all floating-point reads share one
                // scalar type.
                case 0xca: return Scalar((double)BitConverter.ToSingle(ReadBigEndian(reader, 4), 0));
                case 0xcb: return Scalar(BitConverter.ToDouble(ReadBigEndian(reader, 8), 0));
                case 0xcc: return Scalar((long)reader.ReadByte());
                case 0xcd: return Scalar((long)ReadUInt16(reader));
                case 0xce: return Scalar((long)ReadUInt32(reader));
                case 0xcf:
                    var unsigned = BitConverter.ToUInt64(ReadBigEndian(reader, 8), 0);
                    // Values that fit are returned as long to match the other integers; only
                    // larger ones stay ulong.
                    return unsigned <= long.MaxValue ? Scalar((long)unsigned) : Scalar(unsigned);
                case 0xd0: return Scalar((long)reader.ReadSByte());
                case 0xd1: return Scalar((long)BitConverter.ToInt16(ReadBigEndian(reader, 2), 0));
                case 0xd2: return Scalar((long)BitConverter.ToInt32(ReadBigEndian(reader, 4), 0));
                case 0xd3: return Scalar(BitConverter.ToInt64(ReadBigEndian(reader, 8), 0));
                case 0xd9: return new Header { Kind = 't', Length = reader.ReadByte() };
                case 0xda: return new Header { Kind = 't', Length = ReadUInt16(reader) };
                case 0xdb: return new Header { Kind = 't', Length = (int)ReadUInt32(reader) };
                case 0xdc: return new Header { Kind = 'a', Length = ReadUInt16(reader) };
                case 0xdd: return new Header { Kind = 'a', Length = (int)ReadUInt32(reader) };
                case 0xde: return new Header { Kind = 'm', Length = ReadUInt16(reader) };
                case 0xdf: return new Header { Kind = 'm', Length = (int)ReadUInt32(reader) };
                // Any other code, including the MessagePack extension types, throws, since the
                // size of what follows would be unknown.
                default: throw new InvalidDataException("Unsupported MessagePack code 0x" + code.ToString("x2"));
            }
        }

        private static Header Scalar(object value)
        {
            return new Header { Kind = 's', Scalar = value };
        }

        private static object ReadValue(BinaryReader reader, Type type)
        {
            return ReadValue(reader, ReadHeader(reader), type);
        }

        private static object ReadValue(BinaryReader reader, Header header, Type type)
        {
            // Nullable targets are decoded as their underlying type; a nil value returns null
            // whatever the target.
            var nullableType = Nullable.GetUnderlyingType(type);
            var targetType = nullableType ?? type;

            switch (header.Kind)
            {
                case 'n':
                    return null;
                case 's':
                    // With no specific target the raw scalar is returned, so integers come back as
                    // long, not int.
                    if (targetType == typeof(object)) return header.Scalar;
                    // Reverses the write-side encoding; the result has Kind Utc whatever Kind the
                    // written value had.
                    if (targetType == typeof(DateTime)) return UnixEpoch.AddMilliseconds(Convert.ToDouble(header.Scalar));
                    if (targetType.IsEnum) return Enum.ToObject(targetType, Convert.ToInt64(header.Scalar));
                    // Narrows the scalar to the property's type, so long 5 becomes int 5; a value
                    // out of range for that type throws OverflowException.
                    return Convert.ChangeType(header.Scalar, targetType);
                case 't':
                    // Strings and binaries are returned as string and byte[] regardless of the
                    // requested type.
                    return Encoding.UTF8.GetString(reader.ReadBytes(header.Length));
                case 'b':
                    return reader.ReadBytes(header.Length);
                case 'a':
                    return ReadArray(reader, header.Length, targetType);
                // Only the 'm' kind reaches this branch.
                default:
                    // A map read as object or into a dictionary type becomes a dictionary; any
                    // other target is an object that was written in Map form and is filled by
                    // property name.
                    if (targetType == typeof(object) || typeof(IDictionary).IsAssignableFrom(targetType))
                    {
                        return ReadMap(reader, header.Length, targetType);
                    }
                    // Requires a parameterless constructor on targetType.
                    var obj = Activator.CreateInstance(targetType);
                    FillObject(reader, header, targetType, obj);
                    return obj;
            }
        }

        private static object ReadArray(BinaryReader reader, int count, Type type)
        {
            // The container is chosen from the requested type: typed arrays, concrete IList
            // classes, List<object> for object or interface targets, and otherwise an object that
            // was written in Array form.
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), count);
                for (int i = 0; i < count; i++) array.SetValue(ReadValue(reader, type.GetElementType()), i);
                return array;
            }

            if (typeof(IList).IsAssignableFrom(type) && !type.IsInterface)
            {
                // A non-generic list such as ArrayList receives items decoded as object.
                var itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++) list.Add(ReadValue(reader, itemType));
                return list;
            }

            // Interfaces cannot be instantiated, so object and interface targets get a
            // List<object> of loosely typed items.
            if (type == typeof(object) || type.IsInterface)
            {
                var list = new List<object>(count);
                for (int i = 0; i < count; i++) list.Add(ReadValue(reader, typeof(object)));
                return list;
            }

            // An object written as an array: the values in member order.
            var obj = Activator.CreateInstance(type);
            FillObject(reader, new Header { Kind = 'a', Length = count }, type, obj);
            return obj;
        }

        private static object ReadMap(BinaryReader reader, int count, Type type)
        {
            var keyType = typeof(object);
            var valueType = typeof(object);
            IDictionary map;
            // A concrete generic dictionary such as Dictionary<string, int> is created as that
            // type and decodes keys and values to its type arguments; every other target gets
            // Dictionary<object, object>.
            if (type.IsGenericType && !type.IsInterface && type != typeof(object))
            {
                keyType = type.GetGenericArguments()[0];
                valueType = type.GetGenericArguments()[1];
                map = (IDictionary)Activator.CreateInstance(type);
            }
            else
            {
                map = new Dictionary<object, object>(count);
            }

            for (int i = 0; i < count; i++)
            {
                var key = ReadValue(reader, keyType);
                // Using the indexer rather than Add lets a repeated key overwrite the earlier
                // value instead of throwing.
                map[key] = ReadValue(reader, valueType);
            }
            return map;
        }

        /// <summary>
        /// Called after the header has been consumed, so this reads only the member values that
        /// follow it.
        /// </summary>
        private static void FillObject(BinaryReader reader, Header header, Type type, object target)
        {
            var members = GetMembers(type);
            if (header.Kind == 'a')
            {
                for (int i = 0; i < header.Length; i++)
                {
                    // The i-th value goes to the i-th member from GetMembers. Surplus values are
                    // read and dropped, and members beyond the value count keep their current
                    // values.
                    if (i < members.Count) members[i].SetValue(target, ReadValue(reader, members[i].PropertyType), null);
                    else Skip(reader);
                }
            }
            else if (header.Kind == 'm')
            {
                for (int i = 0; i < header.Length; i++)
                {
                    // Keys are decoded loosely and matched by exact, case-sensitive property name;
                    // a key that is not a string matches no member.
                    var name = ReadValue(reader, typeof(object)) as string;
                    var member = members.FirstOrDefault(m => m.Name == name);
                    // The value of an unknown key is still consumed through Skip, so the next key
                    // starts at the right byte.
                    if (member != null) member.SetValue(target, ReadValue(reader, member.PropertyType), null);
                    else Skip(reader);
                }
            }
            else if (header.Kind != 'n')
            {
                // A scalar, string or binary cannot fill an object.
                throw new InvalidDataException("Expected a MessagePack array or map for " + type.Name);
            }
        }

        /// <summary>
        /// Discards one value by decoding it as object, which walks nested arrays and maps to their
        /// end.
        /// </summary>
        private static void Skip(BinaryReader reader)
        {
            ReadValue(reader, typeof(object));
        }

        private static ushort ReadUInt16(BinaryReader reader)
        {
            return BitConverter.ToUInt16(ReadBigEndian(reader, 2), 0);
        }

        private static uint ReadUInt32(BinaryReader reader)
        {
            return BitConverter.ToUInt32(ReadBigEndian(reader, 4), 0);
        }

        private static byte[] ReadBigEndian(BinaryReader reader, int count)
        {
            // Throws if the stream ends early, so a truncated number is never decoded from too few
            // bytes; the bytes are then flipped into machine order for BitConverter.
            var bytes = reader.ReadBytes(count);
            if (bytes.Length != count) throw new EndOfStreamException();
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        #endregion

        /// <summary>
        /// Readable and writable properties ordered by MessagePackMember id; when the type marks
        /// none, all of them in declaration order.
        /// </summary>
        private static List<PropertyInfo> GetMembers(Type type)
        {
            // Indexers are excluded because they need arguments. Ordering by MetadataToken ties
            // member order to the compiled metadata rather than to the unspecified order
            // GetProperties returns.
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.MetadataToken)
                .ToList();

            // Once any property carries MessagePackMemberAttribute, unmarked properties are left
            // out of both writing and reading.
            var marked = properties
                .Select(p => new { Property = p, Attribute = (MessagePackMemberAttribute)Attribute.GetCustomAttribute(p, typeof(MessagePackMemberAttribute)) })
                .Where(x => x.Attribute != null)
                .ToList();

            // For example, ids 2 on B and 0 on A give the order A, B.
            return marked.Count == 0 ? properties : marked.OrderBy(x => x.Attribute.Id).Select(x => x.Property).ToList();
        }
    }
}
