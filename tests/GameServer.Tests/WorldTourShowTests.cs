/*
 * Plays a show from start to finish against a started server process. ShowPlay, on the client
 * side, creates a user, creates a show at location 1, ends it as won with one solved standard
 * round and an 1800-coin prize, then reloads the inventory. Each value is recorded by name through
 * GameStart.Set and read back by the test with GetData. The persistent data path points at a new
 * temporary directory, so every run starts from empty storage. The "game starts" collection keeps
 * this test from running in parallel with the others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.RoundRecord;
using MeldeVex.Common.Models.Shows;
using TorneVik.Client.Services;
using TorneVik.Common;
using Xunit;

[Collection("game starts")]
public class WorldTourShowTests
{
    [Fact]
    public void AShowWonAtALocationCreditsItsWinningsAndStarsToTheInventory()
    {
        // A new GUID per run gives an unused directory, and it is set before the server starts.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "GameServerTests-" + Guid.NewGuid().ToString("N")));
        using (var server = ServerProcess.Start())
        {
            var played = DeviceAccountTests.Run(server, ShowPlay.WinAShowAtHarborTown);

            // Harbor Town costs a ticket; the show's coins land, and a won show earns its difficulty in stars.
            var difficulty = (int)played.GetData("difficulty");
            Assert.True(difficulty > 0);
            // "created" and "ended" are null when their requests reported no error. The coin
            // figure is written as 2500 + 1800 so the 1800-coin prize from ShowPlay shows in the
            // sum. Both star values must equal the show's difficulty.
            Assert.Equal(new object[] { null, null, 9, 2500 + 1800, difficulty, difficulty },
                new[] { played.GetData("created"), played.GetData("ended"), played.GetData("tickets"), played.GetData("coins"), played.GetData("stars"), played.GetData("starsWon") });
        }
    }
}

/// <summary>The client's part: a show created and ended through the game's own request factory, then the inventory reloaded.</summary>
internal static class ShowPlay
{
    /// <summary>
    /// Both properties resolve the client's shared service instances each time they are read.
    /// </summary>
    private static UserService Users => Singleton<UserService>.Instance;
    private static InventoryService Inventory => CommonServiceFactory.GetService<InventoryService>();

    /// <summary>
    /// The whole client run happens inside GameStart.Record, and the values it Sets are what the
    /// test reads back.
    /// </summary>
    public static void WinAShowAtHarborTown() => GameStart.Record(() =>
    {
        GameStart.Start();
        // GameStart.Call hands the step a done callback. The show requests pass their response
        // error to it, and Call's result is read with ?.Message, so a call with no error records
        // null.
        GameStart.Call(done => Users.Create(done));
        var userId = Users.User.Id;

        Show show = null;
        // The created show is captured from the response data because the end request and the
        // difficulty lookup both need it.
        GameStart.Set("created", GameStart.Call(done => WheelNetworkService.QueueNetworkRequest(
            WheelNetworkRequestFactory.CreateShow(new ShowCreateRequest { LocationId = 1 }, response => { show = response.Data; done(response.Error); })))?.Message);

        // The end request names this user as the winner, marks the standard round's puzzle as
        // solved and awards 1800 coins.
        var end = new ShowEndRequest(userId, show.ShowId)
        {
            LocationId = show.LocationId,
            WinningUserId = userId,
            StandardRecords = new List<RoundRecordStandard> { new RoundRecordStandard(userId, show.StandardRound.Puzzle.PuzzleId) { Solved = true } },
            PrizesWon = new List<Prize> { new Prize("Coins", 1800) }
        };
        ShowEndResponse ended = null;
        GameStart.Set("ended", GameStart.Call(done => WheelNetworkService.QueueNetworkRequest(
            WheelNetworkRequestFactory.EndShow(end, response => { ended = response.Data; done(response.Error); })))?.Message);

        // The inventory is reloaded after the show ends, so the quantities read below include the
        // ticket spent and the coins won.
        GameStart.Call(done => NetworkService.QueueNetworkRequest(Inventory.UpdateInventory(done)));
        GameStart.Set("difficulty", show.ShowDifficulty);
        // starsWon is taken from the end response's XpGained.
        GameStart.Set("starsWon", ended.XpGained);
        GameStart.Set("tickets", Inventory.Inventory.Get("Energy").Quantity);
        GameStart.Set("coins", Inventory.Inventory.Get("Coins").Quantity);
        GameStart.Set("stars", Inventory.Inventory.Get("Stars").Quantity);
    });
}
