using System;
using System.IO;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Managers;
using Xunit;

[Collection("Game")]
public class SocialTests
{
    private readonly Game _game;

    public SocialTests(Game game) => _game = game;

    /// <summary>The second player: the data folder and name of an account made by a first start of its own against the same server.</summary>
    private static string s_Other, s_OtherName;

    private static bool s_Friends;

    [Fact]
    public void TheMapsSocialButtonOpensTheSocialHubWithItsProfileFriendsChatAndPuzzleMakerEntries()
    {
        var hub = _game.Run(Social.Hub);
        Assert.Equal(new[] { "PROFILE", "FRIENDS", "CHAT", "PUZZLE MAKER" }, (string[])hub.GetData("buttons"));
    }

    [Fact]
    public void AFriendRequestSentFromTheHubIsAcceptedInTheOtherPlayersInboxAndTheFriendIsListed()
    {
        Befriend();
        var list = _game.Run(Social.FriendsList);
        Assert.Equal(s_OtherName, list.GetData("friend"));
    }

    [Fact]
    public void AGiftSentToAFriendFromTheFriendsListArrivesInTheFriendsInboxAndIsClaimedAndCredited()
    {
        Befriend();
        On(_game.DataPath, s_OtherName, Social.SendGift);
        var claim = On(s_Other, "Player" + _game.First.GetData("id"), Social.ClaimGift);
        Assert.Equal((int)claim.GetData("boxes") + 1, claim.GetData("claimed"));
    }

    /// <summary>The shared account asks the second player to be friends from the hub's suggestions; the second accepts in its inbox.</summary>
    private void Befriend()
    {
        if (s_Friends) return;
        if (s_Other == null)
        {
            var other = Path.Combine(Path.GetTempPath(), "PlayerTests-" + Guid.NewGuid().ToString("N"));
            s_OtherName = "Player" + On(other, null, Starts.First).GetData("id");
            s_Other = other;
        }
        On(_game.DataPath, s_OtherName, Social.Invite);
        On(s_Other, "Player" + _game.First.GetData("id"), Social.Accept);
        s_Friends = true;
    }

    /// <summary>A start on the account of a data folder; the other player's name, if any, is in SOCIAL_OTHER.</summary>
    private AppDomain On(string dataPath, string other, CrossAppDomainDelegate start)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("SOCIAL_OTHER", other);
        try
        {
            return _game.Run(start);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _game.DataPath);
            Environment.SetEnvironmentVariable("SOCIAL_OTHER", null);
        }
    }
}

/// <summary>The social suite's starts, run inside each start's app domain.</summary>
internal static class Social
{
    public static void Hub() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Set("buttons", Things("SocialLandingButtonView").Where(t => t.Kind == "button" && t.Text != "").Select(t => t.Text).ToArray());
        Player.Touches.Execute("quit");
    });

    /// <summary>The hub's friends entry suggests the other player; its add button sends the request.</summary>
    public static void Invite() => Starts.Record(() =>
    {
        OpenHub();
        var other = Environment.GetEnvironmentVariable("SOCIAL_OTHER");
        Starts.RunUntil(() => Things("SocialLandingButtonFriendsContentView").Any(t => t.Text == other));
        var slot = Things("SocialLandingButtonFriendsContentView").First(t => t.Text == other).Object.transform.parent;
        TouchObject(slot.Find("Add" + slot.name.Substring("Avatar".Length)).gameObject);
        Starts.RunUntil(() => Things("PatSaysView").Any(t => t.Text == "Friend request sent!"));
        Player.Touches.Execute("quit");
    });

    /// <summary>The inbox (the header's inbox button) shows the other player's request; it is accepted there.</summary>
    public static void Accept() => Starts.Record(() =>
    {
        Starts.OpenMap();
        TouchObject(Things("InboxButtonView").First(t => t.Kind == "button").Object);
        var other = Environment.GetEnvironmentVariable("SOCIAL_OTHER");
        Starts.RunUntil(() => Things("InboxFriendRequestEntryView").Any(t => t.Text == other));
        TouchObject(Things("InboxFriendRequestEntryView").First(t => t.Object.name == "_acceptInviteButton").Object);
        Starts.RunUntil(() => !Things("InboxFriendRequestEntryView").Any());
        Player.Touches.Execute("quit");
    });

    /// <summary>The hub's friends entry opens the friends list, which shows each friend.</summary>
    public static void FriendsList() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Touch("FRIENDS");
        Starts.RunUntil(() => ListedFriends().Any());
        Starts.Set("friend", ListedFriends().First());
        Player.Touches.Execute("quit");
    });

    /// <summary>The friends list's gift button by the friend's name sends a gift; its button's root goes until the next gifting day.</summary>
    public static void SendGift() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Touch("FRIENDS");
        var other = Environment.GetEnvironmentVariable("SOCIAL_OTHER");
        Starts.RunUntil(() => ListedFriends().Contains(other));
        TouchObject(Things("SocialFriendsListItemView").First(t => t.Object.name == "_giftButton").Object);
        Starts.RunUntil(() => !Things("SocialFriendsListItemView").Any(t => t.Object.name == "_giftButtonRoot"));
        Player.Touches.Execute("quit");
    });

    /// <summary>The inbox shows the friend's gift; its claim button opens it, and the gift box is credited.</summary>
    public static void ClaimGift() => Starts.Record(() =>
    {
        Starts.OpenMap();
        TouchObject(Things("InboxButtonView").First(t => t.Kind == "button").Object);
        var other = Environment.GetEnvironmentVariable("SOCIAL_OTHER");
        Starts.RunUntil(() => Things("InboxClaimGiftEntryView").Any(t => t.Text == other + " sent you a gift!"));
        Starts.Set("boxes", Boxes());
        TouchObject(Things("InboxClaimGiftEntryView").First(t => t.Object.name == "_claimButton").Object);
        Starts.RunUntil(() => Boxes() > (int)AppDomain.CurrentDomain.GetData("boxes"));
        Starts.Set("claimed", Boxes());
        Player.Touches.Execute("quit");
    });

    private static int Boxes() => MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService.Instance.GetInventoryItemQuantity("GiftBox.Bronze");

    /// <summary>The names shown in the friends list's friends panel.</summary>
    private static System.Collections.Generic.IEnumerable<string> ListedFriends()
    {
        var panel = UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFriendsListFriendsPanelView>().FirstOrDefault();
        return panel == null ? Enumerable.Empty<string>() : panel.GetComponentsInChildren<UILabel>().Where(l => l.name == "_nameLabel" && l.text != "").Select(l => l.text);
    }

    /// <summary>Starts on the map and touches its panel's Social button: the social landing menu opens with its entries.</summary>
    private static void OpenHub()
    {
        Starts.OpenMap();
        Starts.Touch("Social");
        Starts.RunUntil(() => Player.Program.GameState == GameManager.States.SocialLandingMenu && Things("SocialLandingButtonView").Any(t => t.Text == "PUZZLE MAKER"));
    }

    private static System.Collections.Generic.IEnumerable<Player.Touches.Thing> Things(string view) => Player.Touches.OnScreen().Where(t => t.View == view);

    /// <summary>Touches an object once it has been on screen a moment, as a person would.</summary>
    private static void TouchObject(UnityEngine.GameObject target)
    {
        var shown = System.Diagnostics.Stopwatch.StartNew();
        Starts.RunUntil(() => shown.Elapsed.TotalSeconds > 1.5);
        Player.Touches.Click(target);
    }
}
