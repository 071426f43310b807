/*
 * Checks that the byte formatter appends a slice of an array to an existing StringBuilder as
 * uppercase hex pairs separated by dashes.
 */
using System.Text;
using TorneVik.Common;
using Xunit;

public class LeanBitConverterTests
{
    [Fact]
    public void WritesDashedUppercaseHexOfTheSpan()
    {
        var sb = new StringBuilder("x");
        // Offset 1 and length 2 select 0x3C and 0x0A, which are appended after the existing "x".
        LeanBitConverter.ToString(new byte[] { 0xFF, 0x3C, 0x0A, 0x01 }, 1, 2, sb);
        Assert.Equal("x3C-0A", sb.ToString());

        // A zero-length slice appends nothing and leaves the builder unchanged.
        LeanBitConverter.ToString(new byte[] { 1 }, 0, 0, sb);
        Assert.Equal("x3C-0A", sb.ToString());
    }
}
