/*
 * Runs the friend-search popup. It shows the local player's ID and enables the submit control only
 * for input that is non-empty and passes the display-name character check. On submit it parses the
 * input as a user ID and requests that player's profile. Every search, whether the input parsed or
 * not, ends in OnSearchFriendResult. That method shows a result popup whose close callback removes
 * it and can also dismiss this popup through ViewDismissed. View and domain event subscriptions
 * are attached in ViewDidAppear and detached in ViewWillDisappear, so the handlers only fire while
 * the popup is on screen.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.Analytics;
    using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Services.Rewards;
    using MeldeVex.Client.Assets.Scripts.Services.UI;
    using MeldeVex.Client.Assets.Scripts.Services.Users;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;
    using MeldeVex.Common.Models.Profiles;
    using TorneVik.Common;
    using TorneVik.Client.Services;
    using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

    public class SocialSuiteSearchFriendPopupViewController : ViewController, IDomainEventHandler, IDomainEventHandler<ChallengeGameStartedFromPlayerProfileEvent>
    {
        /// <summary>
        /// Set by whoever opens the popup and read only by CloseView, which is how the controller
        /// asks to be dismissed.
        /// </summary>
        public Action ViewDismissed { private get; set; }

        /// <summary>
        /// Holds the result popup while it is shown. It is set back to null whenever that popup is
        /// removed, so the next search creates a new one.
        /// </summary>
        private SocialSuiteSearchFriendResultPopupViewController SocialSuiteSearchFriendResultPopupVC { get; set; }

        /// <summary>
        /// Read fresh from the local profile on each access. It is used for the ID label and to
        /// reject searches for the player's own ID.
        /// </summary>
        private int DeviceUserId
        {
            get
            {
                return PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId;
            }
        }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden(), false);
        }

        protected override void ViewDidLoad()
        {
            SocialSuiteSearchFriendPopupView socialSuiteSearchFriendPopupView = GetView<SocialSuiteSearchFriendPopupView>();

            socialSuiteSearchFriendPopupView.InputText = string.Empty;
            // With nine characters, an all-digit entry tops out at 999,999,999, which is still
            // within int range for GetUserIdFromString.
            socialSuiteSearchFriendPopupView.CharacterLimit = 9;
            socialSuiteSearchFriendPopupView.MyUserIdLabel = "Your ID: {0}".FormatText(DeviceUserId.ToString());
            socialSuiteSearchFriendPopupView.WarningMessageLabel = "You must enter a valid code to search for another player";

            // The input starts empty, so this leaves submission disabled until the user types
            // something.
            UpdateSubmissionAllowed();
        }

        protected override void ViewDidAppear()
        {
            RegisterEvents();
        }

        protected override void ViewWillDisappear()
        {
            UnregisterEvents();
        }

        #region Core

        /// <summary>
        /// Must stay paired with UnregisterEvents; registering twice without unregistering would
        /// attach each view handler twice and make every event fire twice.
        /// </summary>
        private void RegisterEvents()
        {
            DomainEvents.RegisterDomainEventHandler<ChallengeGameStartedFromPlayerProfileEvent>(this);

            SocialSuiteSearchFriendPopupView socialSuiteSearchFriendPopupView = GetView<SocialSuiteSearchFriendPopupView>();
            WoFDebug.Assert(socialSuiteSearchFriendPopupView != null, "SocialSuiteSearchFriend RegisterEvents is being called when the view doesn't exist");
            socialSuiteSearchFriendPopupView.UserIdChangeSubmitted += UserIdSubmittedHandler;
            socialSuiteSearchFriendPopupView.BackButtonPressed += CancelledHandler;
            socialSuiteSearchFriendPopupView.UserIdInputChanged += UserIdInputChangedHandler;
        }

        private void UnregisterEvents()
        {
            DomainEvents.UnregisterDomainEventHandler<ChallengeGameStartedFromPlayerProfileEvent>(this);

            SocialSuiteSearchFriendPopupView socialSuiteSearchFriendPopupView = GetView<SocialSuiteSearchFriendPopupView>();
            socialSuiteSearchFriendPopupView.UserIdChangeSubmitted -= UserIdSubmittedHandler;
            socialSuiteSearchFriendPopupView.BackButtonPressed -= CancelledHandler;
            socialSuiteSearchFriendPopupView.UserIdInputChanged -= UserIdInputChangedHandler;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns null for anything int.TryParse rejects. For example "12345" yields 12345, while
        /// "abc", an empty string or "9999999999" (above int.MaxValue) yield null.
        /// </summary>
        private int? GetUserIdFromString(string text)
        {
            int userId = 0;
            if (int.TryParse(text, out userId))
            {
                return userId;
            }
            else
            {
                return null;
            }
        }

        private void UserIdSubmittedHandler(object sender, EventArgs args)
        {
            string inputId = GetView<SocialSuiteSearchFriendPopupView>().InputText;
            int? userId = GetUserIdFromString(inputId);

            // Input that does not parse, and the player's own ID, both skip the network call and
            // go straight to the failure popup.
            if (userId.HasValue && userId.Value != DeviceUserId)
            {
                // The indicator is hidden again at the start of the profile callback, before the
                // result popup is shown.
                UIService.Instance.ShowActivityIndicator("Search Friend", true, false);

                AnalyticsService.Instance.TrackFriendSearch(userId.Value);

                PlayerProfileService.Instance.GetPlayerProfile(userId.Value, (response, error) =>
                {
                    UIService.Instance.HideActivityIndicator(null);

                    // A response without a Player counts as a failure even when no error is
                    // reported.
                    bool isSuccess = error == null && response != null && response.Player != null;
                    OnSearchFriendResult(isSuccess, isSuccess ? response.Player : null);
                }, false);
            }
            else
            {
                OnSearchFriendResult(false);
            }
        }

        /// <summary>
        /// Reuses the result popup if one still exists and otherwise creates one, then initialises
        /// it and adds it to the ViewManager.
        /// </summary>
        private void OnSearchFriendResult(bool isSuccess, Common.Models.Game.Player newFriendPlayer = null)
        {
            if (SocialSuiteSearchFriendResultPopupVC == null)
            {
                SocialSuiteSearchFriendResultPopupVC = ViewControllerExtensions.InstantiateUiViewController<SocialSuiteSearchFriendResultPopupViewController>(null, true);
            }

            // The callback removes the result popup and clears the field. The flag it receives
            // decides whether this search popup is dismissed too: the result controller passes
            // false on cancel and true after a successful invite.
            SocialSuiteSearchFriendResultPopupVC.Init(isSuccess, (closeView) =>
            {
                ViewManager.Instance.RemoveViewController(SocialSuiteSearchFriendResultPopupVC);
                SocialSuiteSearchFriendResultPopupVC = null;

                if (closeView)
                {
                    CloseView();
                }
            }, newFriendPlayer);

            ViewManager.Instance.AddViewController(SocialSuiteSearchFriendResultPopupVC);
        }

        #endregion

        #region Event Handlers

        private void UserIdInputChangedHandler(object sender, EventArgs args)
        {
            UpdateSubmissionAllowed();
        }

        private void CancelledHandler(object sender, EventArgs args)
        {
            CloseView();
        }

        private void CloseView()
        {
            CoEx.SafeCall(ViewDismissed);
        }

        #endregion

        #region Domain Event Handlers

        /// <summary>
        /// Starting a challenge from a found player's profile removes any open result popup first
        /// and then dismisses this popup.
        /// </summary>
        public void Handle(ChallengeGameStartedFromPlayerProfileEvent evt)
        {
            if (SocialSuiteSearchFriendResultPopupVC != null)
            {
                ViewManager.Instance.RemoveViewController(SocialSuiteSearchFriendResultPopupVC);
                SocialSuiteSearchFriendResultPopupVC = null;
            }

            CloseView();
        }

        #endregion

        #region Submission

        /// <summary>
        /// Submission needs at least one character and characters accepted by the display-name
        /// check. Whether the text is a number is checked only at submit time, by
        /// GetUserIdFromString.
        /// </summary>
        private void UpdateSubmissionAllowed()
        {
            SocialSuiteSearchFriendPopupView socialSuiteSearchFriendPopupView = GetView<SocialSuiteSearchFriendPopupView>();
            string inputText = socialSuiteSearchFriendPopupView.InputText;

            bool isDisplayName = UserService.AreDisplayNameCharsValid(inputText);
            bool isNotEmpty = inputText.Length >= 1;
            socialSuiteSearchFriendPopupView.SetSubmissionAllowed(isDisplayName && isNotEmpty);
        }

        #endregion
    }
}
