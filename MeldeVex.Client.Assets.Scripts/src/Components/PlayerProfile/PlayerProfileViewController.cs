/*
 * Shows a player's profile screen, either for the device's own user or for another player, and
 * keeps it up to date while it is visible. ViewDidLoad builds child controllers for the avatar,
 * three expandable stat sections, the player-id section and a loading animation, then calls
 * UpdateProfileView. UpdateProfileView blocks input, clears the sections and starts five network
 * loads through GetUserInfo. When they report back, ConfigureProfileView fills the header, rank
 * labels, social buttons and sections from the stored responses; on an error the profile is closed
 * instead. ViewDidAppear and ViewWillDisappear pair the subscriptions to view buttons and domain
 * events, and the Handle methods patch parts of the screen in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.ConnectionInfo;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PlayerProfileInfo;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.SocialSuiteInfo;
using OpenContext = MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PlayerProfileInfo.OpenContext;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Chat;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    /// <summary>
    /// Registered with DomainEvents only between ViewDidAppear and ViewWillDisappear, so the Handle
    /// methods below run only while the profile is on screen.
    /// </summary>
    public class PlayerProfileViewController : ViewController, IDomainEventHandler<MessagesReceivedEvent>,
        IDomainEventHandler<MarkMessagesAsReadEvent>, IDomainEventHandler<UserInfoUpdatedEvent>,
        IDomainEventHandler<EquippedVanityItemsEvent>, IDomainEventHandler<UserAvatarChangedEvent>,
        IDomainEventHandler<BlockListUpdatedEvent>
    {
        #region Properties

        // Init
        private int CurrentUserId { get; set; }
        /// <summary>
        /// Read by IsChatEnabled. For a non-friend who is neither local nor blocked, this flag
        /// alone decides whether the Chat button is shown. It is set by Init and by ChangeUser.
        /// </summary>
        public bool AllowChat { get; set; }

        // Profile data
        private GetPlayerProfileResponse CurrentPlayerProfile { get; set; }
        /// <summary>
        /// Stored as the service returned it, without a null check, and handed to the frames
        /// section as is.
        /// </summary>
        private Dictionary<VanityFrame, DateTime> OwnedFrames { get; set; }
        /// <summary>
        /// Loaded only for other players. For the local player GetFriendsList leaves it unchanged,
        /// and ConfigureProfileView does not read it then.
        /// </summary>
        private List<SocialFriend> PlayerFriends { get; set; }
        /// <summary>
        /// May be null. ConfigureWorldTourRankView reads GlobalRank through a null-conditional and
        /// drops the rank number when it is missing.
        /// </summary>
        private WorldTourLeaguePlayerStatusResponse WorldTourLeaguePlayerStatus { get; set; }

        // Sub scene controllers
        private Dictionary<OtherPlayerProfileButtonType, ButtonState> SocialButtonsSet { get; set; }
        /// <summary>
        /// Set by UpdateFriendStatus. It must be set before ConfigureButtons runs, because the chat
        /// and add-friend button states read it.
        /// </summary>
        private bool IsFriend { get; set; }
        private PlayerViewController PlayerViewController { get; set; }
        private AvatarsScrollViewController AvatarSelectionViewController { get; set; }
        /// <summary>
        /// Keyed by section type as built in ViewDidLoad: Stats, Friends and RecentFrames. It is
        /// emptied in ViewWillDisappear. ConfigureProfileView indexes the Stats and Friends entries
        /// directly.
        /// </summary>
        private Dictionary<ProfileSectionType, ExpandableContainerViewController> SectionContainersVCs { get; set; }
        private UserStatsSectionContentViewController UserStatsSectionContentVC { get; set; }
        private VanityFramesSectionContentViewController VanityFramesSectionContentVC { get; set; }
        private FriendsSectionContentViewController FriendsSectionContentVC { get; set; }
        private SharePlayerIdSectionViewController SharePlayerIdSectionVC { get; set; }
        private LoadingAnimationViewController LoadingAnimationVC { get; set; }
        private InputBlockerViewController InputBlockerVC { get; set; }

        // Misc
        private bool ReadyToShowPlayerHeader { get; set; }
        /// <summary>
        /// Set by ChangeUser when the switch involves the local player. In that case the Friends
        /// and player-id sections change visibility, so resetting the containers is delayed one
        /// frame.
        /// </summary>
        private bool SectionsVisibilityHasChanged { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        /// <summary>
        /// Set only by Init, and kept unchanged by ChangeUser. It is read only when sending a
        /// friend request, through OpenContextToFriendRequestOrigin.
        /// </summary>
        private OpenContext ProfileOpenContext { get; set; }

        #endregion

        #region Setup

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // Stays hidden until ShownMinimizedPlayerHeader sets ReadyToShowPlayerHeader during
            // the first UpdateProfileView. After that, every query returns minimized.
            var config = ReadyToShowPlayerHeader ? HeaderConfig.Minimized() : HeaderConfig.Hidden();
            return new NavigationHeaderStateRequest(config, false); //always instant
        }

        /// <summary>
        /// Should run before ViewDidLoad, because ViewDidLoad calls UpdateProfileView at once, and
        /// that loads data for CurrentUserId.
        /// </summary>
        public void Init(int userId, bool allowChat, OpenContext openContext)
        {
            CurrentUserId = userId;
            AllowChat = allowChat;
            ProfileOpenContext = openContext;
        }

        /// <summary>
        /// Reuses the open screen for another player instead of building a new one. Example: with
        /// device user 7, switching from player 42 to 7 sets the flag true, because the new id is
        /// local. Switching from 42 to 55 leaves it false.
        /// </summary>
        public void ChangeUser(int newUserId, bool allowChat)
        {
            SectionsVisibilityHasChanged = (CurrentUserId == UserService.Instance.DeviceUserDtoId) ||
                                           (newUserId == UserService.Instance.DeviceUserDtoId);

            CurrentUserId = newUserId;
            AllowChat = allowChat;

            UpdateProfileView();
        }

        /// <summary>
        /// Reloads every data source and rebuilds the screen for CurrentUserId. Input stays blocked
        /// and the spinner stays visible until GetUserInfo completes. On an error the profile
        /// closes; otherwise ConfigureProfileView fills the screen.
        /// </summary>
        private void UpdateProfileView()
        {
            var contentView = GetView<PlayerProfileView>();
            // Guards calls that arrive after the view was destroyed, for example from ChangeUser
            // or UnblockButtonPressedHandler.
            if (contentView.IsInvalidOrDestroyed())
            {
                return;
            }

            // The loading state is set before any request starts, and the screen elements stay
            // disabled until ConfigureProfileView re-enables them one frame after filling the
            // view.
            SetLoadingAnimation(true);
            EnableScreenElements(false);

            // Clear data
            UserStatsSectionContentVC.ClearContent();
            FriendsSectionContentVC.ClearContent();
            VanityFramesSectionContentVC.ClearContent();

            GetUserInfo(error =>
            {
                SetLoadingAnimation(false);
                if (error != null)
                {
                    WoFDebug.LogError(error.Message);
                    AlertService.Instance.AlertGenericNetworkError(error);
                    // Close screen
                    PlayerProfileManager.Instance.ClosePlayerProfile();
                    return;
                }

                ConfigureProfileView();
            });

            // The header switches to minimized right away, without waiting for the network
            // responses.
            ShownMinimizedPlayerHeader();
        }

        /// <summary>
        /// Starts all five loads together. Each Get* method receives one callback from the
        /// collector and stores its result in a property before invoking that callback.
        /// </summary>
        private void GetUserInfo(Action<Error> onComplete)
        {
            var callbackCollector = new CoEx.CallbackCollector();
            GetPlayerProfile(callbackCollector.AddNetworkCallback());
            GetVanityFrames(callbackCollector.AddNetworkCallback());
            GetFriendsList(callbackCollector.AddNetworkCallback());
            GetWorldTourLeaderboardsRank(callbackCollector.AddNetworkCallback());
            GetSocialRanksInfo(callbackCollector.AddNetworkCallback());
            // SetReady registers the final handler, which receives whatever error the collector
            // reports for the batch.
            callbackCollector.SetReady(error => onComplete.SafeCall(error));
        }


        /// <summary>
        /// The response is stored even when an error comes back. CurrentPlayerProfile can therefore
        /// be null, which ConfigureProfileView checks before use.
        /// </summary>
        private void GetPlayerProfile(Action<Error> onComplete)
        {
            PlayerProfileService.Instance.GetPlayerProfile(CurrentUserId, (playerProfile, error) =>
            {
                CurrentPlayerProfile = playerProfile;
                onComplete.SafeCall(error);
            });
        }

        private void GetVanityFrames(Action<Error> onComplete)
        {
            PlayerProfileService.Instance.GetOwnedVanityItems(CurrentUserId, (ownedFrames, error) =>
            {
                OwnedFrames = ownedFrames;
                onComplete.SafeCall(error);
            });
        }

        private void GetFriendsList(Action<Error> onComplete)
        {
            // The local player's friends section is hidden, so no request is made and the
            // collector is told of success at once.
            if (!IsCurrentPlayerLocal)
            {
                FriendsService.Instance.GetFriendList(CurrentUserId, (friendList, error) =>
                {
                    // A null list becomes an empty one, so the friends section always receives a
                    // list object.
                    PlayerFriends = friendList != null ? friendList.Friends : new List<SocialFriend>();
                    onComplete.SafeCall(error);
                });
            }
            else
            {
                onComplete.SafeCall(null);
            }
        }

        private void GetWorldTourLeaderboardsRank(Action<Error> onComplete)
        {
            WorldTourLeaderboardsService.Instance.GetWorldTourLeaderboardPlayerStatus(
                CurrentUserId,
                (playerStatus, error) =>
                {
                    WorldTourLeaguePlayerStatus = playerStatus;
                    // The request's error is not forwarded: the collector always receives null
                    // here. As a result, this load alone never makes GetUserInfo report a failure.
                    onComplete.SafeCall(null);
                }
            );
        }

        /// <summary>
        /// The social rank data lives in a service-level cache rather than on this controller. An
        /// update is requested only when nothing is cached. Either way, the collector is told of
        /// success.
        /// </summary>
        private void GetSocialRanksInfo(Action<Error> onComplete)
        {
            if (SocialChallengeLeaderboardsService.Instance.LocalCachedMetaGameStatusResponse == null)
            {
                // We have no rank for the player, so try and get the it
                SocialChallengeLeaderboardsService.Instance.Update(false, () => { onComplete.SafeCall(null); });
            }
            else
            {
                onComplete.SafeCall(null);
            }
        }

        #endregion

        #region Uiviewcontroller

        /// <summary>
        /// The order matters here. The section controllers must exist before UpdateProfileView, at
        /// the end, clears their content.
        /// </summary>
        protected override void ViewDidLoad()
        {
            var view = GetView<PlayerProfileView>();
            WoFDebug.Assert(view != null, "PlayerProfile view is null");
            AddViewControllerPanel(UISettings.BaseDepths.PlayerProfileDepths.PlayerProfilePanelDepth);
            view.Init(ControllerPanel);

            // Player 
            PlayerViewController = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerTransform);
            PlayerViewController.BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.PlayerViewDepth;
            PlayerViewController.DeferRemovalUntilParentDidDisappear = true;

            // Player stat container sections
            SectionContainersVCs = new Dictionary<ProfileSectionType, ExpandableContainerViewController>();
            // Each AddSectionViewController call registers a container under its section type. A
            // repeated type would make Dictionary.Add throw.
            UserStatsSectionContentVC = AddSectionViewController<UserStatsSectionContentViewController>(ProfileSectionType.Stats);
            FriendsSectionContentVC =
                AddSectionViewController<FriendsSectionContentViewController>(ProfileSectionType.Friends);
            VanityFramesSectionContentVC =
                AddSectionViewController<VanityFramesSectionContentViewController>(ProfileSectionType.RecentFrames);
            SharePlayerIdSectionVC =
                this.InstantiateChildUiViewController<SharePlayerIdSectionViewController>(view.ContentTransform);
            // Shares this controller's depth, while the loading animation is placed one depth
            // higher so the spinner draws above the content.
            SharePlayerIdSectionVC.BaseDepth = BaseDepth;

            LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(ControllerPanel.transform, false);
            LoadingAnimationVC.BaseDepth = BaseDepth + 1;

            // Loading starts as soon as the children exist, not when the view appears.
            UpdateProfileView();
        }

        /// <summary>
        /// Builds one expandable section. A container is created under the scroll content, then the
        /// typed content controller is created inside the container's ContentRoot. The container's
        /// minimize event scrolls back to it, and the content's resize event triggers a relayout.
        /// </summary>
        private T AddSectionViewController<T>(ProfileSectionType type) where T : ProfileSectionContentViewControllerBase
        {
            var contentView = GetView<PlayerProfileView>();

            var containerVC =
                this.InstantiateChildUiViewController<ExpandableContainerViewController>(contentView.ContentTransform);
            containerVC.ContentMinimized += SectionContentMinimizedHandler;
            // Registered before its content exists, so the dictionary entry and the container
            // always belong to the same type.
            SectionContainersVCs.Add(type, containerVC);

            var contentVC = this.InstantiateChildUiViewController<T>(containerVC.ContentRoot);
            // Init runs before SectionType is assigned. The container is initialised last, with
            // content that is already fully set up.
            contentVC.Init();
            contentVC.SectionType = type;
            contentVC.ContentResized += SectionContentResizedHandler;
            containerVC.Init(contentVC);

            return contentVC;
        }

        /// <summary>
        /// Null is ignored, so this can be called for a section that is already gone. It detaches
        /// the resize handler before removing the child.
        /// </summary>
        private void RemoveSectionViewController(ProfileSectionContentViewControllerBase sectionVC)
        {
            if (sectionVC != null)
            {
                sectionVC.ContentResized -= SectionContentResizedHandler;
                RemoveChild(sectionVC);
            }
        }

        /// <summary>
        /// Every subscription made here has a matching removal in ViewWillDisappear. Adding a
        /// handler here means adding its removal there as well.
        /// </summary>
        protected override void ViewDidAppear()
        {
            DomainEvents.RegisterDomainEventHandler(this);
            var view = GetView<PlayerProfileView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.EditAvatarButtonPressed += EditAvatarButtonPressedHandler;
            view.EditNameButtonPressed += EditNameButtonPressedHandler;
            view.BlockButtonPressed += BlockButtonPressedHandler;
            view.UnblockButtonPressed += UnblockButtonPressedHandler;
            view.ChallengeButtonPressed += ChallengeButtonPressedHandler;
            view.ChatButtonPressed += ChatButtonPressedHandler;
            view.AddFriendButtonPressed += AddFriendButtonPressedHandler;

            // The section controllers are set to null in ViewWillDisappear, hence these checks.
            if (FriendsSectionContentVC != null)
            {
                FriendsSectionContentVC.ActionButtonPressed += ViewAllFriendsButtonPressedHandler;
            }

            if (VanityFramesSectionContentVC != null)
            {
                VanityFramesSectionContentVC.ActionButtonPressed += ViewAllFramesButtonPressedHandler;
            }
        }

        /// <summary>
        /// Unregisters from domain events and detaches the view handlers first. Then it removes the
        /// three sections and nulls their references, closes any open avatar picker without
        /// animation, and finally detaches and clears the containers.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
            var view = GetView<PlayerProfileView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.EditAvatarButtonPressed -= EditAvatarButtonPressedHandler;
            view.EditNameButtonPressed -= EditNameButtonPressedHandler;
            view.BlockButtonPressed -= BlockButtonPressedHandler;
            view.UnblockButtonPressed -= UnblockButtonPressedHandler;
            view.ChallengeButtonPressed -= ChallengeButtonPressedHandler;
            view.ChatButtonPressed -= ChatButtonPressedHandler;
            view.AddFriendButtonPressed -= AddFriendButtonPressedHandler;

            // Clear sections
            RemoveSectionViewController(UserStatsSectionContentVC);
            UserStatsSectionContentVC = null;
            if (VanityFramesSectionContentVC != null)
            {
                VanityFramesSectionContentVC.ActionButtonPressed -= ViewAllFramesButtonPressedHandler;
                RemoveSectionViewController(VanityFramesSectionContentVC);
                VanityFramesSectionContentVC = null;
            }

            if (FriendsSectionContentVC != null)
            {
                FriendsSectionContentVC.ActionButtonPressed -= ViewAllFriendsButtonPressedHandler;
                RemoveSectionViewController(FriendsSectionContentVC);
                FriendsSectionContentVC = null;
            }

            // Passing false restores the avatar and stats instantly, since the screen is leaving.
            FinalizeAvatarSelection(false);

            // The containers themselves are not removed here, only their minimize subscriptions,
            // before the dictionary is emptied.
            foreach (var containerVC in SectionContainersVCs.Values)
            {
                containerVC.ContentMinimized -= SectionContentMinimizedHandler;
            }
            SectionContainersVCs.Clear();
        }

        #endregion

        #region Utility

        /// <summary>
        /// The social buttons exist only for other players. Each call rebuilds the state map from
        /// all-hidden defaults and lets the Configure* helpers overwrite entries. The block state
        /// goes directly to the view, and the finished map is passed to the view afterwards.
        /// </summary>
        private void ConfigureButtons()
        {
            if (IsCurrentPlayerLocal)
            {
                return;
            }

            SocialButtonsSet = new Dictionary<OtherPlayerProfileButtonType, ButtonState>
            {
                {OtherPlayerProfileButtonType.AddFriend, ButtonState.Hidden},
                {OtherPlayerProfileButtonType.Challenge, ButtonState.Hidden},
                {OtherPlayerProfileButtonType.Chat, ButtonState.Hidden}
            };
            // The block flag is set on the view directly, while the other three helpers write into
            // SocialButtonsSet.
            ConfigureBlockButton();
            ConfigureChallengeButton();
            ConfigureChatButton();
            ConfigureAddFriendButton();

            GetView<PlayerProfileView>().ConfigureOtherPlayerProfileButtons(SocialButtonsSet);
        }

        private void ConfigureBlockButton()
        {
            var view = GetView<PlayerProfileView>();
            view.IsUserBlocked = IsCurrentPlayerBlocked;
        }

        /// <summary>
        /// A blocked player never gets the challenge button. Otherwise it is enabled while the
        /// friend game is accessible, and shown disabled when it is not.
        /// </summary>
        private void ConfigureChallengeButton()
        {
            var currentButtonState = ButtonState.Hidden;
            if (IsCurrentPlayerBlocked)
            {
                currentButtonState = ButtonState.Hidden;
            }
            else if (SocialChallengeGamesService.Instance.IsFriendGameAccessible)
            {
                currentButtonState = ButtonState.Enabled;
            }
            else
            {
                currentButtonState = ButtonState.Disabled;
            }
            SocialButtonsSet[OtherPlayerProfileButtonType.Challenge] = currentButtonState;
        }

        /// <summary>
        /// A friend always gets chat, even when blocked or when AllowChat is false, because the
        /// left side short-circuits. Example: not a friend, not local, not blocked, AllowChat true
        /// gives true; the same case with AllowChat false gives false.
        /// </summary>
        private bool IsChatEnabled
        {
            get
            {
                return IsFriend || (!IsCurrentPlayerLocal && !IsCurrentPlayerBlocked && AllowChat);
            }
        }

        /// <summary>
        /// The unread-count badge is refreshed only when chat is enabled.
        /// </summary>
        private void ConfigureChatButton()
        {
            SocialButtonsSet[OtherPlayerProfileButtonType.Chat] = IsChatEnabled ? ButtonState.Enabled : ButtonState.Hidden;
            if (IsChatEnabled)
            {
                UpdateChatNotificationBadge();
            }
        }

        /// <summary>
        /// Hidden for friends and blocked players. Disabled while the profile's FriendRequestStatus
        /// is Pending. Enabled in every other case, including when FriendRequestStatus has no
        /// value.
        /// </summary>
        private void ConfigureAddFriendButton()
        {
            ButtonState newState;

            if (IsFriend || IsCurrentPlayerBlocked)
            {
                newState = ButtonState.Hidden;
            }
            else if (CurrentPlayerProfile.FriendRequestStatus.HasValue &&
                     CurrentPlayerProfile.FriendRequestStatus.Value.EqualsAny(FriendRequestStatus.Pending))
            {
                newState = ButtonState.Disabled;
            }
            else
            {
                newState = ButtonState.Enabled;
            }
            SocialButtonsSet[OtherPlayerProfileButtonType.AddFriend] = newState;
        }

        /// <summary>
        /// The unread count comes from the chat service for the player shown, not from the profile
        /// response.
        /// </summary>
        private void UpdateChatNotificationBadge()
        {
            var unreadCount = ChatService.Instance.GetUnreadMessageCount(CurrentUserId);
            var view = GetView<PlayerProfileView>();

            view.UpdateChatNotificationBadge(unreadCount, true);
        }

        /// <summary>
        /// Runs only after GetUserInfo succeeds, and fills the screen from the stored responses.
        /// UpdateFriendStatus sets IsFriend before the buttons read it. The sections are filled and
        /// the view repositioned before it scrolls to the Stats container.
        /// </summary>
        private void ConfigureProfileView()
        {
            var view = GetView<PlayerProfileView>();

            // Header profile setup
            if (CurrentPlayerProfile == null || CurrentPlayerProfile.Player == null)
            {
                // Returning here skips the final enabling step, so the screen elements stay
                // disabled. Input blocking was already released in UpdateProfileView.
                WoFDebug.LogError("Cannot open player profile because CurrentPlayer is null");
                return;
            }
            view.SetIsUser(IsCurrentPlayerLocal);
            // For the local user, a custom name from the user service wins over the profile's
            // name. Otherwise the profile's truncated name is shown.
            view.DisplayName = !IsCurrentPlayerLocal
                ? CurrentPlayerProfile.Player.TruncatedDisplayName()
                : (UserService.Instance.User.HasCustomName
                    ? UserService.Instance.User.GetDisplayName()
                    : CurrentPlayerProfile.Player.TruncatedDisplayName());
            // The local user's level comes from the achievement service rather than from the
            // profile response.
            view.PlayerLevel = IsCurrentPlayerLocal
                ? AchievementService.Instance.AchievementData.Level
                : CurrentPlayerProfile.Player.Level;
            view.UserId = CurrentPlayerProfile.Player.UserId.ToString();
            ConfigureSocialRankView();
            ConfigureWorldTourRankView();

            UpdateFriendStatus();

            // The local avatar texture is applied only when the user service has one; otherwise no
            // texture is assigned here.
            if (IsCurrentPlayerLocal && UserService.Instance.UserAvatar != null)
            {
                PlayerViewController.AvatarTexture = UserService.Instance.UserAvatar;
            }

            // Action buttons
            ConfigureButtons();

            // Always passes OpenContext.MainMenu here, whatever ProfileOpenContext holds.
            PlayerViewController.Init(CurrentPlayerProfile.Player, false, null, false, OpenContext.MainMenu);

            // Sections content
            ConfigureProfileSections();
            view.Reposition();
            // Starts the scroll at the top of the Stats section.
            view.ScrollToTarget(SectionContainersVCs[ProfileSectionType.Stats].ContainerTopTransform);

            // We don't want to show the interactible parts of profile until we're open
            CoEx.WaitAndCallback(this, 1, () => EnableScreenElements(true));
        }

        /// <summary>
        /// Looks up the head-to-head rank only when the service holds a cached meta-game response.
        /// The locked text is used when there is no rank, an empty title, or a level under the
        /// unlock level. Example: with an unlock level of 10, a level-9 player shows the locked
        /// text even if a titled rank exists.
        /// </summary>
        private void ConfigureSocialRankView()
        {
            var view = GetView<PlayerProfileView>();
            SocialChallengeLeaderboardRank rank = null;
            if (SocialChallengeLeaderboardsService.Instance.LocalCachedMetaGameStatusResponse != null)
            {
                rank = SocialChallengeLeaderboardsService.Instance.GetRank(CurrentPlayerProfile.Player);
            }
            if (rank == null || String.IsNullOrEmpty(rank.Title) ||
                CurrentPlayerProfile.Player.Level < GameConfigurations.SocialChallenge.UnlockLevel)
            {
                // The local user sees the unlock level. Other players get a fixed no-rank message.
                view.SocialChallengeRank = IsCurrentPlayerLocal
                    ? string.Format("Unlock at Level {0}", GameConfigurations.SocialChallenge.UnlockLevel)
                    : "Player has no Head to Head rank";
                view.SetLockedSocialRankIconActive(true);
            }
            else
            {
                view.SocialChallengeRank = String.Format("{0} - Rank {1}", rank.Title, rank.DisplayRank);
                // The texture arrives asynchronously, so the view is checked again before the
                // texture is assigned.
                VanityAssetHelper.Instance.GetRankTexture(rank, texture =>
                {
                    if (!view.IsInvalidOrDestroyed())
                    {
                        view.SocialChallengeRankTexture = texture;
                    }
                });
            }
        }

        /// <summary>
        /// The badge decides the icon: with a badge, the sprite name is derived from its image URI;
        /// without one, the locked icon is shown. The text checks the level gate first, and only
        /// for the local user. Example: a local user below the gate reads "Unlock at Level N" even
        /// if a badge exists, while another player with badge "Gold" and global rank 12 reads "Gold
        /// - Rank 12".
        /// </summary>
        private void ConfigureWorldTourRankView()
        {
            var view = GetView<PlayerProfileView>();
            var playerRank = WorldTourLeaguePlayerStatus?.GlobalRank;
            var leaguesBadge = CurrentPlayerProfile.Player.WorldTourLeagueBadgeV2;
            if (leaguesBadge != null)
            {
                view.WorldTourBadgeSprite =
                    WorldTourLeaderboardsConstants.GetBadgeSpriteNameByLeagueBadgeUri(leaguesBadge.ImageUri);
            }
            else
            {
                view.SetLockedWorldTourLeagueIconActive(true);
            }

            if (!WorldTourLeaderboardsService.Instance.HasPassedLevelGate && IsCurrentPlayerLocal)
            {
                view.WorldTourRank = string.Format("Unlock at Level {0}",
                    GameConfigurations.WorldTourLeagues.UnlockLevel);
            }
            else if (leaguesBadge != null)
            {
                // Without a global rank, only the league name is shown.
                view.WorldTourRank = playerRank.HasValue ? string.Format("{0} - Rank {1}", leaguesBadge.Name, playerRank) : leaguesBadge.Name;
            }
            else
            {
                view.WorldTourRank = "No League";
            }
        }

        /// <summary>
        /// Fills each section and sets visibility from whether the profile is local. Friends is
        /// shown only for other players, and the player-id section only for the local user.
        /// Container state is then reset, either at once or a frame later when ChangeUser flagged a
        /// visibility change.
        /// </summary>
        private void ConfigureProfileSections()
        {
            // User stats section
            UserStatsSectionContentVC.SetUserStats(CurrentUserId, CurrentPlayerProfile.UserStats,
                CurrentPlayerProfile.Player);

            // Friends
            SectionContainersVCs[ProfileSectionType.Friends].SetViewIsVisible(!IsCurrentPlayerLocal, false);
            // The friends data is set only for other players, matching the section's visibility
            // above.
            if (!IsCurrentPlayerLocal)
            {
                FriendsSectionContentVC.SetFriends(PlayerFriends);
            }

            // Frames
            VanityFramesSectionContentVC.SetData(IsCurrentPlayerLocal, OwnedFrames);

            // Private info
            SharePlayerIdSectionVC.SetViewIsVisible(IsCurrentPlayerLocal, false);

            // The flag is not cleared here, so it stays as ChangeUser last set it for later
            // reloads of the same user.
            if (SectionsVisibilityHasChanged)
            {
                // Allow layout system to calculate new positions before updating container state.
                CoEx.WaitAndCallback(this, 1, ResetContainersState);
            }
            else
            {
                ResetContainersState();
            }
        }

        /// <summary>
        /// Enabling also plays the intro animations of the containers, the player-id section and
        /// the view. Disabling plays nothing.
        /// </summary>
        private void EnableScreenElements(bool enable)
        {
            var view = GetView<PlayerProfileView>();
            view.EnableScreenElements(enable);
            if (enable)
            {
                foreach (var containerVC in SectionContainersVCs.Values)
                {
                    // Containers that are not active and enabled skip their intro animation.
                    if (containerVC.isActiveAndEnabled)
                    {
                        containerVC.PlayIntroAnimation();
                    }
                }
                SharePlayerIdSectionVC.PlayIntroAnimation();
                view.PlayIntroAnimations(null);
            }
        }

        /// <summary>
        /// Calls Reset on every registered container, with no ordering between them.
        /// </summary>
        private void ResetContainersState()
        {
            foreach (var containerVC in SectionContainersVCs.Values)
            {
                containerVC.Reset();
            }
        }

        #endregion

        #region Events

        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            PlayerProfileManager.Instance.GoBackFromOpenedProfile();
        }

        private void ViewAllFriendsButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            PlayerProfileManager.Instance.OpenFriendsScreen(CurrentUserId);
        }

        private void ViewAllFramesButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            PlayerProfileManager.Instance.OpenVanityFramesScreen(CurrentUserId);
        }

        /// <summary>
        /// Opens the avatar picker and lifts the player view to the depth used while animating. It
        /// then fades out the stats and disables the action buttons. FinalizeAvatarSelection undoes
        /// each of these steps.
        /// </summary>
        private void EditAvatarButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            ShowAvatarSelection();
            PlayerViewController.BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.PlayerAvatarViewDepthWhileAnimating;
            PlayerViewController.PlayTransitionAnimationIntro();
            var playerProfileView = GetView<PlayerProfileView>();
            playerProfileView.PlayUserStatsFadeOutAnimation();
            playerProfileView.ActionButtonsEnabled = false;
        }

        /// <summary>
        /// Creates a new picker on each call and stores it in AvatarSelectionViewController. The
        /// player view is hidden only in the callback passed to SetViewIsVisible.
        /// </summary>
        private void ShowAvatarSelection()
        {
            AvatarSelectionViewController =
                this.InstantiateChildUiViewController<AvatarsScrollViewController>(
                    GetView<PlayerProfileView>().PlayerHeaderTransform, false);
            AvatarSelectionViewController.BaseDepth = 41;
            AvatarSelectionViewController.CancelPressed += AvatarSelectionCancelledHandler;
            AvatarSelectionViewController.SelectionConfirmed += AvatarSelectionConfirmedHandler;
            AvatarSelectionViewController.SetViewIsVisible(true, true, () =>
            {
                PlayerViewController.SetViewIsVisible(false);
                AvatarSelectionViewController.ShowFadedAvatar();
            });
        }

        /// <summary>
        /// The name editor offers a Facebook login only while no Facebook account is connected.
        /// </summary>
        private void EditNameButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            var showFacebookLogin = !FacebookService.Instance.IsFacebookConnected;
            PlayerProfileManager.Instance.OpenPlayerNameEditing(null, false, showFacebookLogin, true, false, FacebookConnectContext.EditNamePopup);
        }

        /// <summary>
        /// For a friend, a separate controller offers remove or block and reports back through
        /// RemoveFriendHandler or BlockFriendHandler. For anyone else, blocking needs two prompts
        /// in a row, both answered with Accept, before BlockFriendHandler runs.
        /// </summary>
        private void BlockButtonPressedHandler(object sender, EventArgs args)
        {
            if (FriendsService.Instance.IsFriend(CurrentPlayerProfile.Player))
            {
                var blockOrRemoveFriendVC = ViewControllerExtensions.InstantiateUiViewController<BlockOrRemoveFriendViewController>(null, true);
                ViewManager.Instance.AddViewController(blockOrRemoveFriendVC, null, null, false);
                blockOrRemoveFriendVC.ConfigureForPlayer(CurrentPlayerProfile.Player);

                blockOrRemoveFriendVC.FriendRemoved += RemoveFriendHandler;
                blockOrRemoveFriendVC.FriendBlocked += BlockFriendHandler;
            }
            else
            {
                FriendsService.Instance.ShowBlockFriendPrompt(CurrentPlayerProfile.Player, response =>
                {
                    // Any answer other than Accept on either prompt ends the flow without
                    // blocking.
                    if (response.ButtonTypePressed == AlertButtonType.Accept)
                    {
                        FriendsService.Instance.ShowBlockFriendPromptFollowUp(CurrentPlayerProfile.Player,
                            alertresponse =>
                            {
                                if (alertresponse.ButtonTypePressed == AlertButtonType.Accept)
                                {
                                    BlockFriendHandler(sender, args);
                                }
                            });
                    }
                });
            }
        }

        /// <summary>
        /// UnblockUser is called without a callback, and the whole profile is reloaded immediately
        /// afterwards.
        /// </summary>
        private void UnblockButtonPressedHandler(object sender, EventArgs args)
        {
            WoFDebug.Assert(CurrentPlayerProfile != null && CurrentPlayerProfile.Player != null,
                "Current Player is null, but unblock button was pressed");
            FriendsService.Instance.UnblockUser(CurrentPlayerProfile.Player.UserId);
            UpdateProfileView();
        }

        /// <summary>
        /// After the block check, the flow continues only when CheckEntryCost reports true. Only a
        /// successful match start closes the profile and raises the event.
        /// </summary>
        private void ChallengeButtonPressedHandler(object sender, EventArgs args)
        {
            // Check if other player has blocked us.
            if (FriendsService.Instance.AlertIfUserIsBlocked(CurrentUserId))
            {
                return;
            }

            SocialChallengeGamesService.CheckEntryCost(hasEntryFee =>
            {
                if (!hasEntryFee)
                {
                    return;
                }

                var response = new TurnBasedGameCreateRequest
                {
                    StartContext = StartContext.StatsProfileScreen,
                    OpponentUserId = CurrentUserId
                };

                // Check if we have a special to try and play
                var isSpecial = SocialChallengeGamesService.Instance.IsSpecialContestant(CurrentUserId);
                // For a special contestant, the request built above is replaced by the service's
                // match-of-the-day request. The StatsProfileScreen context and opponent id set
                // above are then not used.
                response = isSpecial
                    ? SocialChallengeGamesService.Instance.MatchOfTheDayRequest
                    : response;
                GameManager.Instance.StartSocialChallengeMatch(response, AnalyticsStartContext.ProfileChallenge,
                    startMatchSuccess =>
                    {
                        if (startMatchSuccess)
                        {
                            // Close the profile screen and raise an event when starting a challenge game from the Social Challenge Lobby
                            PlayerProfileManager.Instance.ClosePlayerProfile();
                            DomainEvents.Raise(new ChallengeGameStartedFromPlayerProfileEvent());
                        }
                    });
            });
        }

        /// <summary>
        /// Opens chat with the profile's truncated display name and records the open with the
        /// Profile context.
        /// </summary>
        private void ChatButtonPressedHandler(object sender, EventArgs args)
        {
            WoFDebug.Assert(!IsCurrentPlayerLocal, "Cannot open chat with yourself!");
            MessageService.Instance.OpenChatWithUser(CurrentUserId,
                CurrentPlayerProfile.Player.TruncatedDisplayName());
            AnalyticsService.Instance.TrackChatOpen(CurrentUserId, ChatContext.Profile);
        }

        /// <summary>
        /// Scrolls to the top of a section after it collapses. Senders that are not an
        /// ExpandableContainerViewController are ignored.
        /// </summary>
        private void SectionContentMinimizedHandler(object sender, EventArgs args)
        {
            var playerProfileView = GetView<PlayerProfileView>();
            if (playerProfileView.IsInvalidOrDestroyed())
            {
                return;
            }

            var containerVC = sender as ExpandableContainerViewController;
            if (containerVC != null)
            {
                playerProfileView.ScrollToTarget(containerVC.ContainerTopTransform);
            }
        }

        private void SectionContentResizedHandler(object sender, EventArgs args)
        {
            // Wait until the content sizing is updated to perform the layout
            this.CallbackAtEndOfFrame(() =>
            {
                // The view can be destroyed before the end of the frame, so it is fetched and
                // checked inside the callback.
                var playerProfileView = GetView<PlayerProfileView>();
                if (!playerProfileView.IsInvalidOrDestroyed())
                {
                    playerProfileView.Reposition();
                }
            });
        }

        /// <summary>
        /// On success it clears FriendRequestStatus, so UpdateFriendStatus recomputes IsFriend and
        /// the buttons. The activity indicator is hidden and the removal tracked whether or not the
        /// request succeeded.
        /// </summary>
        private void RemoveFriendHandler(object sender, EventArgs eventArgs)
        {
            UIService.Instance.ShowActivityIndicator("Unfriending player");
            FriendsService.Instance.DeleteFriend(CurrentPlayerProfile.Player.UserId, error =>
            {
                UIService.Instance.HideActivityIndicator();
                if (error == null)
                {
                    // Success. Update the player profile.
                    CurrentPlayerProfile.FriendRequestStatus = null;
                    UpdateFriendStatus();
                }

                AnalyticsService.Instance.TrackFriendList(CurrentPlayerProfile.Player.UserId, Analytics.AnalyticModels.SocialSuiteInfo.Action.Remove,
                    FriendContext.Profile);
            });
        }

        /// <summary>
        /// Follows the same flow as RemoveFriendHandler, except that a failure shows the generic
        /// network alert. It is also called directly after both confirmations in
        /// BlockButtonPressedHandler.
        /// </summary>
        private void BlockFriendHandler(object sender, EventArgs eventArgs)
        {
            UIService.Instance.ShowActivityIndicator("Blocking Player");
            FriendsService.Instance.BlockUser(CurrentPlayerProfile.Player.UserId, error =>
            {
                UIService.Instance.HideActivityIndicator();
                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkError(error);
                }
                else
                {
                    // Success. Update the player profile.
                    CurrentPlayerProfile.FriendRequestStatus = null;
                    UpdateFriendStatus();
                }

                AnalyticsService.Instance.TrackFriendList(CurrentPlayerProfile.Player.UserId, Analytics.AnalyticModels.SocialSuiteInfo.Action.Block,
                    FriendContext.Profile);
            });
        }

        /// <summary>
        /// The request origin comes from how the profile was opened; for example, a profile opened
        /// from the leaderboard sends Leaderboard. On success the status becomes Pending, which
        /// UpdateFriendStatus turns into a disabled Add Friend button.
        /// </summary>
        private void AddFriendButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            FriendsHelper.InviteFriend(CurrentPlayerProfile.Player, OpenContextToFriendRequestOrigin(ProfileOpenContext), FriendContext.Profile,  (error) =>
            {
                if (error == null)
                {
                    // Success. Update the player profile.
                    CurrentPlayerProfile.FriendRequestStatus = FriendRequestStatus.Pending;
                    UpdateFriendStatus();
                }
            });
        }

        private void AvatarSelectionCancelledHandler(object sender, EventArgs eventArgs)
        {
            FinalizeAvatarSelection();
        }

        private void AvatarSelectionConfirmedHandler(object sender, EventArgs eventArgs)
        {
            FinalizeAvatarSelection();
        }

        /// <summary>
        /// Can be called with no picker open. The removal is then skipped, but the player view, its
        /// depth and the stats are still restored. The action buttons come back only in the fade-in
        /// callback.
        /// </summary>
        private void FinalizeAvatarSelection(bool animate = true)
        {
            if (AvatarSelectionViewController != null)
            {
                AvatarSelectionViewController.CancelPressed -= AvatarSelectionCancelledHandler;
                AvatarSelectionViewController.SelectionConfirmed -= AvatarSelectionConfirmedHandler;
                RemoveChild(AvatarSelectionViewController);
                AvatarSelectionViewController = null;
            }
            if (PlayerViewController != null)
            {
                PlayerViewController.SetViewIsVisible(true, false);
                PlayerViewController.PlayTransitionAnimationOutro(!animate);
                PlayerViewController.BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.PlayerViewDepth;
            }
            var playerProfileView = GetView<PlayerProfileView>();
            playerProfileView.PlayUserStatsFadeInAnimation(!animate, () =>
            {
                playerProfileView.ActionButtonsEnabled = true;
            });
        }

        /// <summary>
        /// Maps how the profile was opened to the origin reported with a friend request. Contexts
        /// not listed here report Other.
        /// </summary>
        private FriendRequestOrigin OpenContextToFriendRequestOrigin(OpenContext openContext)
        {
            // Example: a profile opened from EventLobby reports Tournament, and MainMenuSuggested
            // reports WorldTourMap.
            switch (openContext)
            {
                case OpenContext.SuggestedFriend:
                    return FriendRequestOrigin.SuggestedFriends;
                case OpenContext.Leaderboard:
                    return FriendRequestOrigin.Leaderboard;
                case OpenContext.HeadToHead:
                case OpenContext.PromotedBuddy:
                    return FriendRequestOrigin.HeadToHead;
                case OpenContext.FastPlay:
                    return FriendRequestOrigin.FastPlay;
                case OpenContext.Tournament:
                case OpenContext.EventLobby:
                    return FriendRequestOrigin.Tournament;
                case OpenContext.FriendSearch:
                    return FriendRequestOrigin.FriendSearch;
                case OpenContext.MainMenuSuggested:
                    return FriendRequestOrigin.WorldTourMap;
                default:
                    return FriendRequestOrigin.Other;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Equipped frames are shown live only on the local profile. The equip animation plays only
        /// for a newly unlocked frame.
        /// </summary>
        public void Handle(EquippedVanityItemsEvent evt)
        {
            if (!IsCurrentPlayerLocal)
            {
                return;
            }

            VanityFrame currentFrame = evt.EquippedVanityFrame;
            PlayerViewController.EquippedVanityFrame = currentFrame;

            if (currentFrame.IsNewUnlocked())
            {
                GetView<PlayerProfileView>().PlayEquipFrameAnimation();
            }
        }

        /// <summary>
        /// Only the local user's avatar is updated live from the event's texture.
        /// </summary>
        public void Handle(UserAvatarChangedEvent evt)
        {
            if (!IsCurrentPlayerLocal)
            {
                return;
            }

            PlayerViewController.AvatarTexture = evt.AvatarTexture;
        }

        /// <summary>
        /// Only the local profile's name is replaced, using the display name of the event's user.
        /// </summary>
        public void Handle(UserInfoUpdatedEvent evt)
        {
            if (!IsCurrentPlayerLocal)
            {
                return;
            }

            // Make sure to show the Custom Name.
            var view = GetView<PlayerProfileView>();
            view.DisplayName = evt.User.GetDisplayName();
        }

        /// <summary>
        /// The guard is the reverse of the handlers above: block-list changes matter only for the
        /// buttons on other players' profiles.
        /// </summary>
        public void Handle(BlockListUpdatedEvent evt)
        {
            if (IsCurrentPlayerLocal)
            {
                return;
            }

            ConfigureButtons();
        }

        /// <summary>
        /// Refreshes the badge only for the player shown and only while chat is enabled. The
        /// read-marking handler below follows the same rule.
        /// </summary>
        public void Handle(MessagesReceivedEvent evt)
        {
            if (evt.UserId == CurrentUserId && IsChatEnabled)
            {
                UpdateChatNotificationBadge();
            }
        }

        public void Handle(MarkMessagesAsReadEvent evt)
        {
            if (evt.UserId == CurrentUserId && IsChatEnabled)
            {
                UpdateChatNotificationBadge();
            }
        }

        #endregion

        #region Friend 

        /// <summary>
        /// A player counts as a friend when the friends service says so, or when the profile's
        /// request status is Accepted. Callers update FriendRequestStatus first and then call this
        /// method to refresh the buttons.
        /// </summary>
        private void UpdateFriendStatus()
        {
            IsFriend = FriendsService.Instance.IsFriend(CurrentPlayerProfile.Player) ||
                       (CurrentPlayerProfile.FriendRequestStatus.HasValue &&
                        CurrentPlayerProfile.FriendRequestStatus.Value == FriendRequestStatus.Accepted);
            ConfigureButtons();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// False whenever the user service has no user, even if the ids match.
        /// </summary>
        private bool IsCurrentPlayerLocal
        {
            get
            {
                return UserService.Instance.User != null &&
                       (UserService.Instance.DeviceUserDtoId == CurrentUserId);
            }
        }

        /// <summary>
        /// Asked of the friends service on every read rather than cached, so it reflects block-list
        /// changes at once.
        /// </summary>
        private bool IsCurrentPlayerBlocked
        {
            get
            {
                return FriendsService.Instance.IsUserBlocked(CurrentUserId);
            }
        }

        #endregion

        #region View Helpers
        /// <summary>
        /// Sets the flag read by GetHeaderStateRequest, so later header queries also return
        /// minimized, then requests that state now.
        /// </summary>
        private void ShownMinimizedPlayerHeader()
        {
            ReadyToShowPlayerHeader = true;
            var request = new NavigationHeaderStateRequest(HeaderConfig.Minimized(), false);
            RequestHeaderState(request);
        }

        /// <summary>
        /// Input blocking and the spinner are always switched together.
        /// </summary>
        private void SetLoadingAnimation(bool isLoading)
        {
            SetInputBlockingEnabled(isLoading);
            LoadingAnimationVC.SetViewIsVisible(isLoading, true);
        }

        /// <summary>
        /// Keeps at most one blocker. Repeated true calls reuse the existing one, and repeated
        /// false calls do nothing.
        /// </summary>
        private void SetInputBlockingEnabled(bool isBlocked)
        {
            if (isBlocked && InputBlockerVC == null)
            {
                InputBlockerVC = this.InstantiateChildUiViewController<InputBlockerViewController>();
            }
            else if (!isBlocked && InputBlockerVC != null)
            {
                RemoveChild(InputBlockerVC);
                InputBlockerVC = null;
            }
        }
        #endregion
    }

}
