using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    /// <summary>
    /// Reversible XOR masking with a fixed byte. Applying the same call twice restores the input.
    /// </summary>
    public static class ObfuscatorUtility
    {
        private const byte OrValue = 0b1000101;

        /// <summary>
        /// The masked form of 0, for a backing field no value has been set into: UnobfuscateValue of it is 0,
        /// where the field's plain default 0.0 would read back as 69.
        /// </summary>
        public const double MaskedZero = OrValue;

        /// <summary>
        /// Changes the list in place over offset through offset+count-1; an out-of-range span
        /// throws from the indexer.
        /// </summary>
        public static void Obfuscate(IList<byte> array, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                array[i] ^= OrValue;
            }
        }

        public static void Obfuscate(byte[] array, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                array[i] ^= OrValue;
            }
        }

        public static byte Obfuscate(byte value)
        {
            return (byte)(value ^ OrValue);
        }

        /// <summary>
        /// Adds a random fraction below 1, with the same sign as the value, to the XORed integer.
        /// For example, 5 ^ 69 = 64, which yields something like 64.37. Truncating back to int
        /// removes the fraction again.
        /// </summary>
        public static double ObfuscateValue(int value)
        {
            var r = CommonServiceFactory.GetService<IRandom>().Random.NextDouble();
            return (OrValue ^ value) + (value < 0 ? -1 * r : r);
        }
        public static int UnobfuscateValue(double value)
        {
            return OrValue ^ (int)value;
        }
    }
}
