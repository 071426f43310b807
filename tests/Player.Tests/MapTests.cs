using System.Linq;
using MeldeVex.Common.Constants;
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
    public void TheMapHoldsItsLocationsLevelNodesWithThePlayersPinOnTheLevelReachedAndADragReachesTheNextLocationLocked()
    {
        var start = _game.Run(MapStarts.Locations);
        // The account is at level 2 after the tutorial: the first location's second node (levels 1 and 2).
        Assert.Equal("Node01", start.GetData("pin"));
        Assert.True((int)start.GetData("nodes") >= 10);
        // Dragged to, the next location (levels 3 to 20) shows in the footer locked, and PLAY there starts no show.
        Assert.Equal("UNLOCK AFTER\nLEVEL 2", start.GetData("locked"));
        Assert.Equal(false, start.GetData("playable"));
        Assert.Equal("WorldTourMenu", start.GetData("state"));
        // Each location holds the art of its state: Desert Springs locked, Harbor Town open (collected once its set is exchanged).
        Assert.Equal("location_locked", start.GetData("art"));
        Assert.Equal((bool)start.GetData("exchanged") ? "location_collected" : "location_unlocked", start.GetData("firstArt"));
    }

    [Fact]
    public void ShowsWonToTheNextLocationsLevelOpenItAndTheLocationBeforeIsChosenAgainByADrag()
    {
        // A new player of its own (its tutorial played), so that the shows' stars take it over the first location's last
        // level whatever the shared account has won.
        var device = System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device + "-traveller");
        try
        {
            _game.Run(Starts.First);
            var start = _game.Run(MapStarts.TravelOn);
            // Level 3 (60 stars) opens Desert Springs: the map turns to it, its PLAY on.
            Assert.Equal(new object[] { 3, "Desert Springs", true }, new[] { start.GetData("level"), start.GetData("location"), start.GetData("playable") });
            // Dragged back to, Harbor Town stays open: PLAY there starts a show at it.
            Assert.Equal(new object[] { "Harbor Town", 1 }, new[] { start.GetData("back"), start.GetData("showAt") });
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device);
        }
    }

    [Fact]
    public void TheCollectiblesScreenShowsTheLocationsSouvenirsAndTheirSetsReward()
    {
        var start = _game.Run(MapStarts.Collectibles);
        // The first location's three souvenirs, as many held as the account holds (two once the inbox's welcome reward is
        // claimed, all three once a gift box is opened, fewer again once its set is exchanged).
        Assert.Equal(3, start.GetData("souvenirs"));
        Assert.Matches("^[0-3]/3$", (string)start.GetData("progress"));
        Assert.Contains("10 Diamonds", (string[])start.GetData("rewards"));
    }

    [Fact]
    public void AGiftBoxHeldOpensFromTheCollectiblesItsContentsAreCreditedTheSetItCompletesIsExchangedAndTheHeadersBackLeavesForTheMap()
    {
        var start = _game.Run(MapStarts.GiftBoxes);
        Assert.Equal((int)start.GetData("boxes") - 1, (int)start.GetData("boxesLeft"));
        Assert.True((int)start.GetData("loot") > (int)start.GetData("lootBefore"));
        // The box's souvenirs completed the location's set; its exchange took one of each.
        Assert.All((int[])start.GetData("set"), n => Assert.True(n >= 1));
        Assert.Contains(_game.Server.Log.Split('\n'), l => l.Contains("POST collectible/exchange-collectible-set") && !l.Contains("error"));
        Assert.Equal(((int[])start.GetData("set")).Select(n => n - 1), (int[])start.GetData("setLeft"));
        // Each reward flew from the box and from the set's reward without an exception.
        Assert.Empty((string[])start.GetData("exceptions"));
        Assert.Equal(true, start.GetData("map"));
    }

    [Fact]
    public void PlayWithNoTicketsLeftOpensTheOutOfTicketsPopup()
    {
        var start = _game.Run(MapStarts.OutOfTickets);
        Assert.Equal(true, start.GetData("popup"));
    }

    [Fact]
    public void ATicketSpentOnAShowLeavesTheCounterOneDownWithItsRechargeTimerRunning()
    {
        var played = _game.Run(MapStarts.PlayAShow);
        var start = _game.Run(MapStarts.Tickets);
        Assert.Equal((int)played.GetData("tickets") - 1, (int)start.GetData("tickets"));
        Assert.Matches(@"^\d+ : \d\d$", (string)start.GetData("timer"));
    }

    [Fact]
    public void TheMapsPromptsAreClosedByTouchAndTheirQueueFinishes()
    {
        var start = _game.Run(MapStarts.Prompts);
        Assert.Equal(true, start.GetData("finished"));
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
        // A finger drawn down the map's touch area scrolls it up to the next location, the one the footer then shows
        // (once the map, done with its intro and prompts, takes touches).
        Starts.RunUntil(MapTakesDrags);
        Player.Touches.Execute("drag _touchCollider -600");
        Starts.RunUntil(() => FooterLabel("_locationNameLabel") == "Desert Springs");
        Starts.Set("locked", FooterLabel("_lockedLabel"));
        var play = Player.Touches.OnScreen().First(t => t.View == "NavigationFooterView" && t.Object.name == "_playButton").Object;
        Starts.Set("playable", play.GetComponent<UIButton>().isEnabled);
        Player.Touches.Click(play);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Starts.RunUntil(() => clock.Elapsed.TotalSeconds > 2);
        Starts.Set("state", Player.Program.GameState.ToString());
        Starts.RunUntil(() => Art(1) != null && Art(0) != null);
        Starts.Set("art", Art(1));
        Starts.Set("firstArt", Art(0));
        Starts.Set("exchanged", MeldeVex.Client.Assets.Scripts.Services.Stats.UserStatsService.Instance.DeviceUserDtoStats
            .GetStat(MeldeVex.Common.Models.Stats.WheelStats.RedeemCollectionFor(new MeldeVex.Common.Models.Locations.LocationKey(1))) > 0);
        Player.Touches.Execute("quit");
    });

    /// <summary>The art (location_locked, location_unlocked or location_collected) the map's location at this index holds once loaded.</summary>
    private static string Art(int index) => UnityEngine.Object.FindObjectsOfType<WorldTourMapLocation>()
        .Where(l => l.name == string.Format("loc_{0:0000}", index) && l.IsReady)
        .SelectMany(l => Enumerable.Range(0, l.transform.childCount).Select(i => l.transform.GetChild(i).name.Replace("(Clone)", "")))
        .FirstOrDefault(n => n.StartsWith("location_"));

    /// <summary>
    /// From the map: shows played and won (the round solved in the player's turn, the bonus round left) until their stars
    /// reach the next location's first level; the map then opens it. A drag back down reaches the first location, whose
    /// PLAY starts a show there.
    /// </summary>
    public static void TravelOn() => Starts.Record(() =>
    {
        Starts.OpenMap();
        ClosePrompts();
        var achievements = MeldeVex.Client.Assets.Scripts.Services.Achievements.AchievementService.Instance;
        while (achievements.AchievementData.Level < 3)
        {
            TouchNamed("_playButton");
            while (true)
            {
                Shows.Until(() => Shows.On("SelectView", "SOLVE") != null || Shows.On("GotoBonusView", "_quitButton") != null);
                if (Shows.On("SelectView", "SOLVE") == null) break;
                Starts.Touch("SOLVE");
                Shows.Until(() => Shows.Prompt() == "Solve the puzzle" && Shows.On("KeyboardView", "B") != null);
                Shows.TypeMissing();
            }
            TouchNamed("_quitButton");
            // Back on the map, the show's rewards; a level reached shows its moment (closed by its continue button) and
            // the league's popup of the new level (closed).
            System.Func<Player.Touches.Thing> close = () => Shows.On("LevelUpRewardView", "_continueButton") ?? Shows.On("WorldTourLeaderboardsPopupView", "_cancelButton");
            while (true)
            {
                Shows.Until(() => close() != null || Starts.MapIsOpen() && MapTakesDrags() && !UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView.ShowRewardSummaryView>().Any());
                if (close() == null) break;
                Shows.Wait(1);
                Shows.Until(() => close() != null);
                Player.Touches.Click(close().Object);
            }
        }
        Starts.Set("level", achievements.AchievementData.Level);
        Shows.Until(() => FooterLabel("_locationNameLabel") == "Desert Springs");
        Starts.Set("location", FooterLabel("_locationNameLabel"));
        Starts.Set("playable", Player.Touches.OnScreen().First(t => t.View == "NavigationFooterView" && t.Object.name == "_playButton").Object.GetComponent<UIButton>().isEnabled);
        Player.Touches.Execute("drag _touchCollider 600");
        Shows.Until(() => FooterLabel("_locationNameLabel") == "Harbor Town");
        Starts.Set("back", FooterLabel("_locationNameLabel"));
        TouchNamed("_playButton");
        Shows.Until(() => Shows.On("SelectView", "SOLVE") != null);
        Starts.Set("showAt", MeldeVex.Client.Assets.Scripts.Services.Show.ShowService.Instance.CurrentShow.Show.LocationId);
        Player.Touches.Execute("quit");
    });

    /// <summary>Whether the map follows a drag: free to scroll, its controller taking touches.</summary>
    private static bool MapTakesDrags()
    {
        var screen = UnityEngine.Object.FindObjectOfType<WorldTourMenuMapScreen>();
        var controller = Property(Property(MeldeVex.Client.Assets.Scripts.Managers.GameManager.Instance, "WorldTourMenuManager"), "WorldTourMenuUiViewController");
        return screen != null && Property(screen, "State").ToString() == "InteractiveMap" && (bool)Property(controller, "UserInputEnabled");
    }

    private static object Property(object o, string name) =>
        o.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);

    private static string FooterLabel(string name) =>
        Player.Touches.OnScreen().Where(t => t.View == "NavigationFooterView" && t.Object.name == name).Select(t => t.Text).FirstOrDefault();

    /// <summary>The level node the local player's pin stands on, once it stands on one.</summary>
    private static UnityEngine.Transform Pin() => UnityEngine.Object.FindObjectsOfType<PlayerAvatar3D>()
        .Select(a => a.transform.parent).FirstOrDefault(p => p != null && p.GetComponent<WorldTourMapLevelNode>() != null);

    public static void Collectibles() => Starts.Record(() =>
    {
        Starts.OpenMap();
        TouchNamed("_collectiblesButton");
        Starts.RunUntil(() => Label("CollectibleRewardsEntryView", "_titleLabel") != null && Label("CollectibleScrollView", "_progressBarAmountLabel") != null);
        Starts.Set("souvenirs", Player.Touches.OnScreen().Count(t => t.View == "CollectibleScrollView" && t.Kind == "button" && t.Object.name.StartsWith("_collectiblePrefab")));
        Starts.Set("progress", Label("CollectibleScrollView", "_progressBarAmountLabel"));
        Starts.Set("rewards", Player.Touches.OnScreen().Where(t => t.View == "CollectibleRewardsEntryView" && t.Object.name == "_titleLabel").Select(t => t.Text).ToArray());
        Player.Touches.Execute("quit");
    });

    public static void GiftBoxes() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var inventory = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance;
        // The box comes with one of the inbox's first rewards: claimed here unless it was before.
        if (inventory.GetAllGiftBoxesCount() == 0)
        {
            OpenInbox();
            Starts.RunUntil(() => InboxEntry("A gift box to start with") != null);
            Claim("A gift box to start with");
            Starts.RunUntil(() => inventory.GetAllGiftBoxesCount() > 0);
            // The inbox is left by the header's back, once it is the top screen again (no transition over it), before the
            // map's collectibles button is touched.
            var ui = MeldeVex.Client.Assets.Scripts.Services.UI.UIService.Instance;
            Starts.RunUntil(() => Player.Touches.OnScreen().Any(Back) && ui.GetTopView(true, v => v.HardwareBackButtonResponse !=
                MeldeVex.Client.Assets.Scripts.ViewManagement.View.HardwareBackButtonSupport.Ignore) is MeldeVex.Client.Assets.Scripts.Components.Inbox.InboxView);
            Player.Touches.Click(Player.Touches.OnScreen().First(Back).Object);
            Starts.RunUntil(() => !Player.Touches.OnScreen().Any(t => t.View == "InboxView"));
        }
        Starts.Set("boxes", inventory.GetAllGiftBoxesCount());
        var lootBefore = Loot();
        Starts.Set("lootBefore", lootBefore);
        TouchNamed("_collectiblesButton");
        TouchNamed("_moreCollectiblesButton");
        // The exceptions the game logs from the box's opening on (its particles flying, the set's reward).
        var exceptions = Starts.Exceptions();
        TouchNamed("_openButton");
        // The souvenirs the box dealt complete the location's set: its reward is shown, and continuing exchanges the set;
        // the box's other contents are credited once the set's reward is done.
        Starts.RunUntil(() => Label("GeneralRewardView", "_headerLabel") == "COLLECTION COMPLETED!");
        var set = SetHeld(1);
        Starts.Set("set", set);
        TouchNamed("_continueButton");
        // The first set exchanged tells what the next location asks for (its level, or its passport); the inventory shows
        // what was credited and taken once that is dismissed.
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "PassportOrLevelRequiredView" && t.Object.name == "_continueButton"));
        TouchNamed("_continueButton");
        Starts.RunUntil(() => SetHeld(1).Sum() < set.Sum() && Loot() > lootBefore);
        Starts.Set("loot", Loot());
        Starts.Set("boxesLeft", inventory.GetAllGiftBoxesCount());
        Starts.Set("setLeft", SetHeld(1));
        Starts.Set("exceptions", exceptions.ToArray());
        // The header's back, as the phone's back key, goes to the screen beneath it: the collectibles screen leaves for the map.
        bool Back(Player.Touches.Thing t) => t.View == "PlayerHeaderView" && t.Object.name == "_backButton";
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(Back));
        Player.Touches.Click(Player.Touches.OnScreen().First(Back).Object);
        Starts.RunUntil(() => !Player.Touches.OnScreen().Any(t => t.View == "CollectibleScrollView") && Player.Touches.OnScreen().Any(t => t.View == "NavigationFooterView"));
        Starts.Set("map", Starts.MapIsOpen());
        Player.Touches.Execute("quit");
    });

    /// <summary>How many of each of the location's three souvenirs the inventory holds.</summary>
    internal static int[] SetHeld(int location) => Enumerable.Range(1, 3)
        .Select(i => MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.GetInventoryItemQuantity("C." + location + "." + i)).ToArray();

    /// <summary>Spends the tickets held (as shows would) and touches PLAY; the tickets are given back once the popup is up.</summary>
    public static void OutOfTickets() => Starts.Record(() =>
    {
        Starts.OpenMap();
        var inventory = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance;
        var tickets = inventory.TicketQuantity;
        var spent = false;
        inventory.AdjustInventory("Energy", -tickets, TorneVik.Common.LedgerEntryType.InGameUse, TorneVik.Common.ReferenceType.Game, "Tickets spent", null, error => spent = error == null);
        Starts.RunUntil(() => spent);
        TouchNamed("_playButton");
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "OutOfTicketPopupView"));
        Starts.Set("popup", true);
        var given = false;
        inventory.AdjustInventory("Energy", tickets, TorneVik.Common.LedgerEntryType.InGameUse, TorneVik.Common.ReferenceType.Game, "Tickets given back", null, error => given = error == null);
        Starts.RunUntil(() => given);
        Player.Touches.Execute("quit");
    });

    /// <summary>What a bronze box may hold, in all: coins, hints and diamonds.</summary>
    private static int Loot()
    {
        var inventory = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance;
        return new[] { CommodityKeys.Dollars, CommodityKeys.Hint, CommodityKeys.Diamonds }.Sum(k => inventory.GetInventoryItemQuantity(k));
    }

    private static void OpenInbox()
    {
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "InboxButtonView" && t.Kind == "button"));
        Player.Touches.Click(Player.Touches.OnScreen().First(t => t.View == "InboxButtonView" && t.Kind == "button").Object);
    }

    /// <summary>The inbox entry with this title, once on screen.</summary>
    private static UnityEngine.Transform InboxEntry(string title) => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.Inbox.InboxEntryView>()
        .Where(v => v.gameObject.activeInHierarchy).Select(v => v.transform).FirstOrDefault(v => v.GetComponentsInChildren<UILabel>().Any(l => l.name == "_title" && l.text == title));

    /// <summary>Touches the claim button of the inbox entry with this title.</summary>
    private static void Claim(string title)
    {
        var entry = InboxEntry(title);
        Player.Touches.Click(entry.GetComponentsInChildren<UIButton>().First(b => b.name == "_rewardClaimButton").gameObject);
    }

    /// <summary>Touches the button of this name once it is on screen and has been there a moment.</summary>
    private static void TouchNamed(string name)
    {
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.Kind == "button" && t.Object.name == name));
        var shown = System.Diagnostics.Stopwatch.StartNew();
        Starts.RunUntil(() => shown.Elapsed.TotalSeconds > 1.5);
        Player.Touches.Execute("click " + name);
    }

    private static string Label(string view, string name) =>
        Player.Touches.OnScreen().Where(t => t.View == view && t.Object.name == name).Select(t => t.Text).FirstOrDefault();

    /// <summary>Touches PLAY on the map (the show it starts is paid in tickets) and leaves once the show is paid for.</summary>
    public static void PlayAShow() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.RunUntil(() => Label("TicketCounterView", "_quantityLbl") != null);
        Starts.Set("tickets", int.Parse(Label("TicketCounterView", "_quantityLbl")));
        TouchNamed("_playButton");
        // The show is made (and paid for) once the map has made way for it; its board shows its puzzle.
        Starts.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.ViewManagement.View>().Any(v => v.GetType().Name == "BoardView"));
        Player.Touches.Execute("quit");
    });

    public static void Tickets() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.RunUntil(() => Label("TicketCounterView", "_ticketTimerLbl") != null);
        Starts.Set("tickets", int.Parse(Label("TicketCounterView", "_quantityLbl")));
        Starts.Set("timer", Label("TicketCounterView", "_ticketTimerLbl"));
        Player.Touches.Execute("quit");
    });

    public static void Inbox() => Starts.Record(() =>
    {
        Starts.OpenMap();
        // The header's counter may still count up to the balance loaded; the inventory holds it.
        var diamonds = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.GetInventoryItemQuantity(CommodityKeys.Diamonds);
        Starts.RunUntil(() => Diamonds() == diamonds);
        Starts.Set("diamonds", diamonds);
        OpenInbox();
        Starts.RunUntil(() => InboxEntry("Welcome to the World Tour") != null);
        Starts.Set("reward", "Welcome to the World Tour");
        Claim("Welcome to the World Tour");
        // The counter counts up to what the claim credited.
        Starts.RunUntil(() => Diamonds() >= diamonds + 5);
        Starts.Set("credited", Diamonds());
        Player.Touches.Execute("quit");
    });

    /// <summary>
    /// The map's start-of-session prompts (a new season's league popup, the prize plans the player may craft), each closed
    /// by touch as it shows, until the game's prompts manager has run through its queue.
    /// </summary>
    public static void Prompts() => Starts.Record(() =>
    {
        Starts.OpenMap();
        ClosePrompts();
        Starts.Set("finished", true);
        Player.Touches.Execute("quit");
    });

    /// <summary>Closes each of the map's prompts by its cancel button as it shows, until the prompts manager has run through its queue.</summary>
    internal static void ClosePrompts()
    {
        var manager = typeof(MeldeVex.Client.Assets.Scripts.Managers.GameManager).GetProperty("WorldTourMenuPromptsManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        System.Func<bool> running = () => ((WorldTourMenuPromptsManager)manager.GetValue(MeldeVex.Client.Assets.Scripts.Managers.GameManager.Instance)).IsRunning;
        while (running())
        {
            Starts.RunUntil(() => !running() || Prompt() != null);
            if (Prompt() == null) break;
            var shown = System.Diagnostics.Stopwatch.StartNew();
            Starts.RunUntil(() => shown.Elapsed.TotalSeconds > 1.5);
            var prompt = Prompt();
            Player.Touches.Click(prompt);
            Starts.RunUntil(() => prompt == null || !prompt.activeInHierarchy);
        }
    }

    /// <summary>The cancel button of a prompt on the map, once one is on screen.</summary>
    private static UnityEngine.GameObject Prompt() => Player.Touches.OnScreen()
        .Where(t => t.Kind == "button" && t.Object.name == "_cancelButton").Select(t => t.Object).FirstOrDefault();

    private static string[] PanelButtons() => Player.Touches.OnScreen()
        .Where(t => t.Kind == "button" && (t.View == "WorldTourMenuPanelButtonView" || t.View == "WorldTourMenuPanelStoreButtonView")).Select(t => t.Text).ToArray();

    /// <summary>The diamonds the header's counter shows.</summary>
    private static int Diamonds() => Player.Touches.OnScreen().Where(t => t.View == "InventoryCounterView" && t.Object.name == "_quantityLbl")
        .Select(t => int.TryParse(t.Text, out var n) ? n : 0).FirstOrDefault();
}
