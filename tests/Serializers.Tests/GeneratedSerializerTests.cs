/*
 * Round-trips client models through the generated protobuf TypeModel, loaded by reflection, and
 * checks that fields, response envelopes and subtypes survive. RoundTrip serializes into memory,
 * rewinds, and deserializes as the requested type, so each test only builds a value and compares
 * what comes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Shows.Prizes;
using MeldeVex.Common.Models.TurnBasedAsync;
using ProtoBuf.Meta;
using TorneVik.Common;
using Xunit;

public class GeneratedSerializerTests
{
    // Loaded the way AppManager loads it: by assembly and type name.
    static readonly TypeModel Model = (TypeModel)Activator.CreateInstance("MeldeVex.Client.Serializers", "MeldeVex.Client.Serializers").Unwrap();

    // The game registers its random source at start; masked money values draw from it.
    class SharedRandom : IRandom { public Random Random { get; } = new Random(1); }

    /// <summary>
    /// The static constructor runs once before any test, so the random source is registered before
    /// the first value is serialized.
    /// </summary>
    static GeneratedSerializerTests() { CommonServiceFactory.Register<IRandom>(new SharedRandom()); }

    static T RoundTrip<T>(T value)
    {
        using (var stream = new MemoryStream())
        {
            Model.Serialize(stream, value);
            // Without rewinding, deserialization would start at the end of the stream and find
            // nothing to read.
            stream.Position = 0;
            return (T)Model.Deserialize(stream, null, typeof(T));
        }
    }

    [Fact]
    public void LoginResponseComesBackInItsEnvelope()
    {
        var sent = new Response<UserLoginResponse>
        {
            IsSuccess = true,
            Data = new UserLoginResponse { Id = 42, Name = "guest42", IsGuest = true, FirstLoginForGame = true }
        };
        var back = RoundTrip(sent);
        Assert.True(back.IsSuccess);
        Assert.Equal(42, back.Data.Id);
        Assert.Equal("guest42", back.Data.Name);
        Assert.True(back.Data.IsGuest);
        Assert.True(back.Data.FirstLoginForGame);
    }

    [Fact]
    public void ErrorEnvelopeKeepsItsCodeAndStatus()
    {
        // An error envelope keeps its code and HTTP status, and its Data must come back null.
        var back = RoundTrip(Response.Failure<UserLoginResponse>(new Error(1001, "no such user", System.Net.HttpStatusCode.NotFound)));
        Assert.False(back.IsSuccess);
        Assert.Equal(1001, back.Error.ErrorCode);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, back.Error.StatusCode);
        Assert.Null(back.Data);
    }

    [Fact]
    public void ShowModelComesBackEqual()
    {
        var show = new Show { ShowId = "show-7", LocationId = 3, CategoryBoostCost = 25, StreakLevel = 2, PrizeWedgeLootConfigs = new List<WedgeLootConfigDto> { new WedgeLootConfigDto { Amount = 5000 } } };
        var back = RoundTrip(show);
        Assert.Equal("show-7", back.ShowId);
        Assert.Equal(3, back.LocationId);
        Assert.Equal(25, back.CategoryBoostCost);
        Assert.Equal(2, back.StreakLevel);
        Assert.Equal(5000, Assert.Single(back.PrizeWedgeLootConfigs).Amount);
    }

    [Fact]
    public void IncludedSubtypeKeepsItsListOnce()
    {
        // The variable is declared as the base list item type, so the subtype has to be recorded
        // in the stream for IsType to pass.
        LegacyTurnBasedGameListItem game = new LegacyTurnBasedGame { PlayerIds = new List<int> { 1, 2 }, GameId = "g1", CurrentTurn = 2 };
        var back = RoundTrip(game);
        Assert.IsType<LegacyTurnBasedGame>(back);
        Assert.Equal(new[] { 1, 2 }, back.PlayerIds);
        Assert.Equal("g1", back.GameId);
        // A second round trip must still give exactly two ids, which shows the list is not written
        // or read twice.
        Assert.Equal(new[] { 1, 2 }, RoundTrip(back).PlayerIds);
    }
}
