using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin;
using Xunit;

/// <summary>The world tour map's jobs, each played from the map of a start with the shared account.</summary>
[Collection("Game")]
public class MapTests
{
    private readonly Game _game;

    public MapTests(Game game) => _game = game;

    [Fact]
    public void TheButtonsPanelShowsItsButtonsAndOneReachesItsScreen()
    {
        var start = _game.Run(MapStarts.ButtonsPanel);
        // Every button type the server's order lists but the special destination, which shows only while one is on.
        var buttons = (string[])start.GetData("buttons");
        Assert.Equal(10, buttons.Length);
        Assert.Subset(new System.Collections.Generic.HashSet<string>(buttons), new System.Collections.Generic.HashSet<string> { "STORE", "Settings", "Event Lobby", "Head to Head", "Player Profile", "Fast Play", "Social" });
        Assert.Equal(true, start.GetData("settings"));
    }

    [Fact]
    public void TheMapHoldsItsLocationsLevelNodesWithThePlayersPinOnTheLevelReached()
    {
        var start = _game.Run(MapStarts.Locations);
        // The account is at level 2 after the tutorial: the first location's second node (levels 1 to 10).
        Assert.Equal("Node01", start.GetData("pin"));
        Assert.True((int)start.GetData("nodes") >= 10);
    }

    [Fact]
    public void TheInboxOpensAndItsRewardClaimedIsCredited()
    {
        var start = _game.Run(MapStarts.Inbox);
        Assert.Equal("Welcome to the World Tour", start.GetData("reward"));
        Assert.Equal((int)start.GetData("diamonds") + 5, (int)start.GetData("credited"));
    }
}

/// <summary>The map jobs' starts, run inside each start's app domain; each records what it saw there.</summary>
internal static class MapStarts
{
    public static void ButtonsPanel() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.RunUntil(() => PanelButtons().Length >= 10);
        Starts.Set("buttons", PanelButtons());
        Starts.Touch("Settings");
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "SettingsMenuView"));
        Starts.Set("settings", true);
        Player.Touches.Execute("quit");
    });

    public static void Locations() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.RunUntil(() => Pin() != null);
        Starts.Set("pin", Pin().parent.name);
        Starts.Set("nodes", UnityEngine.Object.FindObjectsOfType<WorldTourMapLevelNode>().Length);
        Player.Touches.Execute("quit");
    });

    /// <summary>The level node the local player's pin stands on, once it stands on one.</summary>
    private static UnityEngine.Transform Pin() => UnityEngine.Object.FindObjectsOfType<PlayerAvatar3D>()
        .Select(a => a.transform.parent).FirstOrDefault(p => p != null && p.GetComponent<WorldTourMapLevelNode>() != null);

    public static void Inbox() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.RunUntil(() => Diamonds() > 0);
        var diamonds = Diamonds();
        Starts.Set("diamonds", diamonds);
        Player.Touches.Click(Player.Touches.OnScreen().First(t => t.View == "InboxButtonView" && t.Kind == "button").Object);
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "InboxEntryView" && t.Object.name == "_title"));
        Starts.Set("reward", Player.Touches.OnScreen().First(t => t.View == "InboxEntryView" && t.Object.name == "_title").Text);
        var claim = Player.Touches.OnScreen().First(t => t.View == "InboxEntryView" && t.Object.name == "_rewardClaimButton").Object;
        Player.Touches.Click(claim);
        // The counter counts up to what the claim credited.
        Starts.RunUntil(() => Diamonds() >= diamonds + 5);
        Starts.Set("credited", Diamonds());
        Player.Touches.Execute("quit");
    });

    private static string[] PanelButtons() => Player.Touches.OnScreen()
        .Where(t => t.Kind == "button" && (t.View == "WorldTourMenuPanelButtonView" || t.View == "WorldTourMenuPanelStoreButtonView")).Select(t => t.Text).ToArray();

    /// <summary>The diamonds the header's counter shows.</summary>
    private static int Diamonds() => Player.Touches.OnScreen().Where(t => t.View == "InventoryCounterView" && t.Object.name == "_quantityLbl")
        .Select(t => int.TryParse(t.Text, out var n) ? n : 0).FirstOrDefault();
}
