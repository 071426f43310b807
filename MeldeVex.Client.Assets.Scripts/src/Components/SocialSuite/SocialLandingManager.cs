/*
 * Builds and runs the social landing menu as a stack of view controllers. The constructor pushes
 * the landing screen, adds four buttons to it and registers for the two chat message events. Every
 * button goes through OpenSubMenu, which does one of four things and then records a page-open
 * analytic: it pushes a friends list or chat list onto this stack, opens the player's own profile
 * through PlayerProfileManager, or asks GameManager for the puzzle-share state. CurrentSubMenu and
 * IsPlayerProfileOpened record what is open so CloseSubMenu can undo it. When the stack is about
 * to empty, the manager unregisters from events and invokes the dismissal callback.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Chat;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialLandingManager : StackManager,
        IDomainEventHandler,
        IDomainEventHandler<MessagesReceivedEvent>,
        IDomainEventHandler<MarkMessagesAsReadEvent>
    {
        #region Private Properties

        /// <summary>
        /// Invoked from StackWillBeEmptied through CoEx.SafeCall, the same call this file uses for
        /// optional callbacks.
        /// </summary>
        private Action Dismissed { get; set; }

        /// <summary>
        /// Bottom controller of this stack; every AddX method adds its button to it.
        /// </summary>
        private SocialLandingViewController LandingVC { get; set; }

        /// <summary>
        /// Assigned only in the chat button's load callback, so it has no value until that button
        /// has been created.
        /// </summary>
        private SocialLandingButtonViewController SocialLandingChatButtonVC { get; set; }

        /// <summary>
        /// Holds the friends or chat list pushed above the landing screen. Opening the profile or
        /// the puzzle maker leaves it unchanged.
        /// </summary>
        private IStackViewController CurrentSubMenu { get; set; }

        /// <summary>
        /// Kept apart from CurrentSubMenu because the profile is opened through
        /// PlayerProfileManager, not pushed on this stack.
        /// </summary>
        private bool IsPlayerProfileOpened { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// menuPage is optional; when it is given, that page is opened as soon as the landing
        /// screen's push completes.
        /// </summary>
        public SocialLandingManager(
            Action onDismissed,
            bool bigTransition,
            TargetSocialLandingMenuPage? menuPage = null)
        {
            IsPlayerProfileOpened = false;
            Dismissed = onDismissed;

            // The completion callback runs after the push, so a requested friends or chat list is
            // stacked above the landing screen rather than below it.
            LandingVC = PushViewController<SocialLandingViewController>(
                true,
                bigTransition,
                () =>
                {
                    if (menuPage != null)
                        OpenSubMenu((TargetSocialLandingMenuPage)menuPage);
                });

            // Buttons are requested in this order. AddButton wraps its work in ExecuteWhenLoaded,
            // so calling it before the landing view has loaded is allowed.
            AddProfile();
            AddFriends();
            AddChat();
            AddPuzzleMaker();

            // Registration covers MessagesReceivedEvent and MarkMessagesAsReadEvent;
            // StackWillBeEmptied removes it.
            DomainEvents.RegisterDomainEventHandler(this);
        }

        #endregion
        #region Menu Methods

        /// <summary>
        /// onProfileClosed is used only by the Profile case. A value that matches no case still
        /// reaches the analytics call, with Page.None.
        /// </summary>
        public void OpenSubMenu(TargetSocialLandingMenuPage menuPage, Action onProfileClosed = null)
        {
            // Page.None is what gets reported when no case below matches.
            var requestAnalyticPage = SocialSuiteInfo.Page.None;

            switch (menuPage)
            {
                case TargetSocialLandingMenuPage.Profile:
                    IsPlayerProfileOpened = true;

                    // Opens the profile of the user on this device, not a friend's profile.
                    var selfId = Singleton<UserService>.Instance.DeviceUserDtoId;
                    Singleton<PlayerProfileManager>.Instance.OpenPlayerProfile(
                        selfId, 
                        PlayerProfileInfo.OpenContext.SocialPage,
                        false,
                        onPlayerProfileClosed: () => 
                        {
                            // The flag is cleared before the caller's callback runs, so the
                            // callback already sees the profile as closed.
                            IsPlayerProfileOpened = false;
                            CoEx.SafeCall(onProfileClosed);
                        });
                    requestAnalyticPage = SocialSuiteInfo.Page.Profile;
                    break;
                case TargetSocialLandingMenuPage.Friends:
                    // The subscription lets the list's own pop, such as a back press, clear
                    // CurrentSubMenu through PopViewControllerHandler.
                    CurrentSubMenu = PushViewController<SocialFriendsListViewController>(true);
                    CurrentSubMenu.PopViewController += PopViewControllerHandler;
                    requestAnalyticPage = SocialSuiteInfo.Page.FriendsList;
                    break;
                case TargetSocialLandingMenuPage.Chat:
                    CurrentSubMenu = PushViewController<SocialChatListViewController>(true);
                    CurrentSubMenu.PopViewController += PopViewControllerHandler;
                    requestAnalyticPage = SocialSuiteInfo.Page.ChatPage;
                    break;
                case TargetSocialLandingMenuPage.PuzzleMaker:
                    // The puzzle maker is not pushed on this stack. It requests a game state and
                    // also logs a puzzle-share Enter event, alongside the page-open analytic
                    // below.
                    GameManager.Instance.RequestState("PuzzleShareMenu", null);
                    Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(
                        new PuzzleShareInfo(
                            PuzzleShareInfo.ActionType.Enter,
                            PuzzleShareInfo.PageType.SocialSuite,
                            channel: PuzzleShareInfo.SharingType.TextMessage));
                    requestAnalyticPage = SocialSuiteInfo.Page.PuzzleMaker;
                    break;
            }

            // Runs after every case, including an unmatched value.
            Singleton<AnalyticsService>.Instance.TrackSocialPageOpen(SocialSuiteInfo.OpenContext.Landing, requestAnalyticPage);
        }

        /// <summary>
        /// Unsubscribes before popping, so PopViewControllerHandler does not also run for this pop.
        /// onComplete is passed only to the pop, so it is not invoked when no list is open.
        /// </summary>
        public void CloseSubMenu(Action onComplete = null)
        {
            if (CurrentSubMenu != null)
            {
                CurrentSubMenu.PopViewController -= PopViewControllerHandler;
                PopViewController(onComplete, false);
                CurrentSubMenu = null;
            }
            
            if (IsPlayerProfileOpened)
            {
                // Closing the social landing menu should also close the ProfileVC
                Singleton<PlayerProfileManager>.Instance.ClosePlayerProfile();
            }
        }

        #endregion

        #region StackManager

        /// <summary>
        /// Unregisters first so message events stop reaching this manager, then notifies the owner
        /// through Dismissed.
        /// </summary>
        protected override bool StackWillBeEmptied()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
            CoEx.SafeCall(Dismissed);

            return false;
        }

        #endregion
        #region Landing Buttons

        /// <summary>
        /// The button's content controller is captured in the closure so that its RefreshUI runs
        /// each time the profile closes.
        /// </summary>
        private void AddProfile()
        {
            SocialLandingButtonProfileContentViewController buttonContentViewController =
                ViewControllerExtensions.InstantiateUiViewController<SocialLandingButtonProfileContentViewController>();
            LandingVC.AddButton(
                "PROFILE", 
                () =>
                {
                    OpenSubMenu(
                        TargetSocialLandingMenuPage.Profile, 
                        () => buttonContentViewController.RefreshUI());
                }, 
                buttonContentViewController);
        }

        private void AddFriends()
        {
            SocialLandingButtonFriendsContentViewController buttonContentViewController =
                ViewControllerExtensions.InstantiateUiViewController<SocialLandingButtonFriendsContentViewController>();
            LandingVC.AddButton(
                "FRIENDS",
                () => OpenSubMenu(TargetSocialLandingMenuPage.Friends),
                buttonContentViewController);
        }

        /// <summary>
        /// AddButton's last argument receives the created button controller. Storing it and
        /// updating at once shows the current unread count without waiting for a message event.
        /// </summary>
        private void AddChat()
        {
            SocialLandingButtonChatContentViewController buttonContentViewController =
                ViewControllerExtensions.InstantiateUiViewController<SocialLandingButtonChatContentViewController>();
            LandingVC.AddButton(
                "CHAT", 
                () => OpenSubMenu(TargetSocialLandingMenuPage.Chat), 
                buttonContentViewController,
                chatButtonVC =>
                {
                    SocialLandingChatButtonVC = chatButtonVC;
                    UpdateUnreadMessageCount();
                });
        }

        private void AddPuzzleMaker()
        {
            SocialLandingButtonPuzzleMakerContentViewController buttonContentViewController =
                ViewControllerExtensions.InstantiateUiViewController<SocialLandingButtonPuzzleMakerContentViewController>();
            LandingVC.AddButton(
                "PUZZLE MAKER", 
                () => OpenSubMenu(TargetSocialLandingMenuPage.PuzzleMaker),
                buttonContentViewController);
        }

        /// <summary>
        /// The count is read from ChatService on every call instead of from an event payload, so
        /// both event handlers can share this method.
        /// </summary>
        private void UpdateUnreadMessageCount()
        {
            if (!SocialLandingChatButtonVC.IsInvalidOrDestroyed())
            {
                SocialLandingChatButtonVC.UpdateNotificationBadge(Singleton<ChatService>.Instance.GetUnreadMessageCount(), true);
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The event payload is not used; the badge is recomputed from ChatService.
        /// </summary>
        public void Handle(MessagesReceivedEvent evt)
        {
            UpdateUnreadMessageCount();
        }

        /// <summary>
        /// Same recompute as for received messages, so marking messages as read lowers the badge.
        /// </summary>
        public void Handle(MarkMessagesAsReadEvent evt)
        {
            UpdateUnreadMessageCount();
        }
        /// <summary>
        /// The explicit cast throws InvalidCastException for a sender that is not an
        /// IStackViewController, and a null sender fails the check. Whichever list popped,
        /// CurrentSubMenu is cleared.
        /// </summary>
        public void PopViewControllerHandler(object sender, PopViewControllerEventArgs args)
        {
            var menu = (IStackViewController)sender;
            if (menu != null)
            {
                menu.PopViewController -= PopViewControllerHandler;
                CurrentSubMenu = null;
            }
        }
        #endregion
    }
}
