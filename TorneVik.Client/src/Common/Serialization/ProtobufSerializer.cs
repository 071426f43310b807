/*
 * Implements the binary serializer over a protobuf-net TypeModel given at construction. Every
 * byte-array overload wraps the bytes in a read-only MemoryStream, and every call ends in the
 * model's Deserialize or Serialize.
 */
using System;
using System.IO;
using ProtoBuf.Meta;

namespace TorneVik.Common.Serialization
{
    /// <summary>
    /// ISerializer over a protobuf-net TypeModel (the game's precompiled serializer model).
    /// </summary>
    public class ProtobufSerializer : ISerializer
    {
        /// <summary>
        /// The constructor rejects null, so later calls never need to check it.
        /// </summary>
        private readonly TypeModel _model;

        public ProtobufSerializer(TypeModel model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            _model = model;
        }

        public string MimeType => "application/x-protobuf";

        public object Deserialize(byte[] data, Type type)
        {
            return Deserialize(data, data.Length, type);
        }

        public object Deserialize(byte[] data, int length, Type type)
        {
            // Only the first length bytes are read, so a larger buffer can be passed.
            using (var stream = new MemoryStream(data, 0, length, false))
            {
                // A null existing value makes the model build a new instance of the given type.
                return _model.Deserialize(stream, null, type);
            }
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
            // Reads from the stream's current position and does not dispose the stream.
            return (T)_model.Deserialize(stream, null, typeof(T));
        }

        public byte[] Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                Serialize(stream, obj);
                // ToArray copies only the written bytes, not the buffer's spare capacity.
                return stream.ToArray();
            }
        }

        public void Serialize(Stream stream, object obj)
        {
            _model.Serialize(stream, obj);
        }
    }
}
