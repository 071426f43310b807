/*
 * Drives the share screen for one SharedPuzzle: setting SharedPuzzle fills the view's code and
 * clue, and ViewDidAppear wires the view's four button events to handlers that ViewWillDisappear
 * removes. The post and messenger paths first run LoginWithFacebook and continue only on a clean
 * login without an account switch. They show an activity indicator around the service call, track
 * analytics on success and route the outcome through HandleShareResult. The text path hands the
 * puzzle and the large picture to the native share service at once. SharedPuzzle must be set
 * before any share button is pressed, because every handler reads its Id.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using static MeldeVex.Client.Assets.Scripts.Constants.DeepLinks;
using TorneVik;
using TorneVik.Common;
using JetBrains.Annotations;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    /// <summary>
    /// Shares a puzzle by social feed post, messenger request or native text message. PuzzleShared
    /// fires only after a share succeeds, or right after the text share is handed off.
    /// </summary>
    public class PuzzleShareInviteScreenViewController : ViewController
    {
        private const string ImageType = "image/png";
        /// <summary>
        /// Backing field for SharedPuzzle; the share handlers read it through the property when a
        /// button is pressed, not when the screen opens.
        /// </summary>
        private SharedPuzzle _sharedPuzzle;

        /// <summary>
        /// Relayed from the view's finish tap without any other work.
        /// </summary>
        public event EventHandler FinishButtonPressed;
        public event EventHandler PuzzleShared;

        public SharedPuzzle SharedPuzzle
        {
            get
            {
                return _sharedPuzzle;
            }
            set
            {
                _sharedPuzzle = value;
                var view = GetView<PuzzleShareInviteScreenView>();
                // A null puzzle shows empty code and clue instead of throwing.
                view.PuzzleCode = _sharedPuzzle == null ? string.Empty : _sharedPuzzle.Id;
                view.Clue = _sharedPuzzle == null ? string.Empty : _sharedPuzzle.Clue;
            }
        }
        public byte[] PictureForSharing { get; set; }

        /// <summary>
        /// Only the text share path reads this image, passing it with the puzzle to the native
        /// share service.
        /// </summary>
        public byte[] PictureForSharingBig { get; set; }

        protected override void ViewDidAppear()
        {
            var view = GetView<PuzzleShareInviteScreenView>();
            // The Android-specific message is always shown, whatever platform is running.
            view.ShowAndroidSpecificWarningMessage(true);

            view.RegisterCallbacks();

            // Subscribed after RegisterCallbacks and removed in ViewWillDisappear, so button taps
            // on a hidden screen don't reach these handlers.
            view.PostButtonPressed += PostButtonPressedHandler;
            view.ShareButtonPressed += ShareButtonPressedHandler;
            view.TextButtonPressed += TextButtonPressedHandler;
            view.FinishButtonPressed += FinishButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PuzzleShareInviteScreenView>();

            view.PostButtonPressed -= PostButtonPressedHandler;
            view.ShareButtonPressed -= ShareButtonPressedHandler;
            view.TextButtonPressed -= TextButtonPressedHandler;
            view.FinishButtonPressed -= FinishButtonPressedHandler;
        }

        /// <summary>
        /// Connects to Facebook only if not already connected. On failure, a generic alert is shown
        /// unless the standard Facebook handling covers the error, and the error is still passed to
        /// the callback.
        /// </summary>
        static void LoginWithFacebook(Action<Error, bool> onComplete)
        {
            // When already connected, the callback gets no error and no account switch, so the
            // caller goes straight on to sharing.
            if (!FacebookService.Instance.IsFacebookConnected)
            {
                // Records the connect context before login so analytics link the login to puzzle
                // sharing.
                AnalyticsService.Instance.LastFacebookConnectContext = Components.Analytics.AnalyticModels.ConnectionInfo.FacebookConnectContext.PuzzleShare;

                UIService.Instance.ShowActivityIndicator("Logging You In");

                // switchedAccounts comes from the login result and is passed on unchanged; both
                // share paths treat true as a reason to stop.
                FacebookService.Instance.LoginWithFacebook((error, switchedAccounts) =>
                {
                    UIService.Instance.HideActivityIndicator();

                    if (error != null && !error.HandleStandardFacebookErrors())
                    {
                        AlertService.Instance.AlertGenericNetworkError(error);
                    }

                    onComplete.SafeCall(error, switchedAccounts);
                });
            }
            else
            {
                onComplete.SafeCall(null, false);
            }
        }

        /// <summary>
        /// Success shows a thumbs-up confirmation and raises PuzzleShared. A user cancellation is
        /// silent, errors the standard Facebook handling covers get no extra alert, and any other
        /// error gets the generic network alert. For example, a cancelled messenger request leaves
        /// the screen as it is and raises no event.
        /// </summary>
        private void HandleShareResult(Error error)
        {
            if (error == null)
            {
                PatSaysViewController.ShowPatSays(PatAssetHelper.PatSpriteType.ThumbsUp, "Puzzle sent!");
                PuzzleShared.InvokeIfNotNull(this);
            }
            else if (error != Errors.General.UserCancelledOperation && !error.HandleStandardFacebookErrors())
            {
                AlertService.Instance.AlertGenericNetworkError(error);
            }
        }

        private void PostButtonPressedHandler(object sender, EventArgs e)
        {
            // If the login fails, nothing more happens here, because LoginWithFacebook has already
            // shown any needed alert.
            LoginWithFacebook((err, switchedAccounts) =>
            {
                // If logging in switched to another account, posting is skipped.
                if (err == null && !switchedAccounts)
                {
                    UIService.Instance.ShowActivityIndicator("Publishing Your Puzzle");

                    // With an Id of X12, the caption's second line reads PUZZLE CODE: X12.
                    var captionMessage = string.Format("Solve the puzzle I made on MeldeVex Free Play!\nPUZZLE CODE: {0}", SharedPuzzle.Id);
                    // The fifth argument builds a key=value&key=value query from the deep-link
                    // constants, carrying the puzzle Id and the PuzzleShare feature name. The
                    // board image URL is passed alongside it.
                    FacebookService.Instance.PostToFeed(AppLinkType.SharedPuzzle,
                                                        "MeldeVex",
                                                        "MeldeVex",
                                                        captionMessage,
                                                        string.Format("{0}={1}&{2}={3}", QueryKeys.SharedPuzzleId, SharedPuzzle.Id, QueryKeys.Feature, FeatureName.PuzzleShare),
                                                        SharedPuzzle.BoardImageUrl,
                                                        error => {
                                                            // Hidden before the result is handled, so the
                                                            // indicator is gone on both success and failure.
                                                            UIService.Instance.HideActivityIndicator();

                                                            if (error == null)
                                                            {
                                                                // Analytics are recorded only when the post
                                                                // succeeds.
                                                                AnalyticsService.Instance.TrackPuzzleShareEvent(
                                                                    new PuzzleShareInfo(
                                                                        Components.Analytics.AnalyticModels.PuzzleShareInfo.ActionType.Share,
                                                                        Components.Analytics.AnalyticModels.PuzzleShareInfo.PageType.SharePuzzle,
                                                                        SharedPuzzle.Id,
                                                                        Components.Analytics.AnalyticModels.PuzzleShareInfo.SharingType.Facebook)
                                                                );
                                                            }

                                                            // Called for every result, so errors and
                                                            // cancellations go through the same handling as
                                                            // success.
                                                            HandleShareResult(error);
                                                        });
                }
            });
        }

        private void ShareButtonPressedHandler(object sender, EventArgs e)
        {
            LoginWithFacebook((err, switchedAccounts) =>
            {
                // As with posting, the request is sent only when the login was clean and no
                // account switch happened.
                if (err == null && !switchedAccounts)
                {
                    UIService.Instance.ShowActivityIndicator("Preparing a Message");

                    // The request carries only the puzzle Id plus fixed title and message text;
                    // the service does the sending.
                    PuzzleShareService.Instance.SendFacebookPuzzleRequest(SharedPuzzle.Id, "MeldeVex", "Solve the puzzle I made on MeldeVex Free Play!",
                        error => {
                            UIService.Instance.HideActivityIndicator();

                            if (error == null)
                            {
                                // Tagged as Messenger rather than Facebook, which is what tells
                                // the two Facebook routes apart in the tracked events.
                                AnalyticsService.Instance.TrackPuzzleShareEvent(
                                    new PuzzleShareInfo(
                                        Components.Analytics.AnalyticModels.PuzzleShareInfo.ActionType.Share,
                                        Components.Analytics.AnalyticModels.PuzzleShareInfo.PageType.SharePuzzle,
                                        SharedPuzzle.Id,
                                        Components.Analytics.AnalyticModels.PuzzleShareInfo.SharingType.Messenger)
                                );
                            }

                            HandleShareResult(error);
                        });
                }
            });
        }

        /// <summary>
        /// The result of the native share isn't checked: the event is tracked and PuzzleShared is
        /// raised as soon as the share sheet is handed off.
        /// </summary>
        private void TextButtonPressedHandler(object sender, EventArgs e)
        {
            // Unlike the Facebook paths, this path needs no login and shows no activity indicator,
            // and analytics are recorded before the share starts.
            AnalyticsService.Instance.TrackPuzzleShareEvent(
                new PuzzleShareInfo(
                    Components.Analytics.AnalyticModels.PuzzleShareInfo.ActionType.Share,
                    Components.Analytics.AnalyticModels.PuzzleShareInfo.PageType.SharePuzzle,
                    SharedPuzzle.Id,
                    Components.Analytics.AnalyticModels.PuzzleShareInfo.SharingType.TextMessage)
            );

            // Receives the whole SharedPuzzle and the large picture, not just the Id.
            PuzzleShareService.Instance.SendThroughNativeServices(SharedPuzzle, PictureForSharingBig);
            PuzzleShared.InvokeIfNotNull(this);
        }

        private void FinishButtonPressedHandler(object sender, EventArgs e)
        {
            // Only relays the tap; what happens after finishing is left to subscribers.
            FinishButtonPressed.InvokeIfNotNull(this);
        }
    }
}
