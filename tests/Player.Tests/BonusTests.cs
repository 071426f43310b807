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
    public void AWonShowGoesOnIntoTheBonusRoundWhoseSolveWinsTheGiftBoxTheServerCreditsAtTheShowsEnd()
    {
        var start = _game.Run(Bonus.SolveOne);
        // The round was solved with the consonants and vowel chosen, and the reveal showed its gift box.
        Assert.Equal(new object[] { true, "1" }, new[] { start.GetData("solved"), start.GetData("giftBoxes") });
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
        while (true)
        {
            Until(() => On("SelectView", "SOLVE") != null || On("GotoBonusView", "_playButton") != null || On("TutorialPromptView", "_nextButton") != null);
            if (On("SelectView", "SOLVE") == null) break;
            Wait(1.5);
            Click("SelectView", "SOLVE");
            Until(() => Prompt() == "Solve the puzzle" && On("KeyboardView", "B") != null);
            TypeMissing();
        }

        // The go-to-bonus screen (its first time, a tutorial prompt that plays on), then the round's letters.
        Wait(1.5);
        Click(null, On("GotoBonusView", "_playButton") != null ? "_playButton" : "_nextButton");
        Until(() => Prompt() == "Choose three consonants" || On("TutorialPromptView", "_nextButton") != null);
        if (On("TutorialPromptView", "_nextButton") != null) Click("TutorialPromptView", "_nextButton");
        Until(() => Prompt() == "Choose three consonants");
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
        Until(() => Prompt() == "Solve the puzzle before time runs out!" || On("TutorialPromptView", "_nextButton") != null);
        if (On("TutorialPromptView", "_nextButton") != null) Click("TutorialPromptView", "_nextButton");
        Until(() => Prompt() == "Solve the puzzle before time runs out!");
        TypeMissing();

        Until(() => On("BonusPrizeRevealUIView", "_continueButton") != null);
        Starts.Set("solved", Label("_winStateTitle") != null);
        Starts.Set("giftBoxes", Label("_prizeTextLabels1"));
        Click("BonusPrizeRevealUIView", "_continueButton");
        // Back on the map, the gift box won opens.
        Until(() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.ViewManagement.View>().Any(v => v.GetType().Name == "BoxOpenMomentView"));
        Wait(3);
        Player.Touches.Execute("quit");
    });

    /// <summary>The letters the board lacks, in order on the keyboard, then its solve button.</summary>
    private static void TypeMissing()
    {
        var answer = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Answer.Where(char.IsLetter).ToList();
        var board = Board();
        Wait(1);
        foreach (var letter in answer.Where((l, i) => board[i] == "_"))
        {
            Wait(0.6);
            Click("KeyboardView", letter.ToString());
        }
        Wait(1);
        Click("KeyboardView", "SOLVE");
    }

    private static string Label(string name) => Player.Touches.OnScreen().Where(t => t.View == "BonusPrizeRevealUIView" && t.Object.name == name).Select(t => t.Text).FirstOrDefault();

    /// <summary>Touches the button once it is on screen.</summary>
    private static void Click(string view, string name)
    {
        Until(() => On(view, name) != null);
        Player.Touches.Click(On(view, name).Object);
    }
}
