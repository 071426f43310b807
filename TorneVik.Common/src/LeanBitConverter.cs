/*
 * Writes bytes as uppercase hex pairs joined by dashes straight into a caller's StringBuilder,
 * with no intermediate string.
 */
using System.Text;

namespace TorneVik.Common
{
    public static class LeanBitConverter
    {
        public static void ToString(byte[] value, int startIndex, int length, StringBuilder destination)
        {
            // A length of zero or less appends nothing; startIndex + length must stay within value
            // or the array access throws.
            if (length > 0)
            {
                int end = startIndex + length;
                for (int i = startIndex; i < end; i++)
                {
                    byte b = value[i];
                    // Each byte splits into high and low nibbles; 0 to 9 map to '0' to '9' by
                    // adding 48, and 10 to 15 map to 'A' to 'F' by subtracting 10 and adding 65.
                    // For example, bytes 0x1F and 0xA0 append "1F-A0".
                    int nibble = b >> 4;
                    destination.Append((char)(nibble < 10 ? (ushort)(nibble + 48) : (ushort)(nibble - 10 + 65)));
                    nibble = b & 15;
                    destination.Append((char)(nibble < 10 ? (ushort)(nibble + 48) : (ushort)(nibble - 10 + 65)));
                    // The dash goes only between bytes, so none follows the last one.
                    if (i < end - 1)
                    {
                        destination.Append('-');
                    }
                }
            }
        }
    }
}
