/*
 * Keeps one instance of each profile-related screen (player profile, friends list, frames, name
 * editor, email editor) and opens and closes them through the ViewManager. Each screen's
 * controller reference is held in a field while it is open, and that field is what decides whether
 * the screen is already shown. The player profile remembers the first player it opened so that
 * going back can return to that player before closing. Closing the profile also closes the friends
 * and frames screens. Close callbacks are stored while a screen is open and are cleared once they
 * have run.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public partial class PlayerProfileManager : Singleton<PlayerProfileManager>
    {
        /// <summary>
        /// Set by every OpenPlayerProfile call, so only the latest caller's callback runs when the
        /// profile closes.
        /// </summary>
        private Action OnPlayerProfileClosed { get; set; }
        private PlayerProfileViewController ActivePlayerProfileViewController { get; set; }
        private FriendsScreenViewController ActiveFriendsScreenViewController { get; set; }
        private PlayerFramesViewController FramesViewController { get; set; }
        private EditPlayerNameViewController ActiveEditPlayerNameViewController { get; set; }
        private EditEmailViewController ActiveEditEmailViewController { get; set; }
        private Action OnEmailUpdateClosed { get; set; }
        /// <summary>
        /// The player shown when the profile view was created; GoBackFromOpenedProfile returns
        /// here, and ClosePlayerProfile resets it to 0.
        /// </summary>
        private int InitialOpenedProfilePlayerId { get; set; }
        /// <summary>
        /// Paired with InitialOpenedProfilePlayerId so the first player can be shown again with the
        /// same chat setting; ClosePlayerProfile does not reset it.
        /// </summary>
        private bool InitialOpenedProfileAllowChat { get; set; }
        /// <summary>
        /// The player currently shown, which can differ from the initial one after the open view
        /// switches to another user.
        /// </summary>
        private int ActiveOpenedProfilePlayerId { get; set; }

        public void OpenPlayerProfile(int userId, PlayerProfileInfo.OpenContext openContext = default(PlayerProfileInfo.OpenContext), bool allowChat = false, Action onPlayerProfileClosed = null)
        {
            OnPlayerProfileClosed = onPlayerProfileClosed;
            ActiveOpenedProfilePlayerId = userId;
            Singleton<AnalyticsService>.Instance.TrackOpenPlayerProfile(userId, openContext);

            // With a profile already open, the existing view is switched to the new user instead
            // of stacking a second profile view, and any friends screen on top is closed so the
            // switched profile is visible.
            if (ActivePlayerProfileViewController != null)
            {
                CloseFriendsScreen();
                ActivePlayerProfileViewController.ChangeUser(userId, allowChat);
                return;
            }

            // The initial player and chat flag are recorded only when the view is first created,
            // so switching users later keeps the original as the target for going back.
            InitialOpenedProfilePlayerId = userId;
            InitialOpenedProfileAllowChat = allowChat;
            ActivePlayerProfileViewController = ViewControllerExtensions.InstantiateUiViewController<PlayerProfileViewController>(null);
            ActivePlayerProfileViewController.Init(userId, allowChat, openContext);

            Singleton<ViewManager>.Instance.AddViewController(ActivePlayerProfileViewController, () =>
            {
                // Runs once the view has been added, and only when the shown profile is the device
                // user's own and the tutorial prompt is not yet completed.
                if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.OpenedPlayerProfile) && userId == Singleton<UserService>.Instance.DeviceUserDtoId)
                {
                    DisplayFirstOpenProfileTutorialPrompt();
                }
            });
        }

        public void GoBackFromOpenedProfile()
        {
            // Example: the profile opened on player 5, then switched to player 9. The first back
            // switches to 5, and the second back, with 5 now both active and initial, closes the
            // profile.
            if (ActiveOpenedProfilePlayerId == InitialOpenedProfilePlayerId)
            {
                ClosePlayerProfile();
            }
            else
            {
                ActivePlayerProfileViewController.ChangeUser(InitialOpenedProfilePlayerId, InitialOpenedProfileAllowChat);
                ActiveOpenedProfilePlayerId = InitialOpenedProfilePlayerId;
            }
        }

        public void ClosePlayerProfile()
        {
            // Returns early so a close with no profile open does nothing and leaves
            // OnPlayerProfileClosed untouched.
            if (ActivePlayerProfileViewController == null)
            {
                return;
            }

            CloseFriendsScreen();

            CloseVanityFramesScreen();

            // The close callback runs in the removal completion handler and is then cleared, so it
            // fires once per open.
            Singleton<ViewManager>.Instance.RemoveViewController(ActivePlayerProfileViewController, () =>
            {
                CoEx.SafeCall(OnPlayerProfileClosed);
                OnPlayerProfileClosed = null;
            });

            // The fields are cleared straight after the removal is requested, so the next
            // OpenPlayerProfile creates a new view and records a new initial player.
            ActivePlayerProfileViewController = null;
            InitialOpenedProfilePlayerId = 0;
            ActiveOpenedProfilePlayerId = 0;
        }

        public void OpenFriendsScreen(int userId)
        {
            // Each call creates a new controller and stores it, so CloseFriendsScreen only removes
            // the most recently opened one.
            ActiveFriendsScreenViewController = ViewControllerExtensions.InstantiateUiViewController<FriendsScreenViewController>(null);
            ActiveFriendsScreenViewController.Init(userId);

            Singleton<ViewManager>.Instance.AddViewController(ActiveFriendsScreenViewController);
        }

        public void CloseFriendsScreen()
        {
            if (ActiveFriendsScreenViewController != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(ActiveFriendsScreenViewController);
                ActiveFriendsScreenViewController = null;
            }
        }

        public void OpenVanityFramesScreen(int userId)
        {
            FramesViewController = ViewControllerExtensions.InstantiateUiViewController<PlayerFramesViewController>(null);
            FramesViewController.Init(userId);

            // Shown through TransitionToViewController rather than AddViewController as the other
            // screens are; CloseVanityFramesScreen still removes it with RemoveViewController.
            Singleton<ViewManager>.Instance.TransitionToViewController(FramesViewController);
        }

        public void CloseVanityFramesScreen()
        {
            if (FramesViewController != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(FramesViewController);
                FramesViewController = null;
            }
        }

        public void OpenPlayerNameEditing(Action onComplete = null, bool inLoginScreen = false, bool showFacebookLogin = false, bool closeButtonVisible = true, bool isEditNameTutorial = false, ConnectionInfo.FacebookConnectContext facebookConnectContext = ConnectionInfo.FacebookConnectContext.EditNamePopup)
        {
            // Any visible tutorial prompt is hidden before the name editor is shown.
            Singleton<TutorialService>.Instance.HidePrompt();

            // When the editor is already open it is only re-initialised with the new options. The
            // dismiss and Facebook callbacks set up earlier keep the onComplete from the first
            // call, and this call's onComplete is not used.
            if (ActiveEditPlayerNameViewController != null)
            {
                ActiveEditPlayerNameViewController.Init(inLoginScreen, showFacebookLogin, closeButtonVisible, isEditNameTutorial, facebookConnectContext);
                return;
            }

            ActiveEditPlayerNameViewController = ViewControllerExtensions.InstantiateUiViewController<EditPlayerNameViewController>(null);
            ActiveEditPlayerNameViewController.Init(inLoginScreen, showFacebookLogin, closeButtonVisible, isEditNameTutorial, facebookConnectContext);
            ActiveEditPlayerNameViewController.OnDismiss = () => ClosePlayerNameEditing(onComplete);

            // A finished Facebook login closes the editor only when the account ended up
            // connected; otherwise the editor stays open.
            ActiveEditPlayerNameViewController.OnFacebookLoginFinished = () =>
            {
                if (Singleton<FacebookService>.Instance.IsFacebookConnected)
                {
                    ClosePlayerNameEditing(onComplete);
                }
            };

            Singleton<ViewManager>.Instance.AddViewController(ActiveEditPlayerNameViewController);
        }

        /// <summary>
        /// onComplete runs once the name editor's view has been removed; a second close does
        /// nothing.
        /// </summary>
        public void ClosePlayerNameEditing(Action onComplete = null)
        {
            if (ActiveEditPlayerNameViewController == null)
            {
                return;
            }

            Singleton<ViewManager>.Instance.RemoveViewController(ActiveEditPlayerNameViewController, () => CoEx.SafeCall(onComplete));
            ActiveEditPlayerNameViewController = null;
        }

        public void OpenEmailUpdate(Action onComplete = null)
        {
            // Only one email editor may be open; a second open logs an error and leaves the first
            // editor's callback in place.
            if (ActiveEditEmailViewController != null)
            {
                WoFDebug.LogError("Cannot open Email editor because it is already open");
                return;
            }

            OnEmailUpdateClosed = onComplete;
            ActiveEditEmailViewController = ViewControllerExtensions.InstantiateUiViewController<EditEmailViewController>(null);

            Singleton<ViewManager>.Instance.AddViewController(ActiveEditEmailViewController);
        }

        public void CloseEmailUpdate()
        {
            // The assert reports a close with no editor open, but the removal and callback steps
            // below still run.
            WoFDebug.Assert(ActiveEditEmailViewController != null, "Cannot close Email editor because it is not open");

            Singleton<ViewManager>.Instance.RemoveViewController(ActiveEditEmailViewController);
            ActiveEditEmailViewController = null;
            // The callback is copied and the field cleared before it is invoked, so a callback
            // that opens the email editor again keeps its own new onComplete. Unlike the other
            // close methods, this callback runs right after removal is requested rather than in a
            // removal completion handler.
            Action onEmailUpdateClosed = OnEmailUpdateClosed;
            OnEmailUpdateClosed = null;
            CoEx.SafeCall(onEmailUpdateClosed);
        }

        private void DisplayFirstOpenProfileTutorialPrompt()
        {
            // A player already connected to Facebook has nothing to be offered, so the prompt is
            // marked completed without being shown.
            if (Singleton<FacebookService>.Instance.IsFacebookConnected)
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.OpenedPlayerProfile);
            }
            else
            {
                string textToShow;

                // With the edit-name tutorial active, the text greets the player by the local
                // profile's safe display name. Otherwise the text depends on HasCustomName: with a
                // custom name only the picture is offered, and without one both picture and name
                // are.
                if (Singleton<TutorialService>.Instance.ShowEditNameTutorial)
                {
                    textToShow = string.Format("Hi\r {0}\r! \nDo you want to connect to Facebook to import your profile picture?", Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player.SafeDisplayName());
                }
                else
                {
                    textToShow = Singleton<UserService>.Instance.User.HasCustomName ? 
                        "I don't know what to call you! \n\nConnect to Facebook to update your picture!" :
                        "I don't know what to call you! \n\nConnect to Facebook to update your picture and name!";
                }

                // Accepting the prompt records the player-profile tutorial as the Facebook connect
                // context for analytics, opens the Facebook login screen, and completes the
                // prompt, so it is not shown again.
                Singleton<TutorialService>.Instance.ShowPromptCustomTextArgs("Tut_FirstOpenPlayerProfile", () =>
                {
                    Singleton<AnalyticsService>.Instance.LastFacebookConnectContext = ConnectionInfo.FacebookConnectContext.PlayerProfileTutorial;
                    Singleton<UIService>.Instance.CheckAndShowFacebookLoginScreen();
                    Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.OpenedPlayerProfile);
                }, customTextArgs: new[] { textToShow });
            }
        }
    }
}
