using System.IO;
using System.IO.Compression;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// A memory stream whose stored form is obfuscated: written plain bytes come out of ToArray
    /// deflated and passed through ObfuscatorUtility; a stream made from stored bytes reads back the
    /// plain bytes.
    /// </summary>
    public class ObfuscatedStream : MemoryStream
    {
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
                ObfuscatorUtility.Obfuscate(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        private static byte[] Reveal(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            System.Buffer.BlockCopy(data, offset, bytes, 0, length);
            ObfuscatorUtility.Obfuscate(bytes, 0, length);
            using (var deflate = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var plain = new MemoryStream())
            {
                deflate.CopyTo(plain);
                return plain.ToArray();
            }
        }
    }
}
