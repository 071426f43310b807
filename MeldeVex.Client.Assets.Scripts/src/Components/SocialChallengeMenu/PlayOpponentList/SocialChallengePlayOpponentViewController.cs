/*
 * Shows a scrollable list of possible opponents for a social challenge and starts a turn-based
 * game against the one the player picks. Init chooses one of three sources (in-game friends,
 * Facebook friends or the rematch buddy list). Init must run before the view loads, because
 * ViewDidLoad reads the list type and every entry is recorded in the dictionary Init creates. Each
 * source fills the list through a RefreshPlayerChildren overload, which builds one entry per new
 * user id and then repositions the table. Navigation happens only through the PopViewController,
 * GoToRequestSocialChallenge and GoToFacebookFriends events, so the owner decides where each one
 * leads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Friends;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Client.Services;
using TorneVik.Common;
using StartContext = TorneVik.Common.StartContext;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
    public class SocialChallengePlayOpponentViewController : ViewController, IStackViewController
    {
        public event EventHandler<PopViewControllerEventArgs> PopViewController;
        public event EventHandler GoToRequestSocialChallenge;
        public event EventHandler GoToFacebookFriends;

        public enum OpponentListType
        {
            Friends,
            Facebook,
            Rematch
        }

        /// <summary>
        /// Set only by Init and read by the header text, the load path and the analytics context
        /// used when a game is created.
        /// </summary>
        private OpponentListType OpponentType { get; set; }

        /// <summary>
        /// Entry controllers keyed by UserId. The dictionary lasts for the life of the controller,
        /// so later refreshes add only users not yet shown and skip existing ones.
        /// </summary>
        private Dictionary<int, SocialChallengePlayOpponentEntryViewController> PlayOpponentEntryViewControllers { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            HeaderConfig headerConfig = HeaderConfig.Collapsed();
            return new NavigationHeaderStateRequest(headerConfig, true);
        }

        public void Init(OpponentListType opponentListType)
        {
            OpponentType = opponentListType;
            PlayOpponentEntryViewControllers = new Dictionary<int, SocialChallengePlayOpponentEntryViewController>();
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            view.Init();

            // Any value outside the three known list types is handed to WoFDebug.ThrowException.
            switch (OpponentType)
            {
                case OpponentListType.Friends:
                    view.HeaderText = "FRIENDS";
                    break;
                case OpponentListType.Facebook:
                    view.HeaderText = "FACEBOOK FRIENDS";
                    break;
                case OpponentListType.Rematch:
                    view.HeaderText = "REMATCH";
                    break;
                default:
                    WoFDebug.ThrowException("OpponentType not supported!");
                    break;
            }
        }

        protected override void ViewWillAppear()
        {
            // This can run on every appearance. Entries persist in the dictionary, so a later pass
            // adds only users who were not listed before.
            if (OpponentType == OpponentListType.Friends)
            {
                PopulateFriends();
            }
            else if (OpponentType == OpponentListType.Facebook)
            {
                bool hasFacebookFriendsPermission = Singleton<FacebookService>.Instance.HasFacebookFriendsPermission;
                if (hasFacebookFriendsPermission)
                {
                    LoadFacebookFriends();
                }
                else
                {
                    // The connect context is recorded before the prompt so analytics can attribute
                    // any Facebook connect that results to this screen.
                    Singleton<AnalyticsService>.Instance.LastFacebookConnectContext = ConnectionInfo.FacebookConnectContext.SocialChallenge;
                    Singleton<FacebookService>.Instance.PromptForReadFriendsPermission((success) =>
                    {
                        if (success)
                        {
                            LoadFacebookFriends();
                        }
                        else
                        {
                            // If the player refuses the friends permission there is nothing to
                            // list, so the screen pops back to the challenge request screen.
                            GoBack();
                        }
                    });
                }

                // Cached Facebook friends are shown at once, even while a fetch or permission
                // prompt is still pending. The results that arrive later go through the same
                // UserId check, so they do not add duplicate rows.
                RefreshPlayerChildren(Singleton<FacebookService>.Instance.FacebookFriends);
            }
            else
            {
                LoadRematchFriends();
                // The cached buddy list is drawn right away, and LoadRematchFriends adds anyone
                // new when its refresh callback returns.
                RefreshPlayerChildren(Singleton<SocialService>.Instance.BuddyList);
            }
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            // Handlers are added here and removed in ViewWillDisappear. Keeping them paired stops
            // a screen that appears more than once from handling a single press several times.
            view.BackButtonPressed += BackButtonPressedHandler;
            view.InviteFriendsPressed += InviteFriendsPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.InviteFriendsPressed -= InviteFriendsPressedHandler;
        }

        private void PopulateFriends()
        {
            // The Facebook shortcut row is added before any friend rows, and it is added even when
            // the friends list is null.
            AddFacebookFriendsEntry();
            var friends = Singleton<FriendsService>.Instance.Friends;
            if (friends != null)
            {
                var basePlayers = friends.Select((friend) => friend.BasePlayer).ToList();
                RefreshPlayerChildren(basePlayers);
            }
        }

        private void LoadFacebookFriends()
        {
            // A fetch and a loading indicator happen only when the cache is null or empty.
            // Otherwise the cached list is used directly, with no error.
            if (Singleton<FacebookService>.Instance.FacebookFriends.IsNullOrEmpty())
            {
                Singleton<UIService>.Instance.ShowActivityIndicator("Finding Facebook Friends");

                Singleton<FacebookService>.Instance.GetFacebookFriends((friends, error) =>
                {
                    // The indicator is hidden before the result is handled, so it is cleared
                    // whether the fetch succeeded or failed.
                    Singleton<UIService>.Instance.HideActivityIndicator();
                    SetupFacebookFriendList(friends, error);
                });
            }
            else
            {
                SetupFacebookFriendList(Singleton<FacebookService>.Instance.FacebookFriends);
            }
        }

        private void SetupFacebookFriendList(List<FacebookFriend> friends, Error error = null)
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            if (!friends.IsNullOrEmpty())
                AddInviteFriendEntry();
            // The "no friends" container depends only on the list. With an empty list and an
            // error, it is shown and the failure event is raised as well.
            view.ShowNoFriendsContainer = friends.IsNullOrEmpty();

            if (error != null)
            {
                // On error the friend rows are not refreshed, and the failure goes out as a domain
                // event rather than a direct alert.
                DomainEvents.Raise(new NetworkRequestFailEvent(error));
            }
            else
            {
                RefreshPlayerChildren(friends);
             }
        }

        private void LoadRematchFriends()
        {
            // The flag is captured by the callback so that the indicator is hidden only if this
            // call showed it. When cached buddies exist, the refresh runs without one.
            bool isIndicatorShown = false;
            if (Singleton<SocialService>.Instance.BuddyList.IsNullOrEmpty())
            {
                isIndicatorShown = true;
                Singleton<UIService>.Instance.ShowActivityIndicator("Finding Friends");
            }

            Singleton<SocialService>.Instance.RefreshBuddyList((basePlayer, error) =>
            {
                if (isIndicatorShown)
                {
                    Singleton<UIService>.Instance.HideActivityIndicator();
                }

                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    // The list is marked empty both on a network error and when the refresh
                    // returns no players.
                    GetView<SocialChallengePlayOpponentView>().RematchListEmpty = true;
                }
                else
                {
                    if (!basePlayer.IsNullOrEmpty())
                    {
                        RefreshPlayerChildren(basePlayer);
                    }
                    else
                    {
                        GetView<SocialChallengePlayOpponentView>().RematchListEmpty = true;
                    }
                }
            });
        }

        private void RefreshPlayerChildren(List<BasePlayer> players)
        {
            var view = GetView<SocialChallengePlayOpponentView>();

            // Sorts the caller's list in place, ascending by PlayerType. Entries are created in
            // that order, so player types that compare lower are added first.
            players.Sort((x, y) => x.PlayerType.CompareTo(y.PlayerType));
            foreach (var player in players)
            {
                CreatePlayer(player);
            }

            view.RepositionTable();
        }

        private void RefreshPlayerChildren(List<FacebookFriend> facebookFriends)
        {
            if (facebookFriends.IsNullOrEmpty())
                return;

            var view = GetView<SocialChallengePlayOpponentView>();

            //  Get only the players we're interested in
            IEnumerable<BasePlayer> players = facebookFriends.Select(x => x.Player);
            foreach (var player in players)
            {
                CreatePlayer(player);
            }
            view.RepositionTable();
        }

        private void CreatePlayer(BasePlayer player)
        {
            // A null player is skipped, which covers Facebook friends without a linked Player, and
            // so is any user id that already has an entry.
            if (player != null && !PlayOpponentEntryViewControllers.ContainsKey(player.UserId))
            {
                var playerEntryViewController = ChallengeEntryFactory(player);
                PlayOpponentEntryViewControllers[player.UserId] = playerEntryViewController;
            }
        }

        private void AddInviteFriendEntry()
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            var entryViewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengePlayOpponentInviteEntryViewController>(null);
            // The invite row and the view's own invite button share one handler, so both start the
            // same Facebook invite flow.
            entryViewController.InviteFriendRequested += InviteFriendsPressedHandler;
            entryViewController.ResetTransformToNewParent(view.ScrollTable.transform);
            entryViewController.Init(view.ScrollView.transform);
            // Names beginning "00:" compare before the "10:" names that player entries get.
            entryViewController.gameObject.name = "00:InviteEntryViewController";
            AddChild(entryViewController, entryViewController.transform);
        }

        private void AddFacebookFriendsEntry()
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            var entryViewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengePlayOpponentFacebookEntryViewController>(null);
            entryViewController.ActionButtonPressed += FacebookFriendsPressedHandler;
            entryViewController.ResetTransformToNewParent(view.ScrollTable.transform);
            entryViewController.Init(view.ScrollView.transform);
            entryViewController.gameObject.name = "00:FacebookEntryViewController";
            AddChild(entryViewController, entryViewController.transform);
        }

        private SocialChallengePlayOpponentEntryViewController ChallengeEntryFactory(BasePlayer player)
        {
            var view = GetView<SocialChallengePlayOpponentView>();
            var entryViewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengePlayOpponentEntryViewController>(null);
            entryViewController.ResetTransformToNewParent(view.ScrollTable.transform);
            // Each entry calls back with its player through PlayButtonPressedHandler, which
            // creates the game.
            entryViewController.Init(player, view.ScrollView.transform, PlayButtonPressedHandler);
            entryViewController.gameObject.name = "10:" + player.SafeDisplayName() + "_OpponentViewController";
            AddChild(entryViewController, entryViewController.transform);
            return entryViewController;
        }

        private void GoBack()
        {
            // The request to go to the challenge request screen travels inside the pop arguments
            // as a callback instead of being raised directly.
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(() =>
            {
                GoToRequestSocialChallenge.InvokeIfNotNull(this);
            }));
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            GoBack();
        }

        private void InviteFriendsPressedHandler(object sender, EventArgs args)
        {
            Singleton<SocialChallengeGamesService>.Instance.FacebookInviteAndStartPhantomGame();
        }

        private void FacebookFriendsPressedHandler(object sender, EventArgs args)
        {
            GoToFacebookFriends.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The server request always uses the Friend start context; only the analytics context
        /// tells Facebook apart from the other lists.
        /// </summary>
        private void PlayButtonPressedHandler(BasePlayer player)
        {
            TurnBasedGameCreateRequest gameRequest = new TurnBasedGameCreateRequest
            {
                StartContext = StartContext.Friend,
                OpponentUserId = player.UserId
            };
            // Friends and Rematch both map to the Invite analytics context, and only the Facebook
            // list is reported differently.
            AnalyticsStartContext startContext = OpponentType == OpponentListType.Facebook ? AnalyticsStartContext.Facebook : AnalyticsStartContext.Invite;

            Singleton<UIService>.Instance.ShowActivityIndicator("Preparing Show Set");
            // The indicator is hidden whatever the result. A null game leaves the player on this
            // list. A real game pops this screen and passes CreateSocialChallengeShow as the pop
            // callback.
            Singleton<SocialChallengeGamesService>.Instance.CreateGame(gameRequest, startContext, (game) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();
                if (game != null)
                {
                    var args = new PopViewControllerEventArgs(() =>
                    {
                        GameManager.Instance.CreateSocialChallengeShow(game);
                    });
                    PopViewController.InvokeIfNotNull(this, args);
                }
            });
        }
    }
}
