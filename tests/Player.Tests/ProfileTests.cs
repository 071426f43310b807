/*
 * Drives the game through scripted starts, one per private method, and checks what they record
 * against the server's request log. Each test notes the log's length, runs one or more starts
 * through _game.Run, and reads both the values those starts stored with Starts.Set and the log
 * lines written since. Starts are chained where persistence is under test: a later start must find
 * the frame, music, notification or account state an earlier one left. Click, Wait and Label find
 * things among what Player.Touches reports on screen, and every wait goes through Starts.RunUntil
 * so the game keeps running. Environment variables select the data folder, the Play Games player
 * and a launch link, and are restored in finally blocks.
 */
using System;
using System.Diagnostics;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using AppOpenEvent = TorneVik.Client.Services.AppOpenEvent;
using DomainEvents = TorneVik.Client.Services.DomainEvents;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time, which these tests need because they change
/// process-wide environment variables that the starts read.
/// </summary>
[Collection("Game")]
public class ProfileTests
{
    private readonly Game _game;

    /// <summary>
    /// The Game is handed in by xUnit and shared by the tests of the collection, so the account,
    /// the server log and the data folder carry over from one test to the next.
    /// </summary>
    public ProfileTests(Game game) => _game = game;

    [Fact]
    public void TheHeadersProgressBarOpensThePlayersProfileWithItsLevelAndStatsAndTheFrameChosenThereIsKept()
    {
        // Only the log written after this length belongs to this test's starts, so the checks
        // below search Log.Substring(logged) rather than the whole log.
        var logged = _game.Server.Log.Length;
        var start = _game.Run(Profile);
        // The user id label is text, so the first start's id is turned into a string before it is
        // compared.
        Assert.Equal(new object[] { "Player Level 2", _game.First.GetData("id").ToString(), 6 },
            new[] { start.GetData("level"), start.GetData("userId"), start.GetData("statGroups") });
        // Of the two frames a player holds from the start, the one not equipped is touched: equipped on the server, it is
        // the player's frame at the next start.
        Assert.Equal(2, start.GetData("frames"));
        // The loop in Profile stops only once the equipped key differs from the one recorded
        // first, so this holds whenever that start ends.
        Assert.NotEqual(start.GetData("frame"), start.GetData("chosen"));
        Assert.Contains(_game.Server.Log.Substring(logged).Split('\n'), line => line.Contains("POST profiles/vanity") && !line.Contains("error"));
        // A separate start reads the equipped frame without touching anything, so a match shows
        // that the choice was kept between starts.
        Assert.Equal(start.GetData("chosen"), _game.Run(EquippedFrame).GetData("frame"));
    }

    [Fact]
    public void ANewNameIsSavedAndShownInTheHeaderAndAnEmptyOneIsRefused()
    {
        var logged = _game.Server.Log.Length;
        var start = _game.Run(EditName);
        Assert.Equal(new object[] { true, "Wanda" }, new[] { start.GetData("emptyRefused"), start.GetData("header") });
        // Assert.Single shows that the empty name sent no PUT and only the accepted name reached
        // the server.
        Assert.Single(_game.Server.Log.Substring(logged).Split('\n'), line => line.Contains("PUT me/profile"));
    }

    [Fact]
    public void AReachedAchievementIsClaimedAndItsRewardCredited()
    {
        var logged = _game.Server.Log.Length;
        var start = _game.Run(Achievements);
        var log = _game.Server.Log.Substring(logged);
        Assert.Contains(log.Split('\n'), line => line.Contains("POST achievement/v2/complete") && !line.Contains("error"));
        Assert.Equal((int)start.GetData("diamonds") + 5, (int)start.GetData("diamondsAfter"));
    }

    [Fact]
    public void TheMusicAndNotificationsSwitchedInSettingsStaySoOnTheNextStart()
    {
        var logged = _game.Server.Log.Length;
        var first = _game.Run(SwitchMusic);
        var next = _game.Run(Music);
        // first records the music setting from before its button was touched, so the next start
        // must show the opposite value.
        Assert.Equal(!(bool)first.GetData("music"), next.GetData("music"));
        // Notifications, off, are switched on in the phone's settings the game opens; back in the game, its button is
        // gone and it registers for pushes, sending the server its push token (device/open).
        Assert.Equal(new object[] { false, true, true }, new[] { first.GetData("push"), first.GetData("pushAfter"), next.GetData("push") });
        Assert.Contains(_game.Server.Log.Substring(logged).Split('\n'), line => line.Contains("POST device/open") && !line.Contains("error"));
        // The downloadable content the server's manifest lists (the host's collection), downloaded by the account's first
        // start, is kept in the data folder's packages and found there by the next starts, which download nothing: the
        // host's voice lines play the variants it lists.
        Assert.Contains(_game.Server.Log.Split('\n'), line => line.Contains("GET packages/pat.zip") && !line.Contains("error"));
        // Searched only since logged, whereas the pat.zip check covers the whole log, so that
        // download may have happened in an earlier test.
        Assert.DoesNotContain(_game.Server.Log.Substring(logged).Split('\n'), line => line.Contains("GET packages/"));
        Assert.StartsWith(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") + "/packages/", (string)next.GetData("package"));
        Assert.Contains((string)next.GetData("voice"), new[] { "matchmaking-1", "matchmaking-2" });
    }

    [Fact]
    public void FacebookConnectedInSettingsIsKeptAndRecoversTheAccountOnANewDevice()
    {
        var logged = _game.Server.Log.Length;
        var start = _game.Run(ConnectFacebook);
        Assert.Equal(new object[] { "LOGOUT", true }, new[] { start.GetData("button"), start.GetData("rewarded") });
        Assert.Contains(_game.Server.Log.Substring(logged).Split('\n'), line => line.Contains("PUT me/profile") && !line.Contains("error"));

        // A new device (its own data folder) plays the tutorial to an account of its own, which connects the phone's
        // Play Games player; then it connects the same Facebook user and, accepting the switch, goes on with the first
        // account; signed in to Play Games again, it switches back to its own account.
        var device = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        // A fresh data folder stands for a new device: the start run next has nothing saved and
        // plays the first start to an account of its own.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device + "-new");
        try
        {
            var own = _game.Run(Starts.First).GetData("id");
            logged = _game.Server.Log.Length;
            // Set before the run so that start sees a signed-in Play Games player.
            Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER", "player-1");
            Assert.Equal(true, _game.Run(ConnectGooglePlay).GetData("connected"));
            Assert.Contains(_game.Server.Log.Substring(logged).Split('\n'), line => line.Contains("POST me/googleplaygames") && !line.Contains("error"));

            Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER", null);
            var switched = _game.Run(SwitchToFacebookAccount);
            // The two accounts differ, so the id the switch reports can only come from the
            // Facebook account and not from the device's own.
            Assert.NotEqual(_game.First.GetData("id"), own);
            Assert.Equal(new[] { true, _game.First.GetData("id") }, new[] { switched.GetData("switched"), switched.GetData("id") });
            Assert.Equal(switched.GetData("name"), switched.GetData("header"));

            Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER", "player-1");
            var back = _game.Run(SwitchBackWithGooglePlay);
            Assert.Equal(new[] { true, own }, new[] { back.GetData("switched"), back.GetData("id") });
            Assert.Equal(back.GetData("name"), back.GetData("header"));
            // Different names rule out a header that simply kept the previous account's name.
            Assert.NotEqual(switched.GetData("name"), back.GetData("name"));
        }
        finally
        {
            // Restored even when an assertion fails, so the later tests run against the first
            // device's data folder and with no Play Games player.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device);
            Environment.SetEnvironmentVariable("GOOGLE_PLAY_PLAYER", null);
        }
    }

    [Fact]
    public void ALinkTheLaunchHandsInOpensTheScreenItNames()
    {
        // The launch hands in this link in place of a touch, and Linked never opens the map
        // itself.
        Environment.SetEnvironmentVariable("LAUNCH_LINK", "wof://game/playerprofile/open");
        try
        {
            var start = _game.Run(Linked);
            Assert.Equal(_game.First.GetData("id").ToString(), start.GetData("userId"));
        }
        finally
        {
            // Cleared even on failure, so no later start is handed the link.
            Environment.SetEnvironmentVariable("LAUNCH_LINK", null);
        }
    }

    private static void Profile() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("_progressBarButton");
        Starts.RunUntil(() => Label("PlayerProfileView", "_levelLabel") != null && Label("PlayerView", "_nameLabel") != null);
        // Level and user id are read only once both profile labels and the player view's name
        // label are on screen.
        Starts.Set("level", Label("PlayerProfileView", "_levelLabel"));
        Starts.Set("userId", Label("PlayerProfileView", "_userIdLabel"));
        // The stats section (the first), touched open, shows each group of stats.
        Click("_toggleButton");
        // Waiting for the Games Played text makes sure the section has opened before its titles
        // are counted.
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "UserStatsSectionContentView" && t.Text == "Games Played"));
        // Each group has one _titleLabel, so this count is the number of stat groups, which the
        // test expects to be 6.
        Starts.Set("statGroups", Player.Touches.OnScreen().Count(t => t.View == "UserStatsSectionContentView" && t.Object.name == "_titleLabel"));
        // The frames section (the second, Equip Frames), touched open, shows the frames held; touching the equipped one
        // does nothing, the other is equipped.
        Starts.RunUntil(() => PlayerProfileService.Instance.EquippedVanityFrame != null);
        var frame = PlayerProfileService.Instance.EquippedVanityFrame.Key;
        Starts.Set("frame", frame);
        Wait(1.5);
        // The second _toggleButton on screen is the frames section; the first one opened the
        // stats.
        Player.Touches.Click(Player.Touches.OnScreen().Where(t => t.Object.name == "_toggleButton").ElementAt(1).Object);
        Starts.RunUntil(() => Player.Touches.OnScreen().Count(t => t.View == "VanityFrameView" && t.Kind == "button") == 2);
        Starts.Set("frames", Player.Touches.OnScreen().Count(t => t.View == "VanityFrameView" && t.Kind == "button"));
        // Which of the two frames is equipped is not known in advance, so each is touched in turn,
        // and the equipped one does nothing.
        foreach (var n in new[] { 0, 1 })
        {
            Wait(1.5);
            Player.Touches.Click(Player.Touches.OnScreen().Where(t => t.View == "VanityFrameView" && t.Kind == "button").ElementAt(n).Object);
            Wait(2);
            // Once the equipped key changes, the other frame has been taken and touching more
            // would only equip it again.
            if (PlayerProfileService.Instance.EquippedVanityFrame.Key != frame) break;
        }
        // This also covers a change that only arrives after both touches have been tried.
        Starts.RunUntil(() => PlayerProfileService.Instance.EquippedVanityFrame.Key != frame);
        Starts.Set("chosen", PlayerProfileService.Instance.EquippedVanityFrame.Key);
        Player.Touches.Execute("quit");
    });

    private static void EquippedFrame() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.RunUntil(() => PlayerProfileService.Instance.EquippedVanityFrame != null);
        Starts.Set("frame", PlayerProfileService.Instance.EquippedVanityFrame.Key);
        Player.Touches.Execute("quit");
    });

    private static void EditName() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("_progressBarButton");
        Click("_editNameButton");
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.Kind == "input" && t.Object.name == "_nameInput"));
        Wait(1.5);
        // No text after the field's name types an empty name.
        Player.Touches.Execute("type _nameInput");
        Player.Touches.Execute("click _submitButton");
        Wait(2);
        // The name dialog still on screen after submitting means the empty name was refused.
        Starts.Set("emptyRefused", Player.Touches.OnScreen().Any(t => t.View == "EditPlayerNameView"));
        Player.Touches.Execute("type _nameInput Wanda");
        Player.Touches.Execute("click _submitButton");
        Starts.RunUntil(() => Label("PlayerHeaderView", "_playerName") == "Wanda");
        Starts.Set("header", Label("PlayerHeaderView", "_playerName"));
        Player.Touches.Execute("quit");
    });

    private static void Achievements() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("Goals");
        Click("ACHIEVEMENTS");
        Starts.RunUntil(() => Label("AchievementEntryView", "_nameLabel") == "EARN 20 STARS");
        // The diamond counter is read before the claim, as the baseline for the +5 check.
        Starts.Set("diamonds", int.Parse(Label("InventoryCounterView", "_quantityLbl")));
        Click("_claimButton");
        // The next achievement taking the entry's place shows on screen that the claim was
        // accepted.
        Starts.RunUntil(() => Label("AchievementEntryView", "_nameLabel") == "EARN 100 STARS");
        // Leaving the screen sends the claim; the map then reloads the inventory from the server.
        Click("_backButton");
        Starts.RunUntil(Starts.MapIsOpen);
        // Five seconds give the map time to reload the inventory before the counter is read again.
        Wait(5);
        Starts.Set("diamondsAfter", int.Parse(Label("InventoryCounterView", "_quantityLbl")));
        Player.Touches.Execute("quit");
    });

    private static void SwitchMusic() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("Settings");
        // Read once the settings are open, before the button is touched.
        var music = AudioManager.Instance.MusicEnabled;
        Starts.Set("music", music);
        Click("_musicButton");
        Starts.RunUntil(() => AudioManager.Instance.MusicEnabled != music);
        Starts.Set("push", NotificationService.Instance.NotificationInfo.IsPushEnabled);
        // Registering for pushes ends in the app-open call that hands the server the push token.
        var opened = false;
        // Registered before the click, so an app-open raised while the switch is being handled is
        // not missed.
        DomainEvents.RegisterDomainEventHandler<AppOpenEvent>(e => opened = true);
        Click("_notificationsButton");
        // Both the event and the button being gone are needed: the pushes registered and the
        // screen updated.
        Starts.RunUntil(() => opened && !Player.Touches.OnScreen().Any(t => t.Object.name == "_notificationsButton"));
        Starts.Set("pushAfter", NotificationService.Instance.NotificationInfo.IsPushEnabled);
        Player.Touches.Execute("quit");
    });

    private static void Music() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Starts.Set("music", AudioManager.Instance.MusicEnabled);
        Starts.Set("push", NotificationService.Instance.NotificationInfo.IsPushEnabled);
        // The path is asked for only once the collection is available, so it names the folder the
        // package was found in.
        Starts.RunUntil(() => AssetBundleManager.Instance.IsBundleCollectionAvailable(PatAssetHelper.BundleCollectionName));
        Starts.Set("package", AssetBundleManager.Instance.CollectionManager.GetFilePathForAssetBundleCollectionImmediate(PatAssetHelper.BundleCollectionName));
        PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Matchmaking.Start);
        // Takes the name of the first clip on any AudioSource that starts with matchmaking, or
        // null if none is playing.
        Starts.Set("voice", UnityEngine.Object.FindObjectsOfType<UnityEngine.AudioSource>().Select(s => s.clip == null ? null : s.clip.name).FirstOrDefault(n => n != null && n.StartsWith("matchmaking")));
        Player.Touches.Execute("quit");
    });

    private static void ConnectFacebook() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("Settings");
        Click("_facebookButton");
        Starts.RunUntil(() => Label("SettingsMenuView", "_facebookButtonLabel") == "LOGOUT" && Label("RewardAlertView", "_bodyLabel") != null);
        Starts.Set("button", Label("SettingsMenuView", "_facebookButtonLabel"));
        // The reward counts only if the alert's text mentions Coins.
        Starts.Set("rewarded", Label("RewardAlertView", "_bodyLabel").Contains("Coins"));
        Player.Touches.Execute("quit");
    });

    private static void SwitchToFacebookAccount() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("Settings");
        Click("_facebookButton");
        AcceptSwitch();
        Player.Touches.Execute("quit");
    });

    private static void ConnectGooglePlay() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("Settings");
        Click("_googleButton");
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "SettingsMenuView" && t.Object.name == "_googleConnectedButton"));
        // Connected means the connect button is gone, not just that the connected button has
        // appeared.
        Starts.Set("connected", !Player.Touches.OnScreen().Any(t => t.View == "SettingsMenuView" && t.Object.name == "_googleButton"));
        Player.Touches.Execute("quit");
    });

    private static void SwitchBackWithGooglePlay() => Starts.Record(() =>
    {
        Starts.OpenMap();
        Click("Settings");
        Click("_googleButton");
        AcceptSwitch();
        Player.Touches.Execute("quit");
    });

    /// <summary>Accepts the account switch's alert and records the account the map then opens with and the header's name.</summary>
    private static void AcceptSwitch()
    {
        // The switch's own alert: a new season's league popup on the map has an accept button too.
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "AlertView" && t.Object.name == "_acceptButton"));
        // The accept button is touched only after it has been on screen for a moment.
        Wait(1.5);
        Player.Touches.Click(Player.Touches.OnScreen().First(t => t.View == "AlertView" && t.Object.name == "_acceptButton").Object);
        // The switch is recorded as done only once the program reaches the EndAccountSwitch state.
        Starts.RunUntil(() => Player.Program.GameState == "EndAccountSwitch");
        Starts.Set("switched", true);
        Starts.RunUntil(Starts.MapIsOpen);
        // Three seconds after the map opens, the user service and the header are read for the
        // account that is now active.
        Wait(3);
        Starts.Set("id", UserService.Instance.DeviceUserDtoId);
        Starts.Set("name", UserService.Instance.User.GetDisplayName());
        Starts.Set("header", Label("PlayerHeaderView", "_playerName"));
    }

    private static void Linked() => Starts.Record(() =>
    {
        // The program is started directly, with no OpenMap, so only the launch link can have
        // opened the profile.
        Player.Program.Start();
        Starts.RunUntil(() => Label("PlayerProfileView", "_userIdLabel") != null);
        Starts.Set("userId", Label("PlayerProfileView", "_userIdLabel"));
        Player.Touches.Execute("quit");
    });

    /// <summary>Touches the button with this object name or text once it is on screen and has been there a moment.</summary>
    private static void Click(string name)
    {
        // The text is matched with Contains, so a label such as Goals also matches a longer button
        // text.
        Starts.RunUntil(() => Player.Touches.OnScreen().Any(t => t.Kind == "button" && (t.Object.name == name || t.Text.Contains(name))));
        Wait(1.5);
        // The click is sent by name, while the wait above matches either the object name or the
        // text.
        Player.Touches.Execute("click " + name);
    }

    private static void Wait(double seconds)
    {
        // Measured in real time, while RunUntil keeps the game running, so the wait does not
        // depend on game time.
        var clock = Stopwatch.StartNew();
        Starts.RunUntil(() => clock.Elapsed.TotalSeconds > seconds);
    }

    /// <summary>The text of the first label of that name in that view on screen, or null.</summary>
    private static string Label(string view, string name) =>
        Player.Touches.OnScreen().FirstOrDefault(t => t.View == view && t.Kind == "label" && t.Object.name == name)?.Text;
}
