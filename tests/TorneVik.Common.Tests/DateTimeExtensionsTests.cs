/*
 * Checks the date helpers against fixed UTC instants: conversion to Unix seconds and milliseconds,
 * the round trip back to a DateTime, clamping of pre-1970 dates, and flooring a time onto a span
 * grid.
 */
using System;
using TorneVik.Common;
using Xunit;

public class DateTimeExtensionsTests
{
    [Fact]
    public void EpochSecondsRoundTripAndClampBefore1970()
    {
        var date = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        // 2020-01-02 03:04:05 UTC is 1577934245 seconds after the epoch, and the millisecond form
        // is the same count times 1000.
        Assert.Equal(1577934245L, date.Epoch());
        Assert.Equal(1577934245000L, date.EpochMs());
        Assert.Equal(date, date.Epoch().ToDateTime());
        // A date before 1970 would give a negative count, but Epoch clamps it to 0.
        Assert.Equal(0L, new DateTime(1960, 1, 1, 0, 0, 0, DateTimeKind.Utc).Epoch());
    }

    [Fact]
    public void TruncateAndAlignFloorToTheSpan()
    {
        // 10:47:30 floors to the 15-minute boundary at 10:45.
        Assert.Equal(new DateTime(2020, 1, 1, 10, 45, 0), new DateTime(2020, 1, 1, 10, 47, 30).Truncate(TimeSpan.FromMinutes(15)));
        // Seven-hour steps from midnight fall at 0:00, 7:00, 14:00 and 21:00, so 15:30 floors to
        // 14:00.
        Assert.Equal(new DateTime(2020, 1, 1, 14, 0, 0), new DateTime(2020, 1, 1, 15, 30, 0).AlignWithMidnight(TimeSpan.FromHours(7)));
    }
}
