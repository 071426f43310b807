/*
 * Checks the Response envelope. An Error or a data value converts implicitly into it, and an error
 * keeps its identity through Cast and ToResponse. It also checks that error builders set their own
 * status code and message.
 */
using System.Net;
using TorneVik.Common;
using Xunit;

public class ResponseTests
{
    /// <summary>
    /// Relies on the implicit conversion from an Error to a failed response.
    /// </summary>
    private static Response<string> Fails() => Errors.General.EntityNotFound;

    private static Response<string> Succeeds() => "data";

    [Fact]
    public void AnErrorTravelsThroughTheEnvelopeAsTheSameInstance()
    {
        var failed = Fails();
        Assert.False(failed.IsSuccess);
        Assert.Same(Errors.General.EntityNotFound, failed.Error);
        // Cast and ToResponse pass along the same Error instance rather than a copy.
        Assert.Same(Errors.General.EntityNotFound, failed.Cast<object>().Error);
        Assert.Same(Errors.General.EntityNotFound, failed.ToResponse().Error);
        Assert.Equal(HttpStatusCode.NotFound, failed.Error.StatusCode);

        // A successful response converts back to its data implicitly.
        string data = Succeeds();
        Assert.Equal("data", data);
        Assert.True(Succeeds().ToResponse().IsSuccess);
        // Casting a success to a different data type does not carry the data over, so Data is
        // null.
        Assert.Null(Succeeds().Cast<object>().Data);
    }

    [Fact]
    public void BuiltErrorsCarryTheirOwnCodeAndMessage()
    {
        Assert.Equal((HttpStatusCode)429, Errors.General.RateLimitExceeded(429).StatusCode);
        var priced = Errors.Economy.MakeInvalidCommodityPriceError("x");
        // The builder appends the given value to the message and keeps the ErrorCode of the shared
        // InvalidCommodityPrice error.
        Assert.Equal("Invalid commodity price x", priced.Message);
        Assert.Equal(Errors.Economy.InvalidCommodityPrice.ErrorCode, priced.ErrorCode);
    }
}
