using System;
using System.IO;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using Xunit;

[Collection("Game")]
public class TournamentsTests
{
    private readonly Game _game;

    public TournamentsTests(Game game) => _game = game;

    [Fact]
    public void TheEventLobbyListsTheServersEventsAndATileOpensTheTournament()
    {
        var start = _game.Run(EventLobby);
        Assert.Equal(new[] { "Earn stars in each city", "Top scores of the day win prizes", "One show against another player" }, (string[])start.GetData("events"));
        Assert.Equal("DAILY TOURNAMENT", start.GetData("tournament"));
        Assert.Contains("GET tournament/daily-", _game.Server.Log);
    }

    [Fact]
    public void ATournamentsLeaderboardShowsItsPrizesAndTheNextRankFromItsStandings()
    {
        var start = _game.Run(TournamentLeaderboard);
        var labels = (string[])start.GetData("labels");
        Assert.Equal(new[] { "3,000", "2,000", "1,000" }, labels.Skip(labels.Length - 3));
        Assert.Contains("3rd", labels);
        Assert.Contains("GET tournament/daily-", _game.Server.Log);
        Assert.Matches(@"GET tournament/daily-\d+/standings", _game.Server.Log);
    }

    [Fact]
    public void TheFastPlayButtonOpensItsTiersDetails()
    {
        var start = _game.Run(FastPlay);
        Assert.Equal(new[] { "Quick Play", "$250" }, (string[])start.GetData("labels"));
    }

    [Fact]
    public void TheLeagueWidgetOpensThePlayersLeagueWithTheStandingsOfTwoAccounts()
    {
        // A second player: a second data folder against the same server, whose tutorial makes its account.
        var second = Path.Combine(Path.GetTempPath(), "PlayerTests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", second);
        AppDomain secondStart;
        try
        {
            secondStart = _game.Run(Starts.First);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _game.DataPath);
        }
        var start = _game.Run(Leagues);
        // A start whose account reached its level on the map after the league was looked up opens the next one.
        if (start.GetData("again") != null) start = _game.Run(Leagues);
        var labels = (string[])start.GetData("labels");
        Assert.Contains("Bronze League Standings", labels);
        Assert.Contains("BRONZE LEAGUE", labels);
        // Both accounts stand in the league, each with the stars it earned this season (at least the tutorial's 20),
        // and the board shows their scores.
        var standings = ((int[])start.GetData("ids")).Zip((long[])start.GetData("scores"), (id, score) => (id, score)).ToList();
        Assert.Contains(standings, e => e.id == (int)_game.First.GetData("id") && e.score >= 20);
        Assert.Contains(standings, e => e.id == (int)secondStart.GetData("id") && e.score >= 20);
        Assert.True(((string[])start.GetData("entries")).Count(l => l.StartsWith("$")) >= 2);
    }

    /// <summary>From the map: the panel's event lobby, its tiles, and the tournament's tile.</summary>
    private static void EventLobby() => Starts.Record(() =>
    {
        Starts.Set("events", OpenTournament());
        Starts.Set("tournament", Labels("TournamentDetailsView").First());
        Player.Touches.Execute("quit");
    });

    /// <summary>Opens the event lobby from the map and touches the tournament's tile (the second); the lobby's events.</summary>
    private static string[] OpenTournament()
    {
        Starts.OpenMap();
        Starts.Touch("Event Lobby");
        Starts.RunUntil(() => Labels("EventTileView").Length == 3);
        var events = Labels("EventTileView");
        var things = Player.Touches.OnScreen();
        var tile = things.Take(things.FindIndex(t => t.Text == events[1])).Last(t => t.Kind == "button");
        Player.Touches.Click(tile.Object);
        Starts.RunUntil(() => Player.Program.GameState == GameManager.States.TournamentMenu && Labels("TournamentDetailsView").Contains("DAILY TOURNAMENT"));
        return events;
    }

    /// <summary>From the map: the event lobby's tournament tile, then its details' leaderboards button.</summary>
    private static void TournamentLeaderboard() => Starts.Record(() =>
    {
        OpenTournament();
        Player.Touches.Execute("click _leaderboardsButton");
        Starts.RunUntil(() => Labels("TournamentLeaderboardsView").Contains("3rd"));
        Starts.Set("labels", Labels("TournamentLeaderboardsView"));
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the panel's fast play button, which opens the tier the configuration names.</summary>
    private static void FastPlay() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.Touch("Fast Play");
        Starts.RunUntil(() => Labels("FastTournamentDetailsView").Length == 2);
        Starts.Set("labels", Labels("FastTournamentDetailsView"));
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the header's league widget, once the week's season is known, opens the championship board.</summary>
    private static void Leagues() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var leagues = WorldTourLeaderboardsService.Instance;
        Starts.RunUntil(() => !leagues.Updating);
        if (!leagues.InActiveSeason)
        {
            Starts.Set("again", true);
            Player.Touches.Execute("quit");
            return;
        }
        Player.Touches.Execute("click _actionButton");
        Starts.RunUntil(() => UnityEngine.Object.FindObjectsOfType<WorldTourLeaderboardsView>().Any() && Labels("WorldTourLeaderboardsView").Any(l => l.EndsWith(" Standings")));
        Starts.Set("labels", Labels("WorldTourLeaderboardsView"));
        Starts.RunUntil(() => Labels("WorldTourLeaderboardsEntryView").Count(l => l.StartsWith("Player")) >= 2);
        Starts.Set("entries", Labels("WorldTourLeaderboardsEntryView"));
        var entries = leagues.WorldTourLeaderboards.Values.SelectMany(e => e).ToList();
        Starts.Set("ids", entries.Select(e => e.UserId).ToArray());
        Starts.Set("scores", entries.Select(e => e.Score).ToArray());
        Player.Touches.Execute("quit");
    });

    private static string[] Labels(string view) =>
        Player.Touches.OnScreen().Where(t => t.View == view && t.Kind == "label").Select(t => t.Text).ToArray();
}
