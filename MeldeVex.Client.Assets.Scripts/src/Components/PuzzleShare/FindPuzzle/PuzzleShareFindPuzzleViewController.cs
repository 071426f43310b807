/*
 * Runs the screen where a player types a shared puzzle's code, looks the puzzle up, and then plays
 * it now or saves it for later. ViewDidLoad builds the keyboard and board child controllers under
 * the view's placeholders. Init must come after ViewDidLoad to start keyboard input and hide the
 * board. A submitted code puts the keyboard in its searching state and asks PuzzleShareService for
 * the puzzle: success hides the keyboard and fills the board, while failure returns to typing. The
 * found puzzle and show are kept in fields that the play and play-later handlers read, and Pat's
 * sprite and line are updated at each step.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;
using P = MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PuzzleShareInfo;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.FindPuzzle
{
    public class PuzzleShareFindPuzzleViewController : ViewController
    {
        #region Properties
        /// <summary>
        /// Called when back is pressed; the owner decides how to close the screen.
        /// </summary>
        public Action DismissView { get; set; }
        /// <summary>
        /// Called after the found puzzle's show has been launched.
        /// </summary>
        public Action PlayButtonPressed { get; set; }

        private PatSaysViewController PatSaysVC { get; set; }
        private PuzzleShareFindPuzzleKeyboardViewController FindPuzzleKeyboardVC { get; set; }
        private PuzzleShareFindPuzzleBoardViewController PuzzleShareFindPuzzleBoardVC { get; set; }

        /// <summary>
        /// Both fields are set together, and only by a successful lookup. The board whose buttons
        /// read them is shown only after that.
        /// </summary>
        private Show ReceivedShow { get; set; } // Show to launch if player starts this puzzle
        private SharedPuzzle SharedPuzzle { get; set; } // Puzzle to possibly launch if player starts

        #endregion

        #region Life Cycle

        public override NavigationContentType NavigationContentType {
            get {
                return NavigationContentType.ClaimControl;
            }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(MeldeVex.Client.Assets.Scripts.Components.PlayerHeader.HeaderConfig.Minimized(), false);
        }

        /// <summary>
        /// Needs the child controllers that ViewDidLoad creates. The keyboard's Init comes before
        /// SetState because SetState reconfigures the keyboard manager that Init creates. A
        /// non-null initialPuzzleCode fills in the input in advance.
        /// </summary>
        public void Init(string initialPuzzleCode = null)
        {
            FindPuzzleKeyboardVC.Init(GetView<PuzzleShareFindPuzzleView>().KeyboardPlaceholder);
            FindPuzzleKeyboardVC.SetState(PuzzleShareFindPuzzleKeyboardState.KEYBOARD, initialPuzzleCode);
            PuzzleShareFindPuzzleBoardVC.SetViewIsVisible(false, false);
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.PuzzleShareMenuDepths.PuzzleShareFindMenuDepth, true);

            var view = GetView<PuzzleShareFindPuzzleView>();

            FindPuzzleKeyboardVC = ViewControllerExtensions.InstantiateUiViewController<PuzzleShareFindPuzzleKeyboardViewController>();
            AddChild(FindPuzzleKeyboardVC, FindPuzzleKeyboardVC.transform);
            FindPuzzleKeyboardVC.ResetTransformToNewParent(view.KeyboardPlaceholder);

            PuzzleShareFindPuzzleBoardVC = ViewControllerExtensions.InstantiateUiViewController<PuzzleShareFindPuzzleBoardViewController>();
            AddChild(PuzzleShareFindPuzzleBoardVC, PuzzleShareFindPuzzleBoardVC.transform);
            PuzzleShareFindPuzzleBoardVC.ResetTransformToNewParent(view.BoardPlaceholder);
        }

        protected override void ViewWillAppear()
        {
            // Runs on every ViewWillAppear. On the first call, UpdatePat also creates the Pat
            // controller.
            UpdatePat(PatAssetHelper.PatSpriteType.Neutral, "ENTER YOUR UNIQUE PUZZLE CODE.");
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<PuzzleShareFindPuzzleView>();
            // These handlers are removed in ViewWillDisappear, so each appearance subscribes only
            // once.
            view.BackButtonPressed += BackButtonPressedHandler;
            FindPuzzleKeyboardVC.SubmitButtonPressed += KeyboardSubmitButtonPressedHandler;
            PuzzleShareFindPuzzleBoardVC.PlayButtonPressed += BoardPlayButtonPressedHandler;
            PuzzleShareFindPuzzleBoardVC.PlayLaterButtonPressed += PlayLaterButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PuzzleShareFindPuzzleView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            FindPuzzleKeyboardVC.SubmitButtonPressed -= KeyboardSubmitButtonPressedHandler;
            PuzzleShareFindPuzzleBoardVC.PlayButtonPressed -= BoardPlayButtonPressedHandler;
            PuzzleShareFindPuzzleBoardVC.PlayLaterButtonPressed -= PlayLaterButtonPressedHandler;
        }

        #endregion

        #region EventHandler
        
        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            DismissView.Invoke();
        }

        /// <summary>
        /// Can only be reached after a lookup has filled SharedPuzzle and ReceivedShow, because the
        /// board stays hidden until then. Analytics is recorded before the show is launched, and
        /// the owner is notified last.
        /// </summary>
        private void BoardPlayButtonPressedHandler(object sender, EventArgs e) {
            Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new P(P.ActionType.Play, P.PageType.FindPuzzle, SharedPuzzle.Id, P.SharingType.TextMessage, null, false, null, null, null));

            GameManager.Instance.LaunchPuzzleShareShow(ReceivedShow, SharedPuzzle);
            CoEx.SafeCall(PlayButtonPressed);
        }

        /// <summary>
        /// Records the entered code together with the number of plays this player created. It then
        /// shows the searching state while the lookup runs.
        /// </summary>
        private void KeyboardSubmitButtonPressedHandler(object sender, PuzzleShareFindPuzzleKeyboardEventArgs e)
		{
            var analytics = Singleton<AnalyticsService>.Instance;
            var sharedPuzzlePlays = Singleton<PuzzleShareService>.Instance.PuzzlePlaysCreatedByMe;
            analytics.TrackPuzzleShareEvent(new P(P.ActionType.EnterCode, P.PageType.FindPuzzle, e.PuzzleCode, P.SharingType.TextMessage, null, false, null, null, sharedPuzzlePlays));

            FindPuzzleKeyboardVC.SetState(PuzzleShareFindPuzzleKeyboardState.LOOKINGFORPUZZLE);
            UpdatePat(PatAssetHelper.PatSpriteType.Neutral, "LET'S SEE IF WE CAN FIND THAT PUZZLE.");
            


            Singleton<PuzzleShareService>.Instance.GetShowForPuzzlePlay(e.PuzzleCode, (sharedPuzzle, show, error) =>
            {
                // Any error returns the player to typing, but only a networking error also shows
                // an alert, so a wrong code just gets Pat's shrug. SetState with KEYBOARD and no
                // initial code clears the typed code, so the player starts again from empty.
                if (error != null)
                {
                    if (error == TorneVik.Common.Errors.General.NetworkingError)
                    {
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    }
                    
                    FindPuzzleKeyboardVC.SetState(PuzzleShareFindPuzzleKeyboardState.KEYBOARD);
                    UpdatePat(PatAssetHelper.PatSpriteType.Shrug, "HMMM... CAN'T FIND IT. TRY AGAIN!");
                }
                else
				{
					FindPuzzleKeyboardVC.SetViewIsVisible(false, false);
					UpdatePat(PatAssetHelper.PatSpriteType.ThumbsUp, "FOUND IT!");

                    PuzzleShareFindPuzzleBoardVC.SetViewIsVisible(true);

                    // Stored before Init and the thumbnail request, which both read SharedPuzzle;
                    // the play handlers read both fields later.
                    SharedPuzzle = sharedPuzzle;
                    ReceivedShow = show;

					// The board texture starts as null. CreatePuzzleThumb calls SetBoardTexture
					// once the board-only render is ready.
					PuzzleShareFindPuzzleBoardVC.Init(SharedPuzzle.Creator, null, SharedPuzzle.Clue);

                    // Get the board around the board of the puzzle to show in the view
                    Singleton<PuzzleShareManager>.Instance.CreatePuzzleThumb(SharedPuzzle, RenderType.OnlyBoard, false, PuzzleShareFindPuzzleBoardVC.SetBoardTexture);
				}
            }); 
        }

        /// <summary>
        /// Saves the found puzzle to the playlist while an activity indicator shows. On success the
        /// screen resets to an empty keyboard and hides the board, ready for another code. On
        /// failure an alert appears and the board stays, so the player can try again or play.
        /// </summary>
        private void PlayLaterButtonPressedHandler(object sender, EventArgs e)
        {
            Singleton<UIService>.Instance.ShowActivityIndicator(string.Empty);
            Singleton<PuzzleShareService>.Instance.AddPuzzleToPlaylist(SharedPuzzle.Id, (sharedPuzzle, error) => {
                
                Singleton<UIService>.Instance.HideActivityIndicator();

                if (error != null) {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }
                else {
                    FindPuzzleKeyboardVC.SetViewIsVisible(true, false);
                    FindPuzzleKeyboardVC.SetState(PuzzleShareFindPuzzleKeyboardState.KEYBOARD);
                    UpdatePat(PatAssetHelper.PatSpriteType.Neutral, "ENTER YOUR UNIQUE PUZZLE CODE.");
                    PuzzleShareFindPuzzleBoardVC.SetViewIsVisible(false, false);
                }
            });
        }
        
        #endregion

        #region Utilities

        /// <summary>
        /// Creates the Pat controller on the first call and reuses it afterwards, initialising it
        /// again with the new sprite and line each time.
        /// </summary>
        private void UpdatePat(PatAssetHelper.PatSpriteType patType, string patText)
        {
            PuzzleShareFindPuzzleView view = GetView<PuzzleShareFindPuzzleView>();
            if (PatSaysVC == null) {
                PatSaysVC = ViewControllerExtensions.InstantiateUiViewController<PatSaysViewController>();
                AddChild(PatSaysVC, PatSaysVC.transform);
                PatSaysVC.ResetTransformToNewParent(view.PatPlaceholder);
            }

            PatSaysVC.Init(view.PatPlaceholder, patType, patText);
        }
        #endregion
    }
}
