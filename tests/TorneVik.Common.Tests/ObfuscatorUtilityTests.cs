/*
 * Tests the byte and integer masking helpers. Masking a byte range in place is its own inverse.
 * Masking an integer depends on the IRandom registered in CommonServiceFactory, and the masked
 * zero constant is what a DTO count reads as when it was never set.
 */
using System;
using TorneVik.Common;
using Xunit;

public class ObfuscatorUtilityTests
{
    /// <summary>
    /// Supplies a fixed-seed Random so that masked values repeat from run to run.
    /// </summary>
    private class SeededRandom : IRandom
    {
        public Random Random { get; } = new Random(7);
    }

    [Fact]
    public void MaskingTwiceRestoresTheBytes()
    {
        var bytes = new byte[] { 0, 5, 69, 255 };
        ObfuscatorUtility.Obfuscate(bytes, 1, 2);
        // Only the bytes at offsets 1 and 2 change. The bytes outside the range stay as they were.
        Assert.Equal(new byte[] { 0, 64, 0, 255 }, bytes);

        ObfuscatorUtility.Obfuscate(bytes, 1, 2);
        Assert.Equal(new byte[] { 0, 5, 69, 255 }, bytes);
    }

    [Fact]
    public void MaskedValuesComeBackWhateverTheirSign()
    {
        CommonServiceFactory.Register<IRandom>(new SeededRandom());

        foreach (var value in new[] { 5, -5, 0, 123456 })
        {
            var masked = ObfuscatorUtility.ObfuscateValue(value);
            // The int cast is needed to compare the masked form with the original value.
            Assert.NotEqual(value, (int)masked);
            Assert.Equal(value, ObfuscatorUtility.UnobfuscateValue(masked));
        }
    }

    [Fact]
    public void AMaskedCountNeverSetReadsZero()
    {
        Assert.Equal(0, ObfuscatorUtility.UnobfuscateValue(ObfuscatorUtility.MaskedZero));
        // Both DTOs start from the masked zero, so their counts read 0 before anything is
        // assigned.
        Assert.Equal(0, new LineItemAdjustmentDto().Quantity);
        Assert.Equal(0, new UserInventoryLineItemDto().Count);
    }
}
