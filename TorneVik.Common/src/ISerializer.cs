/*
 * Binary serializer contract with a MIME type; overloads read from a byte array, a byte array with
 * a length, or a stream, and write to bytes or a stream.
 */
using System.IO;

namespace TorneVik.Common
{
    public interface ISerializer
    {
        string MimeType { get; }

        object Deserialize(byte[] data, System.Type type);

        object Deserialize(byte[] data, int length, System.Type type);

        T Deserialize<T>(byte[] data);

        T Deserialize<T>(byte[] data, int length);

        T Deserialize<T>(Stream stream);

        byte[] Serialize(object obj);

        void Serialize(Stream stream, object obj);
    }
}
