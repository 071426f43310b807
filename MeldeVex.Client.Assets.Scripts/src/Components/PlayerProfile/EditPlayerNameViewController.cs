/*
 * Controls the player-name popup. Init configures the view once it has loaded and may attach a
 * Facebook login child. When the view becomes visible, the controller subscribes to the view's
 * events and completes the EnterPlayerName tutorial prompt. Every input change is revalidated
 * through UserService and shown as colours and submit state. Submit unsubscribes, then sends the
 * name with UserService.UpdateUser; success invokes OnDismiss, and failure shows an alert whose
 * acknowledgement resubscribes so the user can try again. The controller never removes itself;
 * closing is left to whoever handles OnDismiss.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using static TorneVik.Common.Errors.Users;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class EditPlayerNameViewController : ViewController
    {
        /// <summary>
        /// Invoked after a successful save and on cancel or back.
        /// </summary>
        public Action OnDismiss { get; set; }
        /// <summary>
        /// Invoked when the Facebook login child raises LoginFinished.
        /// </summary>
        public Action OnFacebookLoginFinished { get; set; }
        private EditPlayerNameFacebookLoginViewController FacebookLoginVC{ get; set; }

        /// <summary>
        /// All setup runs inside ExecuteWhenLoaded. inLoginScreen picks the title text.
        /// isEditNameTutorial leaves the input empty instead of prefilling the current truncated
        /// name. The Facebook child is created only while FacebookLoginVC is null, so calling Init
        /// again does not duplicate it.
        /// </summary>
        public void Init(bool inLoginScreen, bool showFacebookLogin, bool closeButtonVisible, bool isEditNameTutorial = false, AnalyticModels.ConnectionInfo.FacebookConnectContext facebookConnectContext = AnalyticModels.ConnectionInfo.FacebookConnectContext.EditNamePopup)
        {
            ExecuteWhenLoaded(() =>
            {
                var view = GetView<EditPlayerNameView>();
                view.Init();
                view.CloseButtonVisible = closeButtonVisible;
                view.TitleText = inLoginScreen ? "WHAT'S YOUR NAME?" : "Edit Player Name";
                // With a minimum of 3 and a maximum of 16, the hint reads "*Player name must be
                // between 3-16 characters".
                view.LengthValidationText = "*Player name must be between {0}-{1} characters".FormatText(GameConfigurations.PlayerProfile.DisplayNameMinLength, GameConfigurations.PlayerProfile.DisplayNameMaxLength);
                if (!isEditNameTutorial)
                {
                    view.InputText = PlayerProfileService.Instance.LocalPlayerProfile.Player.TruncatedDisplayName();
                }
                view.CharacterLimit = GameConfigurations.PlayerProfile.DisplayNameMaxLength;
                view.IsFacebookLoginMode = showFacebookLogin;
                if (showFacebookLogin && FacebookLoginVC == null)
                {
                    FacebookLoginVC = this.InstantiateChildUiViewController<EditPlayerNameFacebookLoginViewController>(view.FacebookLoginButtonNode, true);
                    FacebookLoginVC.FacebookConnectContext = facebookConnectContext;
                    FacebookLoginVC.LoginFinished += FacebookLoginFinishedHandler;
                    FacebookLoginVC.DeferRemovalUntilParentDidDisappear = true;
                }
                // Validates the starting text so the colours and submit button match the prefilled
                // name or the empty tutorial input.
                UpdateViewState();
            });
        }
            
        protected override void ViewDidBecomeVisible()
        {
            // Events are subscribed each time the view becomes visible. The submit and cancel
            // handlers remove them.
            this.RegisterEvents();
            TutorialService.Instance.CompletePrompt(TutorialPrompt.EnterPlayerName);
        }

        protected override void ViewWillDisappear()
        {
            // Only the Facebook subscription is dropped here. The view's events are removed by the
            // submit and cancel handlers.
            if (FacebookLoginVC != null) {
                FacebookLoginVC.LoginFinished -= FacebookLoginFinishedHandler;
            }
        }

        protected override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            // Clears any activity indicator the submit path may still be showing when the view
            // goes away.
            UIService.Instance.HideActivityIndicator();
        }

        #region View Events

        private void RegisterEvents()
        {
            var view = GetView<EditPlayerNameView>();
            WoFDebug.Assert(view != null, "EditPlayerName RegisterEvents is being called when the view doesn't exist");
            view.NameChangeSubmitted += NameSubmittedHandler;
            view.BackButtonPressed += CancelledHandler;
            view.NameInputChanged += NameInputChangedHandler;
        }

        private void UnregisterEvents()
        {
            var view = GetView<EditPlayerNameView>();
            view.NameChangeSubmitted -= NameSubmittedHandler;
            view.BackButtonPressed -= CancelledHandler;
            view.NameInputChanged -= NameInputChangedHandler;
        }

        /// <summary>
        /// Unsubscribes first, so further taps on submit or back during the request reach no
        /// handler. That prevents a second save or a dismissal while the save is in flight.
        /// </summary>
        private void NameSubmittedHandler(object sender, EventArgs args)
        {
            UnregisterEvents();

            // Before the EnterPlayerName prompt is completed, a screen transition is used instead
            // of the "Saving Your Name" indicator.
            if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.EnterPlayerName))
            {
                UIService.Instance.StartScreenTransition();
            }
            else
            {
                UIService.Instance.ShowActivityIndicator("Saving Your Name");
            }

            var view = GetView<EditPlayerNameView>();
            var input = view.InputText;

            UserService.Instance.UpdateUser(displayName: input, callback: (error) =>
            {
                // A null error means the save succeeded.
                if (error == null)
                {
                    OnDismiss.SafeCall();
                }
                else
                {
                    //Generic error dialog
                    WoFDebug.LogCommonError(error);
                    WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);
                    var title = "Connection Error";
                    var message = "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.";

                    // An InvalidUsername error replaces the generic connection text. ErrorCode and
                    // StatusCode are zeroed before they are passed to the alert, so the alert
                    // receives 0 for both.
                    if (error.ErrorCode == InvalidUsername.ErrorCode)
                    {
                        title = "Username Error";
                        message = "That username is not allowed.";

                        error.ErrorCode = 0;
                        error.StatusCode = default(System.Net.HttpStatusCode);
                    }

                    AlertService.Instance.AlertUser(AlertType.Acknowledgment, title, message, (response) =>
                    {
                        // Acknowledging the alert resubscribes the view events so the user can
                        // edit the name and submit again.
                        RegisterEvents();
                        UIService.Instance.HideActivityIndicator();
                    }, 
                    error.ErrorCode, (int)error.StatusCode, AlertCategory.Normal);
                }
            });
        }

        private void NameInputChangedHandler(object sender, EventArgs args)
        {
            UpdateViewState();
        }

        private void CancelledHandler(object sender, EventArgs args)
        {
            UnregisterEvents();
            OnDismiss.SafeCall();
        }

        #endregion

        /// <summary>
        /// Runs from Init and on every input change. Empty or null text shows the enter-name label.
        /// The three UserService checks are computed independently and passed straight to
        /// SetSubmissionAllowed.
        /// </summary>
        private void UpdateViewState()
        {
            var view = GetView<EditPlayerNameView>();
            var playerName = view.InputText;

            var shouldShowEnterNameLabel = playerName.IsNullOrEmpty();

            var charsValid = UserService.AreDisplayNameCharsValid(playerName);
            var lengthValid = UserService.IsDisplayNameLengthValid(playerName);
            var nameValid = UserService.IsDisplayNameValid(playerName);

            view.EnterNameLabelActive = shouldShowEnterNameLabel;
            view.SetSubmissionAllowed(nameValid, charsValid, lengthValid);
        }

        private void FacebookLoginFinishedHandler(object sender, EventArgs args)
        {
            OnFacebookLoginFinished.SafeCall();
        }
    }
}
