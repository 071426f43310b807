using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities;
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
    public void TheMapsSocialButtonOpensTheSocialHubWithItsProfileFriendsChatAndPuzzleMakerEntriesAndTheHeadersBackLeavesForTheMap()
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

    [Fact]
    public void AChallengeToAFriendIsPlayedATurnInEachPlayersStartAndBothSeeTheWinner()
    {
        Befriend();
        On(_game.DataPath, s_OtherName, Social.Challenge);
        var other = On(s_Other, "Player" + _game.First.GetData("id"), Social.AnswerChallenge);
        var first = On(_game.DataPath, s_OtherName, Social.ChallengeResults);
        Assert.Equal(other.GetData("shown"), first.GetData("shown"));
        Assert.Equal(new[] { other.GetData("highest"), other.GetData("highest") }, new[] { other.GetData("winner"), first.GetData("winner") });
        // Each player's results shown are sent in a batch with the game's other requests, which none fails; at the next
        // start, each player's HISTORY lists the game ended.
        var log = _game.Server.Log.Split('\n');
        Assert.DoesNotContain(log.Skip(Array.FindLastIndex(log, l => l.Contains("POST turnbasedasync-v2/v2"))), l => l.Contains("$batchproto") && l.Contains("failed"));
        foreach (var (data, opponent) in new[] { (_game.DataPath, s_OtherName), (s_Other, "Player" + _game.First.GetData("id")) })
            Assert.Matches("Game Ended: .*REWARDS!", (string)On(data, opponent, Social.History).GetData("history"));
        // Its row's swipe deletes it, which the game hides on the server: at the next start it stays gone.
        Environment.SetEnvironmentVariable("SOCIAL_DELETE", "1");
        On(s_Other, "Player" + _game.First.GetData("id"), Social.History);
        Environment.SetEnvironmentVariable("SOCIAL_DELETE", null);
        Assert.Equal("", On(s_Other, "Player" + _game.First.GetData("id"), Social.History).GetData("history"));
    }

    [Fact]
    public void AFriendsProfileOpenedFromTheHeadToHeadFriendsListRemovesTheFriendThenBlocksAndUnblocksThePlayer()
    {
        Befriend();
        var profile = On(_game.DataPath, s_OtherName, Social.RemoveAndBlock);
        s_Friends = false;
        Assert.Equal(new object[] { false, true, false }, new[] { profile.GetData("friend"), profile.GetData("blocked"), profile.GetData("blockedAfterUnblock") });
    }

    [Fact]
    public void AChatWithAFriendOnThePhonesChatScreenCarriesMessagesBothWaysAndIsCleared()
    {
        Befriend();
        var me = "Player" + _game.First.GetData("id");
        Environment.SetEnvironmentVariable("SOCIAL_CHAT", "Hello there!|Up for a challenge?|");
        var sent = On(_game.DataPath, s_OtherName, Social.Chat);
        Environment.SetEnvironmentVariable("SOCIAL_CHAT", "Sure, send one!");
        var answered = On(s_Other, me, Social.AnswerChat);
        Environment.SetEnvironmentVariable("SOCIAL_CHAT", "clear");
        var again = On(_game.DataPath, s_OtherName, Social.Chat);
        Environment.SetEnvironmentVariable("SOCIAL_CHAT", null);
        Assert.Equal(new[] { "you: \"Hello there!\"", "you: \"Up for a challenge?\"", "you (not sent): \"\"" }, (string[])sent.GetData("sent"));
        Assert.Equal("2", answered.GetData("unread"));
        Assert.Equal(new[] { me + ": \"Hello there!\"", me + ": \"Up for a challenge?\"" }, (string[])answered.GetData("shown"));
        Assert.Equal(new[] { "you: \"Hello there!\"", "you: \"Up for a challenge?\"", s_OtherName + ": \"Sure, send one!\"" }, (string[])again.GetData("shown"));
        Assert.Contains("GET message/clear/" + s_OtherName.Substring("Player".Length) + " user=" + _game.First.GetData("id"), _game.Server.Log);
        Assert.Empty((string[])again.GetData("cleared"));
    }

    [Fact]
    public void APuzzleMadeInThePuzzleMakerIsFoundByItsCodeByTheOtherPlayerPlayedAndVotedOn()
    {
        OtherPlayer();
        var made = On(_game.DataPath, null, Social.MakePuzzle);
        var code = (string)made.GetData("code");
        Assert.Equal(code, made.GetData("shared"));
        Environment.SetEnvironmentVariable("SOCIAL_PUZZLE", code);
        var played = On(s_Other, null, Social.FindAndPlayPuzzle);
        Environment.SetEnvironmentVariable("SOCIAL_PUZZLE", null);
        Assert.Equal(new object[] { 1, 0 }, new[] { On(s_Other, null, Social.DeletePendingPuzzle), On(s_Other, null, Social.DeletePendingPuzzle) }.Select(d => d.GetData("pending")));
        Assert.Equal("You solved Player" + _game.First.GetData("id") + "'s Puzzle!", played.GetData("summary"));
        var log = _game.Server.Log.Split('\n');
        var shown = Array.FindIndex(log, l => l.Contains("GET puzzle-share/show/" + code));
        Assert.Contains(log.Skip(shown), l => l.Contains("POST puzzlevote/vote user=" + played.GetData("id")) && !l.Contains("error"));
        Assert.Contains(log.Skip(shown), l => l.Contains("POST puzzle-share/complete user=" + played.GetData("id")) && !l.Contains("error"));
    }

    /// <summary>The second player's account, made by a first start of its own against the same server.</summary>
    private void OtherPlayer()
    {
        if (s_Other != null) return;
        var other = Path.Combine(Path.GetTempPath(), "PlayerTests-" + Guid.NewGuid().ToString("N"));
        s_OtherName = "Player" + On(other, null, Starts.First).GetData("id");
        s_Other = other;
    }

    /// <summary>The shared account asks the second player to be friends from the hub's suggestions; the second accepts in its inbox.</summary>
    private void Befriend()
    {
        if (s_Friends) return;
        OtherPlayer();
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
        // The header's back leaves the hub for the map.
        Starts.RunUntil(() => Things("PlayerHeaderView").Any(t => t.Object.name == "_backButton"));
        TouchObject(Things("PlayerHeaderView").First(t => t.Object.name == "_backButton").Object);
        Starts.RunUntil(() => Starts.MapIsOpen() && Things("NavigationFooterView").Any());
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

    /// <summary>The map's Head to Head: a new game, its friends list, the friend's play button; the challenger plays its turn.</summary>
    public static void Challenge() => Starts.Record(() =>
    {
        var other = OpenFriends();
        Shows.Until(() => Things("SocialChallengePlayOpponentEntryView").Any(t => t.Text == other.ToUpperInvariant()));
        Press("SocialChallengePlayOpponentEntryView", "_playButton");
        PlayTurn();
        Press("SocialChallengeRoundSummaryView", "_actionButton");
        Shows.Until(() => Player.Program.GameState == GameManager.States.SocialChallengeMenu && Shows.On("SocialChallengePlayScrollView", "_newGameButton") != null);
        Player.Touches.Execute("quit");
    });

    /// <summary>
    /// The friend's avatar in the Head to Head friends list opens its profile, whose block button offers to remove or block
    /// a friend: removed (confirmed), then blocked (confirmed twice) from the same button, then unblocked from it.
    /// </summary>
    public static void RemoveAndBlock() => Starts.Record(() =>
    {
        var other = OpenFriends();
        Shows.Until(() => Things("PlayerView").Any(t => t.Text == other));
        var friendId = FriendsService.Instance.Friends.First(f => f.BasePlayer.DisplayName == other).BasePlayer.UserId;
        var avatar = UnityEngine.Object.FindObjectsOfType<MeldeVex.Client.Assets.Scripts.Components.PlayerProfile.PlayerView>()
            .Where(v => v.GetComponentsInChildren<UILabel>().Any(l => l.name == "_nameLabel" && l.text == other))
            .SelectMany(v => v.GetComponentsInChildren<UIButton>()).First(b => b.name == "_playerButton" && b.isEnabled);
        TouchObject(avatar.gameObject);
        Press("PlayerProfileView", "_blockButton");
        Press("BlockOrRemoveFriendView", "_removeButton");
        Press("AlertView", "_acceptButton");
        Shows.Until(() => !FriendsService.Instance.IsFriend(friendId) && !Things("AlertView").Any());
        Starts.Set("friend", FriendsService.Instance.IsFriend(friendId));
        Press("PlayerProfileView", "_blockButton");
        Press("AlertView", "_acceptButton");
        Shows.Wait(2);
        Press("AlertView", "_acceptButton");
        Shows.Until(() => FriendsService.Instance.IsUserBlocked(friendId));
        Starts.Set("blocked", true);
        Press("PlayerProfileView", "_unblockButton");
        Shows.Until(() => !FriendsService.Instance.IsUserBlocked(friendId));
        Starts.Set("blockedAfterUnblock", FriendsService.Instance.IsUserBlocked(friendId));
        Player.Touches.Execute("quit");
    });

    /// <summary>The challenged player's Head to Head lists the game; its button accepts it and the player plays its turn, which ends the game.</summary>
    public static void AnswerChallenge() => Starts.Record(() =>
    {
        OpenChallenges();
        Press("SocialChallengeEntryView", "_actionButton");
        PlayTurn();
        Results();
        Player.Touches.Execute("quit");
    });

    /// <summary>The challenger's Head to Head lists the game ended; its button shows the results.</summary>
    public static void ChallengeResults() => Starts.Record(() =>
    {
        OpenChallenges();
        Press("SocialChallengeEntryView", "_actionButton");
        Results();
        Player.Touches.Execute("quit");
    });

    /// <summary>Head to Head's HISTORY tab: the labels of the rows it lists.</summary>
    public static void History() => Starts.Record(() =>
    {
        OpenChallenges();
        Press("SocialChallengeMenuView", "HISTORY");
        Shows.Until(() => Things("SocialChallengeEntryView").Any() || Things("PatSaysView").Any());
        Starts.Set("history", string.Join(" ", Things("SocialChallengeEntryView").Where(t => t.Kind != "button" && t.Text != "").Select(t => t.Text)));
        if (Environment.GetEnvironmentVariable("SOCIAL_DELETE") != null)
        {
            Press("SocialChallengeEntryView", "_rightButton");
            Shows.Until(() => !Things("SocialChallengeEntryView").Any());
            Press("PlayerHeaderView", "_backButton");
            Shows.Until(Starts.MapIsOpen);
            Shows.Wait(3);
        }
        Player.Touches.Execute("quit");
    });

    /// <summary>The friend's avatar in the hub's friends list opens its profile, whose chat button opens the phone's chat screen.</summary>
    public static void Chat() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Touch("FRIENDS");
        var other = Environment.GetEnvironmentVariable("SOCIAL_OTHER");
        Starts.RunUntil(() => ListedFriends().Contains(other));
        TouchObject(UnityEngine.Object.FindObjectOfType<SocialFriendsListItemView>().GetComponentsInChildren<UIButton>().First(b => b.name == "_playerButton").gameObject);
        Press("PlayerProfileView", "_chatButton");
        OnChatScreen(() => Player.NativeChat.Recipient == other);
        Player.Touches.Execute("quit");
    });

    /// <summary>The hub's chat entry shows the messages unread; the conversation in its list opens on the phone's chat screen.</summary>
    public static void AnswerChat() => Starts.Record(() =>
    {
        OpenHub();
        var chat = UnityEngine.Object.FindObjectsOfType<SocialLandingButtonView>().Single(v => v.GetComponentsInChildren<UILabel>().Any(l => l.text == "CHAT"));
        Starts.RunUntil(() => chat.GetComponentsInChildren<UILabel>().Any(l => l.name == "_notificationBadge"));
        Starts.Set("unread", chat.GetComponentsInChildren<UILabel>().First(l => l.name == "_notificationBadge").text);
        Starts.Touch("CHAT");
        Press("ChatEntryView", "_button");
        OnChatScreen(() => Player.NativeChat.Lines.Count > 0);
        Player.Touches.Execute("quit");
    });

    /// <summary>
    /// The chat screen, once open with what is awaited: its messages ("shown"); then SOCIAL_CHAT's messages (split at |)
    /// each sent until shown sent or not sent, or the conversation cleared ("clear": what is left, "cleared"); then closed.
    /// </summary>
    private static void OnChatScreen(Func<bool> ready)
    {
        Shows.Until(() => Player.NativeChat.IsOpen && ready());
        Starts.Set("shown", Player.NativeChat.Shown.ToArray());
        var chat = Environment.GetEnvironmentVariable("SOCIAL_CHAT");
        if (chat == "clear")
        {
            Player.Touches.Execute("chat clear");
            Shows.Wait(2);
            Starts.Set("cleared", Player.NativeChat.Shown.ToArray());
        }
        else
            foreach (var message in chat.Split('|'))
            {
                Player.Touches.Execute("chat send " + message);
                Shows.Until(() => Player.NativeChat.Lines.Last().State != "sending");
                Starts.Set("sent", Player.NativeChat.Shown.ToArray());
            }
        Player.Touches.Execute("chat close");
        Shows.Until(() => !Things("ActivityIndicatorView").Any());
    }

    /// <summary>The hub's puzzle maker: a new puzzle in its first category, typed on the board and solved, is saved; its code is shown.</summary>
    public static void MakePuzzle() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Touch("PUZZLE MAKER");
        Press("PuzzleSharePuzzlesMenuView", "_createPuzzleButton");
        Press("PuzzleShareCategoryScrollView", "_backgroundButton");
        Press("PuzzleShareSelectCategoryView", "_nextButton");
        TypeKeys("SOFA");
        Press("KeyboardView", "SOLVE");
        Shows.Until(() => Things("PuzzleShareInviteScreenView").Any(t => t.Object.name == "_sharedPuzzleCode" && t.Text != ""));
        Starts.Set("code", Things("PuzzleShareInviteScreenView").First(t => t.Object.name == "_sharedPuzzleCode").Text);
        // Finished, the puzzle maker lists it in My Puzzles, whose row's button opens its share menu again.
        Press("PuzzleShareInviteScreenView", "_finishButton");
        Press("PuzzleSharePlaylistMyPuzzleEntryView", "_button");
        Shows.Until(() => Things("PuzzleShareInviteScreenView").Any(t => t.Object.name == "_sharedPuzzleCode" && t.Text != ""));
        Starts.Set("shared", Things("PuzzleShareInviteScreenView").First(t => t.Object.name == "_sharedPuzzleCode").Text);
        Player.Touches.Execute("quit");
    });

    /// <summary>
    /// The puzzle maker's find link: the code typed on its keyboard finds the puzzle, saved with PLAY LATER; back in the
    /// puzzle maker its pending row's button plays it (its bonus round: three consonants and a vowel, then the solve); the
    /// vote's thumbs up, shown with the solve; the summary's button completes it. Then it is saved for later again.
    /// </summary>
    public static void FindAndPlayPuzzle() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Touch("PUZZLE MAKER");
        SaveForLater(Environment.GetEnvironmentVariable("SOCIAL_PUZZLE"));
        Press("PuzzleSharePlaylistPendingPuzzleEntryView", "_button");
        Shows.Until(() => Shows.Prompt() == "Choose three consonants" && Shows.On("KeyboardView", "B") != null);
        var answer = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Answer.Where(char.IsLetter).ToList();
        var board = Shows.Board();
        TypeKeys(new string(answer.Where((l, i) => board[i] == "_" && !"AEIOU".Contains(l)).Concat("BDFHMPW".Where(l => !answer.Contains(l))).Distinct().Take(3).ToArray()));
        Press("VowelKeyboardView", "Vowel " + answer.Concat("A").First(l => "AEIOU".Contains(l)));
        Shows.Until(() => Shows.Prompt() == "Solve the puzzle before time runs out!");
        board = Shows.Board();
        TypeKeys(new string(answer.Where((l, i) => board[i] == "_").ToArray()));
        Press("KeyboardView", "SOLVE");
        // The vote's buttons take touches once its view has appeared (its thumbs are wired then), while the solve is shown.
        Shows.Until(() => Shows.On("PuzzleVoteView", "_voteUpButton") != null && Shows.On("PuzzleVoteView", "_voteUpButton").Object.GetComponent<UIButton>().onClick.Count > 0);
        Player.Touches.Click(Shows.On("PuzzleVoteView", "_voteUpButton").Object);
        Shows.Until(() => Things("PatSaysView").Any(t => t.Object.name == "_patSaysLabel") && Shows.On("PuzzleShareShowSummaryView", "_actionButton") != null);
        Starts.Set("summary", Things("PatSaysView").First(t => t.Object.name == "_patSaysLabel").Text);
        Starts.Set("id", MeldeVex.Client.Assets.Scripts.Services.Users.UserService.Instance.DeviceUserDtoId);
        Press("PuzzleShareShowSummaryView", "_actionButton");
        Shows.Until(() => Player.Program.GameState == GameManager.States.PuzzleShareMenu);
        SaveForLater(Environment.GetEnvironmentVariable("SOCIAL_PUZZLE"));
        Player.Touches.Execute("quit");
    });

    /// <summary>The puzzle maker's pending rows, counted once listed; the first is deleted by its swipe's button.</summary>
    public static void DeletePendingPuzzle() => Starts.Record(() =>
    {
        OpenHub();
        Starts.Touch("PUZZLE MAKER");
        Shows.Until(() => Shows.On("PuzzleSharePlaylistScrollView", "_findButton") != null);
        var pending = Things("PuzzleSharePlaylistPendingPuzzleEntryView").Count(t => t.Object.name == "_button");
        Starts.Set("pending", pending);
        if (pending > 0) Press("PuzzleSharePlaylistPendingPuzzleEntryView", "_rightButton");
        Shows.Until(() => !Things("PuzzleSharePlaylistPendingPuzzleEntryView").Any());
        Player.Touches.Execute("quit");
    });

    /// <summary>The puzzle maker's find screen: the code typed on its keyboard finds the puzzle, PLAY LATER saves it; back to the puzzle maker.</summary>
    private static void SaveForLater(string code)
    {
        Press("PuzzleSharePlaylistScrollView", "_findButton");
        TypeKeys(code);
        Press("KeyboardView", "SOLVE");
        Press("PuzzleShareFindPuzzleBoardView", "_playLaterButton");
        Shows.Until(() => Shows.On("PuzzleShareFindPuzzleBoardView", "_playLaterButton") == null);
        Press("PlayerHeaderView", "_backButton");
    }

    /// <summary>Each character on the keyboard's keys (named Key X), a second of game time apart, as the keyboard takes them.</summary>
    private static void TypeKeys(string text)
    {
        foreach (var key in text)
        {
            Shows.Until(() => Shows.On("KeyboardView", "Key " + key) != null);
            var typed = UnityEngine.Time.time;
            Starts.RunUntil(() => UnityEngine.Time.time > typed + 1.05f);
            Player.Touches.Click(Shows.On("KeyboardView", "Key " + key).Object);
        }
    }

    /// <summary>Head to Head's new game, its friends list; the other account's name.</summary>
    private static string OpenFriends()
    {
        OpenChallenges();
        Press("SocialChallengePlayScrollView", "_newGameButton");
        Shows.Until(() => UnityEngine.Object.FindObjectsOfType<RequestSocialChallengeView>().Any(v => v.gameObject.activeInHierarchy));
        var request = UnityEngine.Object.FindObjectOfType<RequestSocialChallengeView>();
        TouchObject(((PurchaseButton)typeof(RequestSocialChallengeView).GetField("_friends", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(request)).Button.gameObject);
        return Environment.GetEnvironmentVariable("SOCIAL_OTHER");
    }

    private static void OpenChallenges()
    {
        Starts.OpenMap();
        Press(null, "Head to Head");
        Shows.Until(() => Shows.On("SocialChallengePlayScrollView", "_newGameButton") != null);
        Shows.Wait(3);
        if (Shows.On("EditPlayerNameView", "_closeButton") != null) Press("EditPlayerNameView", "_closeButton");
    }

    /// <summary>
    /// A turn of a challenge, as a person plays it: with many letters hidden a spin and the consonant the board lacks most
    /// of, else the solve, the missing letters typed; until solved.
    /// </summary>
    private static void PlayTurn()
    {
        while (true)
        {
            Shows.Until(() => Shows.On("SelectView", "SOLVE") != null || TurnOver());
            if (TurnOver()) break;
            var answer = ShowService.Instance.CurrentShow.CurrentRound.Puzzle.Answer.Where(char.IsLetter).ToList();
            var board = Shows.Board();
            var missing = answer.Where((letter, i) => board[i] == "_").ToList();
            if (missing.Count > 15)
            {
                Press("SelectView", "SPIN");
                Shows.Until(() => Shows.Prompt().StartsWith("Guess a letter") && Shows.On("KeyboardView", "B") != null || Shows.On("SelectView", "SOLVE") != null);
                if (!Shows.Prompt().StartsWith("Guess a letter")) continue;
                var consonant = missing.Where(letter => !"AEIOU".Contains(letter)).GroupBy(l => l).OrderByDescending(g => g.Count()).Select(g => g.Key).First();
                Press("KeyboardView", consonant.ToString());
                Shows.Wait(2);
                continue;
            }
            Press("SelectView", "SOLVE");
            Shows.Until(() => Shows.Prompt() == "Solve the puzzle" && Shows.On("KeyboardView", "B") != null);
            Shows.TypeMissing();
        }
    }

    private static bool TurnOver() => UnityEngine.Object.FindObjectsOfType<ShowSummaryView>().Any();

    /// <summary>The game's end as the player is shown it: the winner the server decided, and the summary's labels.</summary>
    private static void Results()
    {
        Shows.Until(() => Things("GotoBonusView").Any() && Things("SocialChallengeShowSummaryView").Count(t => t.Object.name.StartsWith("_totalScoreLabel") && t.Text != "") == 2);
        Shows.Wait(2);
        var names = Things("SummaryPlayerAvatarView").Where(t => t.Object.name == "_playerNameLabel").Select(t => t.Text);
        var totals = Things("SocialChallengeShowSummaryView").Where(t => t.Object.name.StartsWith("_totalScoreLabel")).OrderBy(t => t.Object.name).Select(t => t.Text);
        var shown = names.Zip(totals, (name, total) => new { name, total = int.Parse(new string(total.Where(char.IsDigit).ToArray())) }).OrderBy(p => p.name).ToList();
        Starts.Set("shown", string.Join(", ", shown.Select(p => p.name + " " + p.total)));
        // The highest total's player; a tie has no winner (the game ends it with WinningPlayerId 0).
        var highest = shown.Where(p => p.total == shown.Max(q => q.total)).Select(p => p.name).ToList();
        Starts.Set("highest", highest.Count == 1 ? highest[0] : "Player0");
        Starts.Set("winner", "Player" + SocialChallengeGamesService.Instance.GameListItems.Values.Single().WinningPlayerId);
        Press("GotoBonusView", "_playButton");
        Shows.Until(() => Player.Program.GameState == GameManager.States.SocialChallengeMenu && Shows.On("SocialChallengeMenuView", "HISTORY") != null);
        Shows.Wait(3);
    }

    /// <summary>Touches the button of the view (any view if null) with this text or object name once it is on screen.</summary>
    private static void Press(string view, string name)
    {
        Shows.Until(() => Shows.On(view, name) != null);
        TouchObject(Shows.On(view, name).Object);
    }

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
