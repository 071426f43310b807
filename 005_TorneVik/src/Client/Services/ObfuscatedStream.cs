using System.IO;
using System.IO.Compression;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// A memory stream whose stored form is obfuscated: written plain bytes come out of ToArray
    /// deflated and masked; a stream made from stored bytes reads back the plain bytes.
    /// </summary>
    public class ObfuscatedStream : MemoryStream
    {
        private static readonly byte[] Mask = { 0x5B, 0xC3, 0x17, 0x8E, 0x2D, 0xF4, 0x69, 0xA0 };

        /// <summary>
        /// An empty stream to write plain bytes into.
        /// </summary>
        public ObfuscatedStream()
        {
        }

        /// <summary>
        /// A stream that reads the plain bytes of the stored form held in data.
        /// </summary>
        public ObfuscatedStream(byte[] data, int offset, int length)
            : base(Reveal(data, offset, length), false)
        {
        }

        /// <summary>
        /// The stored form of everything written.
        /// </summary>
        public override byte[] ToArray()
        {
            using (var packed = new MemoryStream())
            {
                using (var deflate = new DeflateStream(packed, CompressionMode.Compress, true))
                {
                    var plain = base.ToArray();
                    deflate.Write(plain, 0, plain.Length);
                }
                var bytes = packed.ToArray();
                ApplyMask(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        private static byte[] Reveal(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            System.Buffer.BlockCopy(data, offset, bytes, 0, length);
            ApplyMask(bytes, 0, length);
            using (var deflate = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var plain = new MemoryStream())
            {
                deflate.CopyTo(plain);
                return plain.ToArray();
            }
        }

        private static void ApplyMask(byte[] bytes, int offset, int length)
        {
            for (var i = 0; i < length; i++)
            {
                bytes[offset + i] ^= (byte)(Mask[i % Mask.Length] + i);
            }
        }
    }
}
