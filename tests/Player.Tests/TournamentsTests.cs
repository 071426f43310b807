using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Constants;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using Xunit;
using static Shows;

[Collection("Game")]
public class TournamentsTests
{
    private readonly Game _game;

    public TournamentsTests(Game game) => _game = game;

    [Fact]
    public void TheEventLobbyListsTheServersEventsAndATileOpensTheTournament()
    {
        var start = _game.Run(EventLobby);
        Assert.Equal(new[] { "Earn stars in each city", "Top scores of the day win prizes", "One show against another player", "A new short tournament every few minutes" },
            (string[])start.GetData("events"));
        Assert.Equal("DAILY TOURNAMENT", start.GetData("tournament"));
        Assert.Contains("GET tournament/daily-", _game.Server.Log);
    }

    [Fact]
    public void ATournamentsLeaderboardShowsItsPrizesAndTheNextRankFromItsStandings()
    {
        var start = _game.Run(TournamentLeaderboard);
        var labels = (string[])start.GetData("labels");
        Assert.Equal(new[] { "3,000", "2,000", "1,000" }, labels.Skip(labels.Length - 3));
        // Unranked, the next rank's prize is the 3rd's; ranked first (once a test played this tournament's show), none is.
        Assert.True(labels.Contains("3rd") != labels.Contains("1st"), string.Join(" ", labels));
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
        var secondStart = SecondPlayer();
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

    [Fact]
    public void ATournamentShowAndAFastPlayShowAreEnteredPlayedAndTheirScoresPostedToTheirLeaderboards()
    {
        // A time attack tournament's show, entered while the tournament takes entries for a while yet (else once the next
        // one opens).
        var start = _game.Run(TournamentShow);
        if (start.GetData("again") != null)
        {
            WaitUntil((DateTime)start.GetData("again"));
            start = _game.Run(TournamentShow);
        }
        // Before the show the player had no rank; the show was created (the server took its entry fee) and ended; the
        // details then show the show's score as the best and the player ranked, and the leaderboard lists it (the
        // player's own entry named "You").
        Assert.Equal("--", start.GetData("rankBefore"));
        Assert.Equal(true, start.GetData("categoryOffered"));
        Assert.Matches(@"POST show/create user=\d+\r?\n", _game.Server.Log);
        Assert.DoesNotMatch(@"POST show/end[^\n]*error", _game.Server.Log);
        Assert.Equal(new object[] { start.GetData("score"), "1st" }, new[] { start.GetData("best"), start.GetData("rank") });
        Assert.Equal(new object[] { "#1", start.GetData("score"), "You" }, (string[])start.GetData("entry"));

        // A fast-play tier's show: its entry in the inbox (the room waits for a second player) opens the room's
        // leaderboard, which lists the show's score.
        var fast = _game.Run(FastPlayShow);
        // Played at the fast tournament's location, not as a tutorial show (which offers no hints and no puzzle vote).
        Assert.Equal(false, fast.GetData("tutorial"));
        Assert.Equal(new object[] { "#1", fast.GetData("score"), "You" }, (string[])fast.GetData("entry"));
        Assert.Matches(@"GET fastplay/rooms/\w+/leaderboard", _game.Server.Log);

        // A second player's show in the tier completes the room: the higher score's player claims the winner's prize
        // from its entry (its coins credited), the other dismisses its entry; both entries are hidden then.
        SecondPlayer();
        var other = As(_secondPath, FastPlayResultAfterShow);
        var own = _game.Run(FastPlayResult);
        Assert.Equal(new[] { "claimed", "dismissed" }, new[] { own.GetData("result"), other.GetData("result") }.Cast<string>().OrderBy(r => r));
        var winner = (string)own.GetData("result") == "claimed" ? own : other;
        Assert.Equal((int)winner.GetData("coinsBefore") + 500, winner.GetData("coinsAfter"));
        Assert.Matches(@"GET reward-inbox/claim/\w+ user=\d+\r?\n", _game.Server.Log);
        Assert.Equal(2, Regex.Matches(_game.Server.Log, @"POST fastplay/me/entries/\w+/hide user=\d+\r?\n").Count);

        // Once the time attack has ended, its first rank's prize is in the player's inbox: claimed and credited.
        WaitUntil((DateTime)start.GetData("end"));
        var reward = _game.Run(TournamentReward);
        Assert.Equal((int)reward.GetData("coinsBefore") + 1500, reward.GetData("coinsAfter"));
        Assert.Matches(@"GET reward-inbox/claim/time-attack-\d+ user=\d+\r?\n", _game.Server.Log);
    }

    private static void WaitUntil(DateTime utc)
    {
        var left = utc - DateTime.UtcNow;
        if (left > TimeSpan.Zero) System.Threading.Thread.Sleep(left + TimeSpan.FromSeconds(1));
    }

    private static AppDomain _secondStart;
    private static string _secondPath;

    /// <summary>A second player: a second data folder against the same server, whose tutorial makes its account once.</summary>
    private AppDomain SecondPlayer()
    {
        if (_secondStart != null) return _secondStart;
        _secondPath = Path.Combine(Path.GetTempPath(), "PlayerTests-" + Guid.NewGuid().ToString("N"));
        return _secondStart = As(_secondPath, Starts.First);
    }

    /// <summary>Runs a start with the data folder given.</summary>
    private AppDomain As(string dataPath, CrossAppDomainDelegate start)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        try
        {
            return _game.Run(start);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _game.DataPath);
        }
    }

    /// <summary>From the map: the panel's event lobby, its tiles, and the tournament's tile.</summary>
    private static void EventLobby() => Starts.Record(() =>
    {
        Starts.Set("events", OpenTournament(1, "DAILY TOURNAMENT"));
        Starts.Set("tournament", Labels("TournamentDetailsView").First());
        Player.Touches.Execute("quit");
    });

    /// <summary>Opens the event lobby from the map and touches a tournament's tile (the daily one the second, the time
    /// attack the fourth) until its details show its title; the lobby's events.</summary>
    private static string[] OpenTournament(int tile, string title)
    {
        Starts.OpenMap();
        Starts.Touch("Event Lobby");
        Starts.RunUntil(() => Labels("EventTileView").Length == 4);
        var events = Labels("EventTileView");
        var things = Player.Touches.OnScreen();
        Player.Touches.Click(things.Take(things.FindIndex(t => t.Text == events[tile])).Last(t => t.Kind == "button").Object);
        Starts.RunUntil(() => Player.Program.GameState == GameManager.States.TournamentMenu && Labels("TournamentDetailsView").Contains(title));
        return events;
    }

    /// <summary>From the map: the event lobby's tournament tile, then its details' leaderboards button.</summary>
    private static void TournamentLeaderboard() => Starts.Record(() =>
    {
        OpenTournament(1, "DAILY TOURNAMENT");
        Player.Touches.Execute("click _leaderboardsButton");
        Starts.RunUntil(() => Labels("TournamentLeaderboardsView").Contains("3rd") || Label("TournamentLeaderboardsView", "_yourRankLabel") == "1st");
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

    /// <summary>From the map: the time attack tournament's details (its rank), its play button paid, the show's round
    /// solved at each of the player's turns (the first offering a change of category), the bonus round left; back in the
    /// details, its score and rank, then its leaderboard. A tournament taking entries for less than 20 seconds more is
    /// left for the next (its last entry kept).</summary>
    private static void TournamentShow() => Starts.Record(() =>
    {
        OpenTournament(3, "TIME ATTACK");
        var header = TournamentService.Instance.GetFirstActiveTournamentForType(TorneVik.Common.TournamentType.TimeAttack);
        if (header.LastEntry.Value - DateTime.UtcNow < TimeSpan.FromSeconds(20))
        {
            Starts.Set("again", header.LastEntry.Value);
            Player.Touches.Execute("quit");
            return;
        }
        Starts.Set("end", header.End.Value);
        Starts.Set("rankBefore", Label("TournamentDetailsView", "_rankLabel"));
        var name = Label("PlayerHeaderView", "_playerName");
        Touch("TournamentDetailsView", "_button");
        // The first turn's select menu, with the change of category offered beside it.
        Until(() => On("SelectView", "SOLVE") != null && On("CategoryBoostView", "_changeCategoryButton") != null);
        Starts.Set("categoryOffered", true);
        var score = PlayToTheBonusOffer(name);
        Starts.Set("score", score);
        Wait(1.5);
        Touch("GotoBonusView", "_quitButton");
        Starts.RunUntil(() => Player.Program.GameState == GameManager.States.TournamentMenu && Label("TournamentDetailsView", "_rankLabel") == "1st");
        Starts.Set("best", Label("TournamentDetailsView", "_playerScoreLabel"));
        Starts.Set("rank", Label("TournamentDetailsView", "_rankLabel"));
        Player.Touches.Execute("click _leaderboardsButton");
        Until(() => Labels("TournamentLeaderboardEntryView").Length == 3);
        Starts.Set("entry", Labels("TournamentLeaderboardEntryView"));
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the panel's fast play button, its tier's play button paid, the show played (whether it
    /// counts as a tutorial show), the bonus round left (back in the event lobby); then the header's inbox, where the
    /// tier's entry opens its room's leaderboard.</summary>
    private static void FastPlayShow() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var name = Label("PlayerHeaderView", "_playerName");
        Starts.Touch("Fast Play");
        Touch("FastTournamentDetailsView", "_button");
        Starts.Set("score", PlayToTheBonusOffer(name));
        Starts.Set("tutorial", ShowService.Instance.CurrentShow.IsTutorial);
        Wait(1.5);
        Touch("GotoBonusView", "_quitButton");
        Starts.RunUntil(() => Player.Program.GameState == GameManager.States.EventLobby && On("InboxButtonView", "_button") != null);
        Wait(1.5);
        Touch("InboxButtonView", "_button");
        Until(() => Labels("InboxEntryView").Contains("Quick Play"));
        var things = Player.Touches.OnScreen();
        var title = things.FindIndex(t => t.View == "InboxEntryView" && t.Text == "Quick Play");
        Player.Touches.Click(things.Skip(title).First(t => t.Object.name == "_fastPlayRankButton").Object);
        Until(() => Labels("TournamentLeaderboardEntryView").Length == 3);
        Starts.Set("entry", Labels("TournamentLeaderboardEntryView"));
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the tier's show played as above, then its completed entry in the inbox claimed or dismissed.</summary>
    private static void FastPlayResultAfterShow() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var name = Label("PlayerHeaderView", "_playerName");
        Starts.Touch("Fast Play");
        Touch("FastTournamentDetailsView", "_button");
        PlayToTheBonusOffer(name);
        Wait(1.5);
        Touch("GotoBonusView", "_quitButton");
        Starts.RunUntil(() => Player.Program.GameState == GameManager.States.EventLobby && On("InboxButtonView", "_button") != null);
        ClaimOrDismiss();
    });

    /// <summary>From the map: the header's inbox, where the tier's completed entry is claimed (its prize shown and
    /// credited) or dismissed.</summary>
    private static void FastPlayResult() => Starts.Record(() =>
    {
        Starts.OpenMap();
        ClaimOrDismiss();
    });

    /// <summary>From the map: the header's inbox, where the ended time attack's prize is claimed and credited.</summary>
    private static void TournamentReward() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Wait(1.5);
        Touch("InboxButtonView", "_button");
        Func<Player.Touches.Thing> claim = () =>
        {
            var things = Player.Touches.OnScreen();
            var title = things.FindIndex(t => t.View == "InboxEntryView" && t.Text == "Time Attack: 1st");
            return title < 0 ? null : things.Skip(title + 1).TakeWhile(t => t.Object.name != "_title").FirstOrDefault(t => t.Object.name == "_rewardClaimButton");
        };
        Until(() => claim() != null);
        var coins = InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Dollars);
        Starts.Set("coinsBefore", coins);
        Wait(1);
        Player.Touches.Click(claim().Object);
        Starts.RunUntil(() => InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Dollars) != coins);
        Starts.Set("coinsAfter", InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Dollars));
        Player.Touches.Execute("quit");
    });

    private static void ClaimOrDismiss()
    {
        Wait(1.5);
        Touch("InboxButtonView", "_button");
        // The tier's entry's own buttons: those after its title, up to the next entry's.
        Func<Player.Touches.Thing> button = () =>
        {
            var things = Player.Touches.OnScreen();
            var title = things.FindIndex(t => t.View == "InboxEntryView" && t.Text == "Quick Play");
            return title < 0 ? null : things.Skip(title + 1).TakeWhile(t => t.Object.name != "_title")
                .FirstOrDefault(t => t.Object.name == "_fastPlayClaimButton" || t.Object.name == "_fastPlayDismissButton");
        };
        Until(() => button() != null);
        var coins = InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Dollars);
        Starts.Set("coinsBefore", coins);
        var claim = button().Object.name == "_fastPlayClaimButton";
        Starts.Set("result", claim ? "claimed" : "dismissed");
        Wait(1);
        Player.Touches.Click(button().Object);
        Until(() => Labels("InboxEntryView").All(l => l != "Quick Play"));
        if (claim) Starts.RunUntil(() => InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Dollars) != coins);
        Starts.Set("coinsAfter", InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Dollars));
        Player.Touches.Execute("quit");
    }

    /// <summary>Plays the show: its round solved at each of the player's turns, until the bonus offer; the player's coins on
    /// its summary (the show's score).</summary>
    private static string PlayToTheBonusOffer(string name)
    {
        while (true)
        {
            // The league's new season popup (the account reached the level that unlocks it) may open over the show.
            Until(() => On("SelectView", "SOLVE") != null || On("GotoBonusView", "_quitButton") != null || On("WorldTourLeaderboardsPopupView", "_cancelButton") != null);
            if (On("WorldTourLeaderboardsPopupView", "_cancelButton") != null)
            {
                Player.Touches.Click(On("WorldTourLeaderboardsPopupView", "_cancelButton").Object);
                Wait(1);
                continue;
            }
            if (On("SelectView", "SOLVE") == null) break;
            Wait(1.5);
            Touch("SelectView", "SOLVE");
            Until(() => Prompt() == "Solve the puzzle" && On("KeyboardView", "B") != null);
            TypeMissing();
        }
        // The show's score is the player's coins on its summary.
        var names = Player.Touches.OnScreen().Where(t => t.View == "SummaryPlayerAvatarView" && t.Kind == "label").Select(t => t.Text).ToList();
        return names[names.IndexOf(name) + 1];
    }

    /// <summary>Touches the view's button once it is on screen.</summary>
    private static void Touch(string view, string name)
    {
        Until(() => On(view, name) != null);
        Player.Touches.Click(On(view, name).Object);
    }

    private static string Label(string view, string name) =>
        Player.Touches.OnScreen().Where(t => t.View == view && t.Object.name == name).Select(t => t.Text).FirstOrDefault();

    private static string[] Labels(string view) =>
        Player.Touches.OnScreen().Where(t => t.View == view && t.Kind == "label").Select(t => t.Text).ToArray();
}
