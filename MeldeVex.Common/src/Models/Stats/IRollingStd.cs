/*
 * Exposes a running statistic's iteration count, average, variance and standard deviation, plus
 * settable raw and previous values.
 */
namespace MeldeVex.Common.Models.Stats
{
    public interface IRollingStd
    {
        long Iterations { get; }
        float RawStd { get; set; }
        float PreviousRawStd { get; set; }
        float PreviousAverage { get; set; }
        float Average { get; }
        float Variance { get; }
        float Std { get; }
    }
}
