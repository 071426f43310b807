/*
 * Runs a recorded play session in the shared game fixture. It then checks, from the server log,
 * that the analytics service registered the device and posted at least one batch of events.
 */
using System;
using Cymetec;
using UnityEngine.StandIn;
using Xunit;

[Collection("Game")]
public class CymetecTests
{
    private readonly Game _game;

    public CymetecTests(Game game) => _game = game;

    [Fact]
    public void TheAnalyticsServiceRegistersAndItsEventBatchReachesTheCollector()
    {
        // Only log text written after this point is searched, since the fixture and its log are
        // shared across the collection.
        var logged = _game.Server.Log.Length;
        var start = _game.Run(Analytics);
        var log = _game.Server.Log.Substring(logged);
        var token = (string)start.GetData("deviceToken");
        Assert.Contains("POST cymetec/register user=- registered device " + token, log);
        // The pattern requires a count starting with 1-9, so a batch of zero events does not
        // match.
        Assert.Matches(@"POST cymetec/event user=- event batch \d+ of session \w+ from device " + token + @": [1-9]\d* events", log);
    }

    /// <summary>On the map the player sends the game to the background, where the analytics service posts what it tracked.</summary>
    private static void Analytics() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Engine.Pause(true);
        Starts.RunUntil(() => AnalyticsService.Instance.NumBatchesPosted > 0);
        Starts.Set("deviceToken", AnalyticsService.Instance.DeviceToken);
        Player.Touches.Execute("quit");
    });
}
