/*
 * Keeps Welford's running sum of squared deviations on an IRollingStd, one sample at a time.
 * Callers must first update Iterations and Average so they include the new sample, because the
 * formula uses both the old mean and the new one.
 */
namespace MeldeVex.Common.Models.Stats
{
    public static class IRollingStdExtensions
    {
        public static void CalculateRollingStd(this IRollingStd metadata, float change)
        {
            // The first sample has no spread yet, so only the previous mean is seeded and the sum
            // starts at zero.
            if (metadata.Iterations == 1)
            {
                metadata.PreviousAverage = metadata.Average;
                metadata.PreviousRawStd = 0;
            }
            else
            {
                metadata.RawStd = metadata.PreviousRawStd + (change - metadata.PreviousAverage) * (change - metadata.Average);
                metadata.PreviousAverage = metadata.Average;
                metadata.PreviousRawStd = metadata.RawStd;
            }
        }
    }
}
