using System;
using System.Diagnostics;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using Xunit;

[Collection("Game")]
public class ShowsTests
{
    private readonly Game _game;

    public ShowsTests(Game game) => _game = game;

    [Fact]
    public void AWorldTourShowIsPlayedFromPlayToTheMapAndAWrongSolveLosesTheTurn()
    {
        var start = _game.Run(Shows.WinOne);
        // The category was changed before the first move, and the server took the price shown, in diamonds (nothing else
        // in the show paid or won diamonds).
        Assert.Matches("^(.+) -> (?!\\1$)", (string)start.GetData("categories"));
        Assert.Equal((int)start.GetData("diamondsBefore") - (int)start.GetData("categoryCost"), start.GetData("diamondsAfter"));
        // SOLVE, touched when the select menu's timer had run down below 20, restarted it: the solve had its full time (30
        // seconds, 40 with the craft's buff).
        Assert.Contains(start.GetData("solveTime"), new object[] { 30, 40 });
        // A wrong solve ended the player's turn: the bots played next and the player's round money stayed as it was.
        Assert.Equal(new object[] { true, start.GetData("moneyBeforeWrongSolve") }, new[] { start.GetData("botsAfterWrongSolve"), start.GetData("moneyAfterWrongSolve") });
        // On the next turn a hint revealed the tile touched, and the server took the hint from the inventory.
        Assert.Matches("^(.) \\1$", (string)start.GetData("hinted"));
        Assert.Equal((int)start.GetData("hintsBefore") - 1, start.GetData("hintsAfter"));
        // The show was won and ended where the code offers the bonus round; back on the map, the header shows the balances the
        // server holds after crediting the show: the ticket it cost is paid, the stars for the win (and the round's coins, if
        // any) credited.
        Assert.Equal(true, start.GetData("bonusOffered"));
        Assert.Equal(start.GetData("server"), start.GetData("header"));
        Assert.Equal((int)start.GetData("ticketsBefore") - 1, start.GetData("ticketsAfter"));
        Assert.True((int)start.GetData("dollarsAfter") >= (int)start.GetData("dollarsBefore") && (int)start.GetData("starsAfter") > (int)start.GetData("starsBefore"),
            $"coins {start.GetData("dollarsBefore")} -> {start.GetData("dollarsAfter")}, stars {start.GetData("starsBefore")} -> {start.GetData("starsAfter")}");
        // A second show was given up, back to the map with no exception logged on the way.
        Assert.Equal("WorldTourMenu", start.GetData("givenUp"));
    }
}

/// <summary>A world tour show played as a person would, inside a start's app domain.</summary>
internal static class Shows
{
    public static void WinOne() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.Set("ticketsBefore", InventoryService.Instance.TicketQuantity);
        Starts.Set("dollarsBefore", InventoryService.Instance.DollarQuantity);
        Starts.Set("starsBefore", InventoryService.Instance.XpQuantity);
        Starts.Set("diamondsBefore", InventoryService.Instance.DiamondQuantity);
        Click(null, "_playButton");

        // Before the first move, a change of category (paid in diamonds): the round is dealt again from another category.
        Until(() => On("SelectView", "SOLVE") != null && On("CategoryBoostView", "_changeCategoryButton") != null);
        var category = Clue();
        Starts.Set("categoryCost", int.Parse(Player.Touches.OnScreen().First(t => t.View == "CategoryBoostView" && t.Object.name == "_costLabel").Text));
        Click("CategoryBoostView", "_changeCategoryButton");
        Until(() => Clue() != category && On("SelectView", "SOLVE") != null);
        Starts.Set("categories", category + " -> " + Clue());

        var wrongSolved = false;
        while (true)
        {
            Until(() => On("SelectView", "SOLVE") != null || Summary());
            if (Summary()) break;
            var answer = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Answer.Where(char.IsLetter).ToList();

            // The first turn, a wrong solve: a wrong letter typed and the time running out submits it. The bots then play
            // a turn each (a spin and a letter: no bot solves before its fourth turn), and the turn comes back.
            var money = Money();
            if (!wrongSolved)
            {
                // SOLVE is touched after the select menu's timer has run a while; the solve shows its own time.
                Until(() => TimeLeft() < 20);
                Click("SelectView", "SOLVE");
                Until(() => Prompt() == "Solve the puzzle" && On("KeyboardView", "B") != null);
                Starts.Set("solveTime", TimeLeft());
                wrongSolved = true;
                Starts.Set("moneyBeforeWrongSolve", money);
                Click("KeyboardView", answer[0] == 'Q' ? "Z" : "Q");
                Until(Bots);
                Starts.Set("botsAfterWrongSolve", true);
                Starts.Set("moneyAfterWrongSolve", Money());
                continue;
            }

            // The next turn, a hint (the select menu's hint button shows the hints held): the board's hidden tiles can be
            // picked, and the one touched is revealed, the hint paid.
            Starts.Set("hintsBefore", InventoryService.Instance.HintsQuantity);
            Click("SelectView", InventoryService.Instance.HintsQuantity.ToString());
            Until(() => Player.Touches.OnScreen().Any(t => t.View == "BoardView" && t.Kind == "button"));
            var tile = Player.Touches.OnScreen().Where(t => t.View == "BoardView").ToList().FindIndex(t => t.Kind == "button");
            Wait(1.5);
            Player.Touches.Click(Player.Touches.OnScreen().Where(t => t.View == "BoardView").ElementAt(tile).Object);
            Until(() => Board()[tile] != "_" && On("SelectView", "SOLVE") != null);
            Starts.Set("hinted", Board()[tile] + " " + answer[tile]);

            // Then the solve: the missing letters typed.
            Click("SelectView", "SOLVE");
            Until(() => Prompt() == "Solve the puzzle" && On("KeyboardView", "B") != null);
            TypeMissing();
        }

        // The round won, the show's summary offers the bonus round; the player leaves it.
        Until(() => On("GotoBonusView", "_quitButton") != null);
        Starts.Set("bonusOffered", true);
        Click("GotoBonusView", "_quitButton");
        Until(Starts.MapIsOpen);

        // The header's tickets and diamonds, then the balances the server holds, read afresh.
        Wait(3);
        Starts.Set("header", string.Join(" ", new[] { "TicketCounterView", "InventoryCounterView" }.Select(view => Player.Touches.OnScreen().First(t => t.View == view && t.Object.name == "_quantityLbl").Text)));
        var read = false;
        InventoryService.Instance.UpdateInventory(error => read = error == null);
        Until(() => read);
        var inventory = InventoryService.Instance;
        Starts.Set("server", $"{inventory.TicketQuantity} {inventory.DiamondQuantity}");
        Starts.Set("starsAfter", inventory.XpQuantity);
        Starts.Set("ticketsAfter", inventory.TicketQuantity);
        Starts.Set("dollarsAfter", inventory.DollarQuantity);
        Starts.Set("hintsAfter", inventory.HintsQuantity);
        Starts.Set("diamondsAfter", inventory.DiamondQuantity);

        // A second show, given up on the first turn from the pause menu: back on the map, with no exception on the way.
        var exceptions = Starts.Exceptions();
        Click(null, "_playButton");
        Until(() => On("SelectView", "SOLVE") != null);
        Click("PauseGameView", "_pauseGameButton");
        Click("GamePausedView", "_leaveButton");
        Click("GiveUpPopupView", "_generalAcceptButton");
        Until(Starts.MapIsOpen);
        Starts.Set("givenUp", Player.Program.GameState + string.Concat(exceptions.Select(e => "\n" + e)));
        Player.Touches.Execute("quit");
    });

    /// <summary>
    /// The missing letters of the current round's answer, in order on the keyboard, then its SOLVE.
    /// The keyboard drops a key touched within half a second of game time of the last one, and a slow frame holds game time
    /// back: each letter is touched again until the board shows it.
    /// </summary>
    internal static void TypeMissing()
    {
        var answer = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Answer.Where(char.IsLetter).ToList();
        var board = Board();
        Wait(1);
        foreach (var letter in answer.Where((l, i) => board[i] == "_"))
        {
            var shown = Board().Count(t => t != "_");
            while (Board().Count(t => t != "_") == shown)
            {
                Until(() => On("KeyboardView", letter.ToString()) != null);
                Player.Touches.Click(On("KeyboardView", letter.ToString()).Object);
                var typed = UnityEngine.Time.time;
                Starts.RunUntil(() => Board().Count(t => t != "_") > shown || UnityEngine.Time.time > typed + 0.3f);
            }
        }
        Click("KeyboardView", "SOLVE");
    }

    private static bool Summary() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.Summaries.ShowSummaryView>().Any();

    private static bool Bots() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.Bots.BotTurnView>().Any();

    /// <summary>
    /// The bonus round's reveal: its continue takes a touch once the reveal listens (a touch before does nothing, and one
    /// after the first that took does nothing either), so it is touched every few seconds until the gift box won opens.
    /// </summary>
    internal static void ContinueUntilTheBoxOpens()
    {
        var shown = System.Diagnostics.Stopwatch.StartNew();
        while (!BoxOpening() && shown.Elapsed.TotalSeconds < 90)
        {
            if (On("BonusPrizeRevealUIView", "_continueButton") != null) Player.Touches.Click(On("BonusPrizeRevealUIView", "_continueButton").Object);
            var touched = System.Diagnostics.Stopwatch.StartNew();
            Starts.RunUntil(() => BoxOpening() || touched.Elapsed.TotalSeconds > 3);
        }
    }

    internal static bool BoxOpening() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.ViewManagement.View>().Any(v => v.GetType().Name == "BoxOpenMomentView");

    /// <summary>The seconds the action timer shows.</summary>
    internal static int TimeLeft() => int.Parse(Player.Touches.OnScreen().First(t => t.View == "ActionTimerView" && t.Object.name == "_timeLabel").Text);

    internal static string Prompt() => Player.Touches.OnScreen().Where(t => t.View == "ActionPromptView").Select(t => t.Text).FirstOrDefault() ?? "";

    private static string Clue() => Player.Touches.OnScreen().Where(t => t.View == "ClueView").Select(t => t.Text).FirstOrDefault();

    private static string Money() => Player.Touches.OnScreen().Where(t => t.View == "RoundPlayerFrameUIView" && t.Object.name == "_scoreLbl").Select(t => t.Text).FirstOrDefault();

    /// <summary>The board's tiles in order: a letter, or _ where it is hidden.</summary>
    internal static System.Collections.Generic.List<string> Board() => Player.Touches.OnScreen().Where(t => t.View == "BoardView").Select(t => t.Text).ToList();

    /// <summary>The button of the view (any view if null) with this text or object name.</summary>
    internal static Player.Touches.Thing On(string view, string name) => Player.Touches.OnScreen()
        .FirstOrDefault(t => t.Kind == "button" && (view == null || t.View == view) && (t.Text == name || t.Object.name == name));

    /// <summary>Touches the button once it is on screen and has been there a moment, as a person would.</summary>
    private static void Click(string view, string name)
    {
        Until(() => On(view, name) != null);
        Wait(1.5);
        Until(() => On(view, name) != null);
        Player.Touches.Click(On(view, name).Object);
    }

    /// <summary>Runs the game until done says so; if it does not get there, what is on screen tells where it stopped.</summary>
    internal static void Until(Func<bool> done)
    {
        try
        {
            Starts.RunUntil(done);
        }
        catch (TimeoutException)
        {
            Dump();
        }
    }

    internal static void Wait(double seconds)
    {
        var clock = Stopwatch.StartNew();
        Starts.RunUntil(() => clock.Elapsed.TotalSeconds > seconds);
    }

    private static void Dump() => throw new Exception("state " + Player.Program.GameState + "\n" + string.Join(" ", UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.ViewManagement.View>().Select(v => v.GetType().Name)) + "\n" + string.Join("\n", Player.Touches.OnScreen().Select(t => $"{t.View} {t.Kind} {t.Object.name} \"{t.Text}\"")));
}
