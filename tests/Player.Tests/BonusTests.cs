using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using Xunit;
using static Shows;

[Collection("Game")]
public class BonusTests
{
    private readonly Game _game;

    public BonusTests(Game game) => _game = game;

    [Fact]
    public void AWonShowGoesOnIntoTheBonusRoundFailedOnceRetriedForDiamondsAndSolvedWinningTheGiftBoxTheServerCreditsAtTheShowsEnd()
    {
        // A buff first: a letter pack opened, and its letters crafted into the plan whose prize is 10 more seconds a turn.
        _game.Run(CraftingStarts.OpenLetterPack);
        var craft = _game.Run(Bonus.CraftExtraTime);
        Assert.Equal("Extra time", craft.GetData("buff"));
        // The retry is paid in diamonds: a player short of them (the other jobs' tests spend some) buys ten for coins first.
        if ((int)craft.GetData("diamonds") < 10) _game.Run(Bonus.BuyDiamonds);

        var start = _game.Run(Bonus.SolveOne);
        // The buff is applied in the show's standard round: the player's turn has 40 seconds.
        Assert.InRange((int)start.GetData("turnTime"), 31, 40);
        // The round was solved with the consonants and vowel chosen, and the reveal showed its gift box.
        Assert.Equal(new object[] { true, "1" }, new[] { start.GetData("solved"), start.GetData("giftBoxes") });
        // Its first solve ran out of time, and the retry bought was charged by the server at the price shown (10 diamonds).
        Assert.Equal(10, start.GetData("retryCost"));
        Assert.Equal((int)start.GetData("diamondsBeforeRetry") - 10, start.GetData("diamondsAfterRetry"));
        Assert.Contains(_game.Server.Log.Split('\n'), l => l.Contains("POST show/world-tour/replay-bonus-round/") && !l.Contains("error"));
        // The show's end credited the gift box, which the game then opened: the server opens only a box the player holds.
        var log = _game.Server.Log.Split('\n');
        var end = Array.FindLastIndex(log, l => l.Contains("POST show/end"));
        Assert.DoesNotContain("error", log[end]);
        Assert.Contains(log.Skip(end), l => l.Contains("POST giftbox/v2/open") && !l.Contains("error"));
    }
}

/// <summary>A world tour show won and its bonus round played, as a person would, inside a start's app domain.</summary>
internal static class Bonus
{
    public static void SolveOne() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("NavigationFooterView", "_playButton");

        // The standard round, solved at the player's first turn.
        int? turnTime = null;
        while (true)
        {
            Until(() => On("SelectView", "SOLVE") != null || On("GotoBonusView", "_playButton") != null || On("TutorialPromptView", "_nextButton") != null);
            if (On("SelectView", "SOLVE") == null) break;
            // The time the player's first turn has left, as its timer shows it.
            turnTime = turnTime ?? TimeLeft();
            Wait(1.5);
            Click("SelectView", "SOLVE");
            Until(() => Prompt() == "Solve the puzzle" && On("KeyboardView", "B") != null);
            TypeMissing();
        }
        Starts.Set("turnTime", turnTime);

        // The go-to-bonus screen (its first time, a tutorial prompt that plays on), then the round's letters.
        Wait(1.5);
        Click(null, On("GotoBonusView", "_playButton") != null ? "_playButton" : "_nextButton");
        Prompted("Choose three consonants");
        var answer = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Answer.Where(char.IsLetter).ToList();
        var board = Board();
        Wait(1.5);
        foreach (var consonant in answer.Where((l, i) => board[i] == "_" && !"AEIOU".Contains(l)).Concat("BDFHMPW".Where(l => !board.Contains(l.ToString()))).Distinct().Take(3))
        {
            Click("KeyboardView", consonant.ToString());
            Wait(1);
        }
        Wait(1);
        Click("VowelKeyboardView", "Vowel " + answer.Concat("A").First(l => "AEIOU".Contains(l)));
        Prompted("Solve the puzzle before time runs out!");

        // The first solve runs out of time: the retry is offered for its price in diamonds, bought (the server charges it)
        // and an extra letter chosen; then the round is solved.
        Until(() => On("BonusRetryView", "_button") != null);
        Starts.Set("retryCost", int.Parse(Player.Touches.OnScreen().First(t => t.View == "BonusRetryView" && t.Object.name == "_costLabel").Text));
        Starts.Set("diamondsBeforeRetry", Diamonds());
        Click("BonusRetryView", "_button");
        Until(() => Prompt() == "Choose an extra letter" && On("KeyboardView", "B") != null);
        Starts.Set("diamondsAfterRetry", Diamonds());
        board = Board();
        Wait(1.5);
        Click("KeyboardView", answer.Where((l, i) => board[i] == "_" && !"AEIOU".Contains(l)).Concat("QZXJ".Where(l => !answer.Contains(l))).First().ToString());
        // Where the extra letter was the last one hidden (BACKPACK's fourth consonant), the game solves the round itself
        // and goes to the reveal; otherwise the missing letters are typed.
        Until(() => Prompt() == "Solve the puzzle before time runs out!" || On("BonusPrizeRevealUIView", "_continueButton") != null);
        if (On("BonusPrizeRevealUIView", "_continueButton") == null) TypeMissing();

        Until(() => On("BonusPrizeRevealUIView", "_continueButton") != null);
        Starts.Set("solved", Label("_winStateTitle") != null);
        Starts.Set("giftBoxes", Label("_prizeTextLabels1"));
        // Continue, until back on the map the gift box won opens.
        ContinueUntilTheBoxOpens();
        Until(BoxOpening);
        Wait(3);
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the showcase, where the plan whose prize is a buff is crafted; records the buff then in effect.</summary>
    public static void CraftExtraTime() => Starts.Record(() =>
    {
        CraftingStarts.OpenShowcase();
        Starts.RunUntil(() => CraftingStarts.Plan("Spell ART for 10 more seconds a turn") != null);
        Wait(1.5);
        Player.Touches.Click(CraftingStarts.Plan("Spell ART for 10 more seconds a turn"));
        Until(() => MeldeVex.Client.Assets.Scripts.Services.BuffInventory.BuffInventoryService.Instance.FindUserBuffCommodity("TurnTimeBonus") != null);
        Starts.Set("buff", MeldeVex.Client.Assets.Scripts.Services.BuffInventory.BuffInventoryService.Instance.FindUserBuffCommodity("TurnTimeBonus").Name);
        Starts.Set("diamonds", MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.DiamondQuantity);
        Player.Touches.Execute("quit");
    });

    /// <summary>From the map: the header's diamond counter opens the store, where ten diamonds are bought for coins.</summary>
    public static void BuyDiamonds() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Until(() => On("InventoryCounterView", "_plusButton") != null);
        Player.Touches.Click(On("InventoryCounterView", "_plusButton").Object);
        var diamonds = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.DiamondQuantity;
        Starts.Touch("$1,000");
        Until(() => MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.DiamondQuantity > diamonds);
        Player.Touches.Execute("quit");
    });

    /// <summary>The player's diamonds, read afresh from the server.</summary>
    private static int Diamonds()
    {
        var read = false;
        MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.UpdateInventory(error => read = error == null);
        Until(() => read);
        return MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.DiamondQuantity;
    }

    /// <summary>Runs the game until the action prompt asks this; the bonus round's first time, a tutorial prompt comes before, touched on.</summary>
    internal static void Prompted(string prompt)
    {
        Until(() => Prompt() == prompt || On("TutorialPromptView", "_nextButton") != null);
        if (On("TutorialPromptView", "_nextButton") != null) Click("TutorialPromptView", "_nextButton");
        Until(() => Prompt() == prompt);
    }

    private static string Label(string name) => Player.Touches.OnScreen().Where(t => t.View == "BonusPrizeRevealUIView" && t.Object.name == name).Select(t => t.Text).FirstOrDefault();

    /// <summary>Touches the button once it is on screen.</summary>
    private static void Click(string view, string name)
    {
        Until(() => On(view, name) != null);
        Player.Touches.Click(On(view, name).Object);
    }
}
