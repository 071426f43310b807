namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using MeldeVex.Client.Assets.Scripts.Extensions;

    using TorneVik.Common;

    /// <summary>
    /// Random number generator used ONLY for tweening calculations.
    /// Note:
    /// - NOT THREAD SAFE
    /// - Not for crypto
    /// </summary>
    public static class RandomUtil
    {
        /// <summary>
        /// Incremented once during static initialization, so the seed is tick count plus 1.
        /// </summary>
        private static int _seedCounter = 0;

        public static Random Random
        {
            get { return _random; }
        }

        // Static readonly Random instance for best distribution
        private static readonly Random _random = new Random((int) DateTime.Now.Ticks + Interlocked.Increment(ref _seedCounter));

        /// <summary>
        /// Gets a random bool
        /// </summary> 
		public static bool RandomBool()
        {
            // Next's upper bound is exclusive, so this draws 0 or 1.
            return Random.Next(0, 2) == 1;
        }

        /// <summary>
        /// Returns random value of the enum type
        /// </summary>
        public static T PickOne<T>()
        {
            var values = Enum.GetValues(typeof(T));
            // Throws for enums with no values, because Next(0) returns 0 and GetValue(0) is out of
            // range.
            return (T) values.GetValue(Random.Next(values.Length));
        }

        /// <summary>
        /// Returns random value from collection
        /// </summary>
        public static T PickOne<T>(this T[] values)
        {
            values.ThrowIfNull("values");

            // Empty arrays, lists and strings throw for the same reason.
            return (T)values.GetValue(Random.Next(values.Length)); 
        }

        /// <summary>
        /// Returns random value from collection
        /// </summary>
        public static T PickOne<T>(this List<T> values)
        {
            values.ThrowIfNull("values");

            return values[Random.Next(values.Count)];
        }

        /// <summary>
        /// Returns random character from given string
        /// </summary>
        public static char PickOne(string values)
        {
            values.ThrowIfNull("values");

            return values[Random.Next(values.Length)];
        }

        /// <summary>
        /// Generate a Long including negative values.
        /// </summary>
        /// <returns>The long.</returns>
        public static long RandomLong()
        {
            Byte[] bytes = new Byte[8];
            Random.NextBytes(bytes);
            // All 64 bits are random, so negative values and long.MinValue can occur.
            return BitConverter.ToInt64(bytes, 0);
        }

        public static int LargeInt()
        {
            // Range is half of int.MaxValue up to int.MaxValue - 1.
            return Random.Next(Int32.MaxValue / 2, Int32.MaxValue);
        }

        public static int SmallInt()
        {
            // Returns 0 to 9,999,998.
            return Random.Next(0, 9999999);
        }

        public static int Int(int minValue, int maxValue)
        {
            return Random.Next(minValue, maxValue);
        }

        /// <summary>
        /// Gets a series of random doubles that form a normal distribution
        /// </summary>
        public static double NormalDouble()
        {
            //Central limit theorem -- sum of random drawings from an even distribution (between 0 and some number)
            //is approximately normally distributed
            return (Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() +
                    Random.NextDouble() - 6.0) / 6.0;
        }        
    }

    /// <summary>
    /// Wraps the RandomUtil.
    /// </summary>
    public class RandomProvider : IRandom
    {
        /// <summary>
        /// Hands out the shared static instance, so every provider consumes the same sequence.
        /// </summary>
        public Random Random
        {
            get
            {
                return RandomUtil.Random;
            }
        }
    }
}
