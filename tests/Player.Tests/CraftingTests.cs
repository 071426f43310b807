using System;
using System.Diagnostics;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using UnityEngine;
using Xunit;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;

[Collection("Game")]
public class CraftingTests
{
    private readonly Game _game;

    public CraftingTests(Game game) => _game = game;

    [Fact]
    public void ALetterPackOpensFromTheShowcaseShowingItsLettersWhichAreCredited()
    {
        var before = _game.Server.Log.Length;
        var start = _game.Run(CraftingStarts.OpenLetterPack);
        var letters = (string)start.GetData("letters");
        Assert.Equal(6, letters.Length);
        Assert.Equal(true, start.GetData("credited"));
        var log = _game.Server.Log.Substring(before).Split('\n');
        Assert.Contains(log, l => l.Contains(" POST gachas/LetterGachaPack/"));
        // The visit asks for the store and the packs held a few times, not again and again while the packs tab is open.
        foreach (var request in new[] { " GET store ", " GET gachas/me " })
            Assert.InRange(log.Count(l => l.Contains(request)), 1, 6);
    }

    [Fact]
    public void APlanIsCraftedFromItsLettersForItsPrizesAndListedAsRedeemedWhileAPlanShortOfLettersIsRefused()
    {
        // The letters come from a letter pack; the next start crafts with them.
        _game.Run(CraftingStarts.OpenLetterPack);
        var start = _game.Run(CraftingStarts.Craft);
        Assert.Equal(1000, start.GetData("coins"));
        Assert.Equal(-1, start.GetData("letterS"));
        Assert.Equal("PUZZLE refused", start.GetData("short"));
        Assert.Equal(true, start.GetData("redeemed"));
        Assert.DoesNotContain("plan-puzzle/recipes", _game.Server.Log);
    }

    [Fact]
    public void TheSpecialDestinationIsEnteredFromTheMapItsShowPlayedAndItsRewardCreditedByTheServer()
    {
        var start = _game.Run(CraftingStarts.PlaySpecialDestination);
        // The show was the special destination's, paid with its ticket; its end, back in the destination's menu with the
        // rewards shown, credited the stars for the win on the server.
        Assert.Equal(101, start.GetData("location"));
        Assert.Equal(true, start.GetData("rewards"));
        Assert.Equal(-1, start.GetData("tickets"));
        Assert.True((int)start.GetData("stars") > 0, "stars " + start.GetData("stars"));
        // Its menu shows the destination's souvenirs held of the three needed; the gift box its bonus round won brought
        // them, completing the set, which was exchanged: one of each taken.
        Assert.Matches("^[0-3]/3$", (string)start.GetData("progress"));
        Assert.All((int[])start.GetData("set"), n => Assert.True(n >= 1));
        Assert.Equal(((int[])start.GetData("set")).Select(n => n - 1), (int[])start.GetData("setLeft"));
        Assert.Contains(_game.Server.Log.Split('\n'), l => l.Contains("POST collectible/exchange-collectible-set") && !l.Contains("error"));
    }
}

/// <summary>The starts of the crafting jobs, run in each start's app domain.</summary>
internal static class CraftingStarts
{
    /// <summary>From the map: the showcase, its letter packs, one opened; records the letters shown and whether they were credited.</summary>
    public static void OpenLetterPack() => Starts.Record(() =>
    {
        OpenShowcase();
        Starts.Touch("GET LETTERS");
        Starts.Touch("OPEN");
        const string view = "CraftingGachaPackOpeningAnimationView";
        // The letters have all been revealed once the view's skip (its full-screen button) is off again.
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == view && t.Kind == "button" && t.Text == "CLOSE")
            && !Player.Touches.OnScreen().Any(t => t.View == view && t.Object.name == "_fullscreenButton"));
        var letters = Player.Touches.OnScreen().Where(t => t.View == view && t.Object.name == "_letterLabel").Select(t => t.Text).ToList();
        Starts.Set("letters", string.Concat(letters));
        Starts.Set("credited", letters.All(l => InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Letter + l) > 0));
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the showcase; a plan short of letters touched, then the first plan crafted, then the redeemed prizes.</summary>
    public static void Craft() => Starts.Record(() =>
    {
        OpenShowcase();
        Starts.RunUntil(() => Plan("Spell STAR for coins") != null && Plan("Spell PUZZLE for hints") != null);
        var coins = Count(CommodityKeys.Dollars);
        var letterS = Count(CommodityKeys.Letter + "S");

        // PUZZLE needs two Zs: its button is off, and a touch crafts nothing.
        Player.Touches.Click(Plan("Spell PUZZLE for hints"));
        var clock = Stopwatch.StartNew();
        Starts.RunUntil(() => clock.Elapsed.TotalSeconds > 2);
        if (Count(CommodityKeys.Dollars) == coins) Starts.Set("short", "PUZZLE refused");

        Player.Touches.Click(Plan("Spell STAR for coins"));
        Starts.RunUntil(() => Count(CommodityKeys.Dollars) != coins);
        Starts.Set("coins", Count(CommodityKeys.Dollars) - coins);
        Starts.Set("letterS", Count(CommodityKeys.Letter + "S") - letterS);

        Starts.Touch("REDEEMED");
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "CraftingRedeemedPrizeView"));
        Starts.Set("redeemed", true);
        Player.Touches.Execute("quit");
    });

    /// <summary>
    /// Opens the map and the showcase from its panel. Once the player has had letters, the map announces the prize plans
    /// in a popup, once: the map's prompts are closed first, as they show, until their queue is done (on the map the
    /// popup offers the crafting menu and its cancel button, not CLOSE; left for later, it would come up over the next
    /// start's map, whatever that start goes on to).
    /// </summary>
    internal static void OpenShowcase()
    {
        Starts.OpenMap();
        MapStarts.ClosePrompts();
        Starts.Touch("Vanna's Showcase");
    }

    /// <summary>
    /// From the map: the special destination entered from the panel, its show played from its menu and won with its bonus
    /// round; records the souvenirs its menu shows, the show's location, the rewards shown back in the menu, the set the
    /// box won completed before and after its exchange, and the tickets and stars the server then holds, against those
    /// before.
    /// </summary>
    public static void PlaySpecialDestination() => Starts.Record(() =>
    {
        // The map's prompts (the prize plans' popup among them) are closed first, so that none comes up over the menu.
        Starts.OpenMap();
        MapStarts.ClosePrompts();
        var tickets = InventoryService.Instance.TicketQuantity;
        var stars = InventoryService.Instance.XpQuantity;
        Starts.Touch("Special Destination");
        Shows.Until(() => Shows.On("SpecialDestinationMenuView", "_playButton") != null);
        Starts.Set("progress", Player.Touches.OnScreen().First(t => t.View == "SpecialDestinationMenuView" && t.Object.name == "_progressLabel").Text);
        Shows.Wait(1.5);
        Player.Touches.Click(Shows.On("SpecialDestinationMenuView", "_playButton").Object);

        // The standard round, solved in the player's turn: the missing letters typed.
        Shows.Until(() => Shows.On("SelectView", "SOLVE") != null);
        Starts.Set("location", ShowService.Instance.CurrentShow.Show.LocationId);
        while (true)
        {
            Shows.Until(() => Shows.On("SelectView", "SOLVE") != null || Summary());
            if (Summary()) break;
            Shows.Wait(1.5);
            Click("SelectView", "SOLVE");
            Shows.Until(() => Shows.Prompt() == "Solve the puzzle" && Shows.On("KeyboardView", "B") != null);
            Shows.TypeMissing();
        }

        // The show's summary offers the bonus round, played (its first time, a tutorial prompt before each step): three
        // consonants and a vowel, then the missing letters.
        Shows.Until(() => Shows.On("GotoBonusView", "_playButton") != null || Shows.On("TutorialPromptView", "_nextButton") != null);
        Shows.Wait(1.5);
        Click(null, Shows.On("GotoBonusView", "_playButton") != null ? "_playButton" : "_nextButton");
        Bonus.Prompted("Choose three consonants");
        Shows.Wait(1.5);
        foreach (var key in new[] { "B", "D", "F", "Vowel A" })
        {
            Click(null, key);
            Shows.Wait(1);
        }
        Bonus.Prompted("Solve the puzzle before time runs out!");
        Shows.Wait(1.5);
        Shows.TypeMissing();

        // The reveal's continue, until back in the destination's menu with the rewards shown the gift box won opens.
        Shows.Until(() => Shows.On("BonusPrizeRevealUIView", "_continueButton") != null);
        Shows.ContinueUntilTheBoxOpens();
        Shows.Until(() => Shows.BoxOpening() && Player.Program.GameState == "SpecialDestinationMenu" && RewardSummary());
        Starts.Set("rewards", true);

        // The box's souvenirs complete the destination's set: its reward is shown, and continuing exchanges the set.
        Shows.Until(() => Player.Touches.OnScreen().Any(t => t.View == "GeneralRewardView" && t.Object.name == "_headerLabel" && t.Text == "COLLECTION COMPLETED!"));
        var set = MapStarts.SetHeld(101);
        Starts.Set("set", set);
        Shows.Wait(1.5);
        Click("GeneralRewardView", "_continueButton");
        Shows.Until(() => MapStarts.SetHeld(101).Sum() < set.Sum());
        Starts.Set("setLeft", MapStarts.SetHeld(101));

        // Once the rewards have been shown, the game takes the inventory the server holds; it is read afresh. A level reached
        // with the show's stars shows its reward moment over them, closed by its continue button.
        Shows.Until(() => !RewardSummary() || Shows.On("LevelUpRewardView", "_continueButton") != null);
        if (RewardSummary())
        {
            Shows.Wait(1.5);
            Player.Touches.Click(Shows.On("LevelUpRewardView", "_continueButton").Object);
            Shows.Until(() => !RewardSummary());
        }
        var read = false;
        InventoryService.Instance.UpdateInventory(error => read = error == null);
        Shows.Until(() => read);
        Starts.Set("tickets", InventoryService.Instance.TicketQuantity - tickets);
        Starts.Set("stars", InventoryService.Instance.XpQuantity - stars);
        Player.Touches.Execute("quit");
    });

    /// <summary>Touches the button once it is on screen.</summary>
    private static void Click(string view, string name)
    {
        Shows.Until(() => Shows.On(view, name) != null);
        Player.Touches.Click(Shows.On(view, name).Object);
    }

    private static bool Summary() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.Summaries.ShowSummaryView>().Any();

    private static bool RewardSummary() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView.ShowRewardSummaryView>().Any();

    /// <summary>The redeem button of the plan with this title, once on screen.</summary>
    internal static GameObject Plan(string title) => Player.Touches.OnScreen()
        .Where(t => t.View == "CraftingPrizePlanView" && t.Kind == "button" && t.Text == "CRAFT")
        .Select(t => t.Object)
        .FirstOrDefault(button => button.transform.parent.GetComponentsInChildren<UILabel>().Any(l => l.text == title));

    private static int Count(string key) => InventoryService.Instance.GetInventoryItemQuantity(key);
}
