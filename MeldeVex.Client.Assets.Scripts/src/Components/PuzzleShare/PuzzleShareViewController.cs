/*
 * Drives a multi-stage puzzle-making flow: the player's puzzle menu, a category pick, entering the
 * answer word, and sending the finished puzzle to friends. SetStage is the single entry point that
 * switches stages; it creates each stage's child controller on first use, keeps exactly one of
 * them active, and swaps the visible help button. Event handlers from the child controllers and
 * the back button move between stages. A shared SharedPuzzle record carries the clue, answer and
 * server id through the stages. While the view is shown, two extra cameras render a 3D board and
 * the UI layer on top.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Components;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Background;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.ShowSet;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.FindPuzzle;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.PuzzleShare;
using TorneVik.Common;
using Errors = MeldeVex.Common.Constants.Errors;


namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    /// <summary>
    /// The stage order is PlayerPuzzles, SelectCategory, MakePuzzleWord, then Share; the back
    /// button walks it in reverse. Entering PlayerPuzzles resets the working puzzle.
    /// </summary>
    public class PuzzleShareViewController : ViewController
	{
        public PuzzleShareViewController(){}

	    public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        /// <summary>
        /// Asks the navigation layer for a minimized header while this view is shown.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Minimized(), false);
        }

        #region private properties
        /// <summary>
        /// Stage most recently passed to SetStage; the back button and OpenFindPuzzleView branch on
        /// it.
        /// </summary>
        private PuzzleShareCreationStages CurrentCreationStage { get; set; }

        /// <summary>
        /// Every stage controller created so far, in creation order; ActivatePuzzleViewController
        /// walks this list to show one and hide the rest.
        /// </summary>
        private List<ViewController>                            PuzzleShareStagesVC { get; set; }
        private PuzzleSharePuzzlesMenuViewController            PlayerPuzzlesVC { get; set; }
        private PuzzleShareSelectCategoryViewController         SelectCategoryVC { get; set; }
        private PuzzleShareMakePuzzleViewController             MakePuzzleVC { get; set; }
        private PuzzleShareInviteScreenViewController           InviteScreenVC { get; set; }
        private PuzzleShareFindPuzzleViewController             PuzzleShareFindPuzzleVC { get; set; }

        /// <summary>
        /// The help button currently shown, or null; at most one of the three help buttons below is
        /// visible at a time.
        /// </summary>
        private HelpButtonViewController CurrentHelpButtonVC { get; set; }
        private HelpButtonViewController CommonHelpButtonVC { get; set; }
        private HelpButtonViewController CategoriesHelpButtonVC { get; set; }
        private HelpButtonViewController EnterPuzzleHelpButtonVC { get; set; }

        /// <summary>
        /// Created lazily by ShowBoard on the first stage that needs a board, then reused by later
        /// stages and handed to the make-puzzle controller.
        /// </summary>
        private BoardManager BoardManager { get; set; }
        private ShowSetViewController ShowSetVC { get; set; }

        /// <summary>
        /// Each camera and its GameObject are created and destroyed together by the Switch methods;
        /// a null GameObject means the camera is currently off.
        /// </summary>
        private Camera Camera3D { get; set; }
        private Camera CameraUI { get; set; }
        private GameObject Camera3DGameObject { get; set; }
        private GameObject CameraUIGameObject { get; set; }

        /// <summary>
        /// Invoked when back is pressed on the first stage, so the owner can close this view.
        /// </summary>
        public Action DismissView { get; set; }

        /// <summary>
        /// Images produced while creating or updating a puzzle; the Share stage passes them to the
        /// invite screen and then clears them here.
        /// </summary>
        private byte[] PictureForSharing { get; set; }
        private byte[] PictureForSharingBig { get; set; }

        /// <summary>
        /// The puzzle being built. Clue is set on category pick, Answer on submit, and Id once the
        /// server has accepted it.
        /// </summary>
        private SharedPuzzle SharedPuzzle { get; set; }

        /// <summary>
        /// One-shot hook run by ViewWillAppear in place of the default stage; it is cleared after
        /// use.
        /// </summary>
        public Action                   RequestCustomStage { get; set; }
        /// <summary>
        /// Stage the back button returns to from Share. It is set only on entering MakePuzzleWord
        /// and cleared on the first two stages and after a successful share, so back goes to the
        /// word editor only while the puzzle is still unshared.
        /// </summary>
        private PuzzleShareCreationStages? SharedPuzzleShareCameFrom { get; set; }
        #endregion

        #region open/close find puzzle view
        /// <summary>
        /// Opens the find-puzzle screen only from the PlayerPuzzles stage. From any other stage it
        /// just returns to PlayerPuzzles and ignores puzzleCode, so a second call is needed to open
        /// it.
        /// </summary>
        public void OpenFindPuzzleView(string puzzleCode = null)
        {
            if (CurrentCreationStage == PuzzleShareCreationStages.PlayerPuzzles)
            {
                // A null check keeps repeated calls from stacking a second find-puzzle screen.
                if (PuzzleShareFindPuzzleVC == null)
                {
                    PuzzleShareFindPuzzleVC = ViewControllerExtensions.InstantiateUiViewController<PuzzleShareFindPuzzleViewController>(null);
                    Singleton<ViewManager>.Instance.AddViewController(PuzzleShareFindPuzzleVC);
                    PuzzleShareFindPuzzleVC.DismissView += OnPuzzleShareFindPuzzleClosed;
                    PuzzleShareFindPuzzleVC.PlayButtonPressed += OnPuzzleShareFindPuzzlePlayButtonPressed;
                    PuzzleShareFindPuzzleVC.Init(puzzleCode);

                    // Hides every stage controller so only the find-puzzle screen is visible;
                    // closing it restores PlayerPuzzles through OnPuzzleShareFindPuzzleClosed.
                    DeactivateAllPuzzleViewControllers();
                }
            }
            else
            {
                SetStage(PuzzleShareCreationStages.PlayerPuzzles);
            }
        }

        /// <summary>
        /// Removes the find-puzzle screen if open; onDidDisappear is forwarded to the view manager,
        /// and nothing is called when no screen is open.
        /// </summary>
        public void CloseFindPuzzleView(Action onDidDisappear = null)
        {
            if (PuzzleShareFindPuzzleVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(PuzzleShareFindPuzzleVC, onDidDisappear);
                // Clearing the reference lets OpenFindPuzzleView create a fresh screen next time.
                PuzzleShareFindPuzzleVC = null;
            }
        }
        #endregion

        #region open make puzzle
        /// <summary>
        /// Has no effect unless the flow is on its first stage.
        /// </summary>
        public void OpenMakePuzzleView()
        {
            if (CurrentCreationStage == PuzzleShareCreationStages.PlayerPuzzles)
            {
                SetStage(PuzzleShareCreationStages.SelectCategory);
            }
        }

        /// <summary>
        /// Jumps straight to the Share stage for an existing puzzle. An activity indicator covers
        /// the wait for the large share image, and the stage changes only when the image callback
        /// arrives.
        /// </summary>
        public void OpenShareCreatedPuzzleMenu(SharedPuzzle puzzle)
        {
            SharedPuzzle = puzzle;

            Singleton<UIService>.Instance.ShowActivityIndicator("Loading");

            Singleton<PuzzleShareManager>.Instance.GetPuzzleBigImageForSharing(puzzle, false, "Can you solve this puzzle\nI made for you?", (puzzleImage) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();

                PictureForSharingBig = puzzleImage;

                // PictureForSharing is not set on this path, so the invite screen receives
                // whatever it currently holds, normally null because the Share stage clears it.
                SetStage(PuzzleShareCreationStages.Share);
            });
        }
        #endregion

        /// <summary>
        /// Unsubscribes from each created stage controller's events and removes it as a child. The
        /// help buttons, board and find-puzzle screen are left as they are.
        /// </summary>
        public void Cleanup()
        {
            if (PlayerPuzzlesVC != null)
            {
                PlayerPuzzlesVC.CreatePuzzleButtonPressed -= CreatePuzzleButtonHandler;
                RemoveChild(PlayerPuzzlesVC);
                PlayerPuzzlesVC = null;
            }
            if (SelectCategoryVC != null)
            {
                SelectCategoryVC.CategoryChosenButtonPressed -= CategoryChosenButtonPressedHandler;
                SelectCategoryVC.CategoryLoadingComplete -= CategoryLoadingCompleteHandler;
                SelectCategoryVC.CategoryLoadingFailed -= CategoryLoadingFailedHandler;

                RemoveChild(SelectCategoryVC);
                SelectCategoryVC = null;
            }
            if (MakePuzzleVC != null)
            {
                MakePuzzleVC.SubmitButtonPressed -= CreatePuzzleSubmitHandler;
                RemoveChild(MakePuzzleVC);
                MakePuzzleVC = null;
            }
            if (InviteScreenVC != null)
            {
                InviteScreenVC.FinishButtonPressed -= FinishButtonPressedHandler;
                InviteScreenVC.PuzzleShared -= PuzzleSharedHandler;
                RemoveChild(InviteScreenVC);
                InviteScreenVC = null;
            }
        }

        /// <summary>
        /// Opens on the first stage unless a caller has queued a custom stage through
        /// RequestCustomStage.
        /// </summary>
        protected override void ViewWillAppear()
        {
            if (RequestCustomStage == null)
            {
                CurrentCreationStage = PuzzleShareCreationStages.PlayerPuzzles;
                SetStage(PuzzleShareCreationStages.PlayerPuzzles);
            }
            else
            {
                RequestCustomStage();
                // Cleared so the next appearance falls back to the default stage.
                RequestCustomStage = null;
            }
        }

        /// <summary>
        /// Builds the three help buttons in one shared container, all hidden; SetStage then shows
        /// the one that fits each stage.
        /// </summary>
        protected override void ViewDidLoad()
        {
            this.AddViewControllerPanel(UISettings.BaseDepths.PuzzleShareMenuDepths.PuzzleShareMenuDepth, true);
            PuzzleShareStagesVC = new List<ViewController>();

            PuzzleShareView puzzleShareView = GetView<PuzzleShareView>();

            this.CommonHelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(puzzleShareView.HelpButtonSpawnContainer.transform);
            this.CommonHelpButtonVC.Setup(HelpShiftSettings.PuzzleShareMainId, puzzleShareView.HelpButtonSpawnContainer);
            this.CommonHelpButtonVC.SetViewIsVisible(false);

            this.CategoriesHelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(puzzleShareView.HelpButtonSpawnContainer.transform);
            this.CategoriesHelpButtonVC.Setup(HelpShiftSettings.PuzzleShareCategoriesId, puzzleShareView.HelpButtonSpawnContainer);
            this.CategoriesHelpButtonVC.SetViewIsVisible(false);

            this.EnterPuzzleHelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(puzzleShareView.HelpButtonSpawnContainer.transform);
            this.EnterPuzzleHelpButtonVC.Setup(HelpShiftSettings.PuzzleShareEnterPuzzleId, puzzleShareView.HelpButtonSpawnContainer);
            this.EnterPuzzleHelpButtonVC.SetViewIsVisible(false);
        }

        /// <summary>
        /// Hooks the back button and turns on both cameras. This pairs with ViewWillDisappear,
        /// which calls the same toggles to turn them off again.
        /// </summary>
        protected override void ViewDidAppear()
        {
            PuzzleShareView puzzleShareView = GetView<PuzzleShareView>();
            puzzleShareView.BackButtonPressed += BackButtonPressedHandler;
            
            // The Switch methods toggle rather than set, so they must be called an equal number of
            // times on appear and disappear, or the cameras end up inverted.
            SwitchCamera3DStatus();
            SwitchCameraUIStatus();
        }

        /// <summary>
        /// Reverses ViewDidAppear: it unhooks the back button, closes find-puzzle, removes the 3D
        /// show set, cleans up the board and switches both cameras off.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            PuzzleShareView puzzleShareView = GetView<PuzzleShareView>();
            puzzleShareView.BackButtonPressed -= BackButtonPressedHandler;

            CloseFindPuzzleView();

            if (ShowSetVC != null)
                Singleton<ViewManager>.Instance.RemoveViewController(ShowSetVC);
            if(BoardManager != null)
                BoardManager.Cleanup();

            SwitchCamera3DStatus();
            SwitchCameraUIStatus();
        }

        /// <summary>
        /// Records the stage first, so handlers fired during the switch already see the new stage.
        /// Each case sets the header, background and board, creates and subscribes its controller
        /// on first use, activates it and picks the help button.
        /// </summary>
        private void SetStage(PuzzleShareCreationStages stage)
        {
            PuzzleShareView puzzleShareView = GetView<PuzzleShareView>();
            this.CurrentCreationStage = stage;
            switch (stage)
            {
                case PuzzleShareCreationStages.PlayerPuzzles:
                    // A fresh record has an empty Id, so the next submit creates a new puzzle
                    // instead of updating the previous one.
                    this.SharedPuzzle = new SharedPuzzle();
                    this.SharedPuzzleShareCameFrom = null;

                    puzzleShareView.SetViewHeaderText("PUZZLE MAKER");
                    this.SetBackgroundActive(true);

                    if (PlayerPuzzlesVC == null)
                    {
                        this.PlayerPuzzlesVC = this.InstantiateChildUiViewController<PuzzleSharePuzzlesMenuViewController>();
                        this.PlayerPuzzlesVC.ResetTransformToNewParent(puzzleShareView.transform);
                        this.PlayerPuzzlesVC.CreatePuzzleButtonPressed += CreatePuzzleButtonHandler;
                        PuzzleShareStagesVC.Add(this.PlayerPuzzlesVC);
                    }
                    ActivatePuzzleViewController(this.PlayerPuzzlesVC);
                    this.PlayerPuzzlesVC.Init();
                    ActivateHelpButtonViewController(CommonHelpButtonVC);

                    break;
                case PuzzleShareCreationStages.SelectCategory:
                    // The record can be null here if an update callback returned null; this guard
                    // keeps the Answer assignment from throwing.
                    if (this.SharedPuzzle == null)
                    {
                        this.SharedPuzzle = new SharedPuzzle();
                    }
                    // Only the answer is cleared; Clue and Id survive, so coming back from the
                    // word editor preselects the old category and a resubmit updates the same
                    // server puzzle.
                    this.SharedPuzzle.Answer = string.Empty;

                    this.SharedPuzzleShareCameFrom = null;

                    puzzleShareView.SetViewHeaderText("PICK A CATEGORY");
                    this.SetBackgroundActive(false);
                    // Loads an empty puzzle so the 3D board and show set already exist before the
                    // word stage uses BoardManager.
                    ShowBoard(null);

                    if (SelectCategoryVC == null)
                    {
                        this.SelectCategoryVC = this.InstantiateChildUiViewController<PuzzleShareSelectCategoryViewController>();
                        this.SelectCategoryVC.ResetTransformToNewParent(puzzleShareView.transform);
                        this.SelectCategoryVC.CategoryChosenButtonPressed += CategoryChosenButtonPressedHandler;
                        this.SelectCategoryVC.CategoryLoadingComplete += CategoryLoadingCompleteHandler;
                        this.SelectCategoryVC.CategoryLoadingFailed += CategoryLoadingFailedHandler;
                        PuzzleShareStagesVC.Add(this.SelectCategoryVC);
                    }
                    ActivatePuzzleViewController(this.SelectCategoryVC);
                    this.SelectCategoryVC.GetCategories();
                    ActivateHelpButtonViewController(CategoriesHelpButtonVC);

                    break;
                case PuzzleShareCreationStages.MakePuzzleWord:
                    this.SharedPuzzleShareCameFrom = PuzzleShareCreationStages.MakePuzzleWord;

                    puzzleShareView.SetViewHeaderText("ENTER PUZZLE");
                    this.SetBackgroundActive(false);
                    // Rebuilds the board with the current answer, with all letters revealed, so
                    // the editor starts from what was last entered.
                    ShowBoard(new Puzzle() { Answer = SharedPuzzle.Answer });
                    BoardManager.RevealAllLetters();

                    if (MakePuzzleVC == null)
                    {
                        this.MakePuzzleVC = this.InstantiateChildUiViewController<PuzzleShareMakePuzzleViewController>();
                        this.MakePuzzleVC.ResetTransformToNewParent(puzzleShareView.transform);
                        // Init runs only when the controller is first created, which relies on
                        // BoardManager keeping the same instance afterwards.
                        this.MakePuzzleVC.Init(BoardManager);
                        this.MakePuzzleVC.SubmitButtonPressed += CreatePuzzleSubmitHandler;
                        PuzzleShareStagesVC.Add(this.MakePuzzleVC);
                    }
                    ActivatePuzzleViewController(this.MakePuzzleVC);
                    // Pushes the current clue and answer on every entry, including when the
                    // controller is reused.
                    this.MakePuzzleVC.UpdateVariables(SharedPuzzle.Clue, SharedPuzzle.Answer);
                    ActivateHelpButtonViewController(EnterPuzzleHelpButtonVC);

                    break;
                case PuzzleShareCreationStages.Share:
                    puzzleShareView.SetViewHeaderText("SEND TO FRIENDS");
                    this.SetBackgroundActive(false);
                    ShowBoard(new Puzzle() { Answer = SharedPuzzle.Answer });
                    BoardManager.RevealAllLetters();

                    if (InviteScreenVC == null)
                    {
                        this.InviteScreenVC = this.InstantiateChildUiViewController<PuzzleShareInviteScreenViewController>();
                        this.InviteScreenVC.ResetTransformToNewParent(puzzleShareView.transform);
                        this.InviteScreenVC.FinishButtonPressed += FinishButtonPressedHandler;
                        this.InviteScreenVC.PuzzleShared += PuzzleSharedHandler;
                        PuzzleShareStagesVC.Add(this.InviteScreenVC);
                    }
                    // Hands the puzzle and images to the invite screen before activating it.
                    this.InviteScreenVC.SharedPuzzle = this.SharedPuzzle;
                    this.InviteScreenVC.PictureForSharing = this.PictureForSharing;
                    this.InviteScreenVC.PictureForSharingBig = this.PictureForSharingBig;
                    // Clears the local copies so a later Share entry without new images does not
                    // pass on stale ones.
                    PictureForSharing = null;
                    PictureForSharingBig = null;
                    ActivatePuzzleViewController(this.InviteScreenVC);
                    DeactivateHelpButtonViewController();

                    break;
                // Reached only for an enum value that has no case; the stage field is already
                // updated at this point.
                default:
                    WoFDebug.LogError("Trying to set unknown stage in PuzzleShareViewController");
                    break;
            }
        }

        #region help buttons
        /// <summary>
        /// Hides the current help button and shows the given one; passing null leaves none visible.
        /// </summary>
        private void ActivateHelpButtonViewController(HelpButtonViewController viewController)
        {
            if(CurrentHelpButtonVC != null)
            {
                CurrentHelpButtonVC.SetViewIsVisible(false);
                CurrentHelpButtonVC = null;
            }

            if(viewController != null)
            {
                viewController.SetViewIsVisible(true);
                CurrentHelpButtonVC = viewController;
            }
        }

        private void DeactivateHelpButtonViewController()
        {
            ActivateHelpButtonViewController(null);
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Finishing on the invite screen returns to the puzzle menu, which also resets the working
        /// puzzle.
        /// </summary>
        private void FinishButtonPressedHandler(object sender, EventArgs e)
        {
            SetStage(MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.PuzzleShareCreationStages.PlayerPuzzles);
        }

        /// <summary>
        /// After a share, back from Share goes to the puzzle menu instead of the word editor.
        /// </summary>
        private void PuzzleSharedHandler(object sender, EventArgs e)
        {
            SharedPuzzleShareCameFrom = null;
        }

        /// <summary>
        /// Logs a make-puzzle analytics event carrying the service's play counters, then starts the
        /// category stage.
        /// </summary>
        private void CreatePuzzleButtonHandler(object sender, EventArgs args)
        {
            Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo(PuzzleShareInfo.ActionType.MakePuzzle, PuzzleShareInfo.PageType.MainMenu, null, PuzzleShareInfo.SharingType.TextMessage, null, false, null, Singleton<PuzzleShareService>.Instance.PuzzlePlays, Singleton<PuzzleShareService>.Instance.PuzzlePlaysCreatedByMe));
            SetStage(PuzzleShareCreationStages.SelectCategory);
        }

        /// <summary>
        /// The stage is restored only after the find-puzzle screen has fully disappeared, and then
        /// one frame later, so PlayerPuzzles is reactivated once the removal has settled.
        /// </summary>
        private void OnPuzzleShareFindPuzzleClosed()
        {
            CloseFindPuzzleView(() =>
            {
                GameManager.Instance.DeferToEndOfNextFrame(() =>
                {
                    SetStage(PuzzleShareCreationStages.PlayerPuzzles);
                });
            });
        }

        /// <summary>
        /// Closes the search without restoring a stage, so the stage controllers stay hidden after
        /// DeactivateAllPuzzleViewControllers.
        /// </summary>
        private void OnPuzzleShareFindPuzzlePlayButtonPressed()
        {
            CloseFindPuzzleView();
        }

        /// <summary>
        /// A null args or an empty word is logged and dropped; the record and stage stay unchanged.
        /// </summary>
        private void CreatePuzzleSubmitHandler(object sender, PuzzleShareMakePuzzleEventArgs args)
        {
            if (args == null || String.IsNullOrEmpty(args.PuzzleWord))
            {
                WoFDebug.LogError("Handler was called with a null argument or tried to submit an empty word.");
                return;
            }

            SharedPuzzle.Answer = args.PuzzleWord;

            CreateOrUpdateSharedPuzzle();
        }

        /// <summary>
        /// Image callback from create or update; the images are kept for the next Share stage
        /// entry.
        /// </summary>
        private void OnSharedPuzzleImagesGenerated(byte[] image, byte[] imageBig)
        {
            PictureForSharing = image;
            PictureForSharingBig = imageBig;
        }

        /// <summary>
        /// Completion callback for create and update. On error the stage stays on MakePuzzleWord;
        /// on success the server's copy replaces the local record and the flow moves to Share.
        /// </summary>
        private void OnSharedPuzzleComplete(SharedPuzzle puzzle, Error error)
        {
            if (error != null)
            {
                // A server rejection of the puzzle content is reported in the editor; any other
                // error shows the generic network alert.
                if (error.ErrorCode == Errors.PuzzleShare.InvalidPuzzle.ErrorCode)
                {
                    MakePuzzleVC.ShowPatInvalidPuzzle();
                }
                else
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }
            }
            else
            {
                // Taking the returned puzzle stores its server Id, so a later edit and resubmit
                // goes through UpdatePuzzle.
                this.SharedPuzzle = puzzle;
                // A clue counts as trivial when it appears in the service's popular clues list;
                // this flag only feeds the analytics event.
                bool isClueTrivial = Singleton<PuzzleShareService>.Instance.Clues.Popular.Contains(this.SharedPuzzle.Clue);
                

                string clue = this.SharedPuzzle.Clue;
                Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo(PuzzleShareInfo.ActionType.Create, PuzzleShareInfo.PageType.MakePuzzle, this.SharedPuzzle.Id, PuzzleShareInfo.SharingType.TextMessage, clue, isClueTrivial, this.SharedPuzzle.Answer, null, null));

                SetStage(PuzzleShareCreationStages.Share);
            }
        }

        /// <summary>
        /// Picks create or update by whether the record already has a server Id. Both calls report
        /// images through OnSharedPuzzleImagesGenerated and the result through
        /// OnSharedPuzzleComplete.
        /// </summary>
        private void CreateOrUpdateSharedPuzzle()
        {
            if (SharedPuzzle.Id.NullOrEmpty())
            {
                Singleton<PuzzleShareManager>.Instance.CreatePuzzle(SharedPuzzle, OnSharedPuzzleImagesGenerated, OnSharedPuzzleComplete);
            }
            else
            {
                Singleton<PuzzleShareManager>.Instance.UpdatePuzzle(SharedPuzzle, OnSharedPuzzleImagesGenerated, OnSharedPuzzleComplete);
            }
        }

        /// <summary>
        /// The chosen category is stored as the puzzle's clue before moving to the word editor.
        /// </summary>
        private void CategoryChosenButtonPressedHandler(object sender, CategoryChosenArgs args)
        {
            SharedPuzzle.Clue = args.Category;
            SetStage(PuzzleShareCreationStages.MakePuzzleWord);
        }

        /// <summary>
        /// Once categories load, the list reselects the record's current clue, which is how a
        /// returning user sees the earlier pick.
        /// </summary>
        private void CategoryLoadingCompleteHandler(object sender, CategoryLoadingCompleteArgs args)
        {
            if (SelectCategoryVC != null)
            {
                SelectCategoryVC.SelectCategory(SharedPuzzle.Clue);
            }
        }

        /// <summary>
        /// A failed category load shows an acknowledgment alert and then acts like back, which from
        /// SelectCategory returns to the puzzle menu.
        /// </summary>
        private void CategoryLoadingFailedHandler(object sender, EventArgs args)
        {
            Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "Connection Error", "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again."
                                                       , res =>
                                                       {
                                                           this.BackButtonPressedHandler(null, null);
                                                       });
        }

        /// <summary>
        /// Moves one stage backwards: first stage closes the view through DismissView, category
        /// goes to the menu, the word editor goes to category, and Share goes to its recorded
        /// origin.
        /// </summary>
        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            switch (CurrentCreationStage)
            {
                case PuzzleShareCreationStages.PlayerPuzzles:
                    if (DismissView != null)
                    {
                        DismissView();
                    }
                    break;
                case PuzzleShareCreationStages.SelectCategory:
                    SetStage(PuzzleShareCreationStages.PlayerPuzzles);
                    break;
                case PuzzleShareCreationStages.MakePuzzleWord:
                    SetStage(PuzzleShareCreationStages.SelectCategory);
                    break;
                case PuzzleShareCreationStages.Share:
                    // Share entered through OpenShareCreatedPuzzleMenu, or after a share, has no
                    // origin recorded, so back falls through to the menu.
                    SetStage(SharedPuzzleShareCameFrom ?? PuzzleShareCreationStages.PlayerPuzzles);
                    break;
                default:
                    WoFDebug.LogError("Looks like you are in unknown/missing creation stage");
                    break;
            }
        }
        #endregion

        #region activate/disable viewcontrollers
        /// <summary>
        /// Shows the given controller and hides every other one in the list, comparing by
        /// reference. A null argument or an empty list leaves all states unchanged.
        /// </summary>
        private void ActivatePuzzleViewController(ViewController viewController)
        {
            if (viewController != null && !PuzzleShareStagesVC.IsNullOrEmpty())
            {
                foreach (ViewController vc in PuzzleShareStagesVC)
                {
                    if (vc != viewController)
                    {
                        vc.gameObject.SafeDeactivate();
                    }
                    else
                    {
                        vc.gameObject.SafeActivate();
                    }
                }
            }
        }

        /// <summary>
        /// Hides every stage controller created so far; it has no effect before the first one
        /// exists.
        /// </summary>
        private void DeactivateAllPuzzleViewControllers()
        {
            foreach (ViewController vc in PuzzleShareStagesVC)
            {
                vc.gameObject.SafeDeactivate();
            }
        }
        #endregion

        #region background/ui
        /// <summary>
        /// With Unity's default overload, GetComponentsInChildren skips inactive objects, so only
        /// backgrounds under currently active children are switched.
        /// </summary>
        private void SetBackgroundActive(bool value)
        {
            BackgroundViewController[] backgrounds = gameObject.GetComponentsInChildren<BackgroundViewController>();
            foreach (var bgr in backgrounds)
                bgr.SetBackgroundActive(value);
        }

        /// <summary>
        /// Creates the board and the 3D show set the first time, then loads the given puzzle, or an
        /// empty one for null, and moves the board onto the temporary layer.
        /// </summary>
        private void ShowBoard(Puzzle boardPuzzle)
        {
            if (BoardManager == null)
            {
                BoardManager = new BoardManager();
                BoardManager.Init();
                BoardManager.AdjustVerticalPosition(PuzzleShareConstants.PuzzleShareUI.MakePuzzleBoardScreenVerticalAdjustment);
            }
            if (ShowSetVC == null)
            {
                ShowSetVC = ViewControllerExtensions.InstantiateRoot3DViewController<ShowSetViewController>(ShowSetViewController.WorldTourShowSetPrefab);
                Singleton<ViewManager>.Instance.AddViewController(ShowSetVC);
                // Putting the show set on this layer makes it visible only to Camera3D, which
                // culls every other layer.
                ShowSetVC.gameObject.ChangeLayerRecursively(LayerMask.NameToLayer("3D_Temporary_Generated_MakePuzzle"));
                ShowSetVC.AdjustView(PuzzleShareConstants.PuzzleShareUI.MakePuzzleShowSetScreenVerticalAdjustment);
                ShowSetVC.AdjustPlatformVerticalPosition(PuzzleShareConstants.PuzzleShareUI.MakePuzzleShowSetPlatformVerticalAdjustment);
                ShowSetVC.AdjustPlatformRotationX(PuzzleShareConstants.PuzzleShareUI.MakePuzzleShowSetPlatformRotationX);
                ShowSetVC.AdjustPlatformScaleY(PuzzleShareConstants.PuzzleShareUI.MakePuzzleShowSetPlatformScaleY);
            }
            // A null puzzle becomes an empty Puzzle, which is how the category stage shows a blank
            // board.
            Puzzle puzzle = boardPuzzle ?? new Puzzle();
            BoardManager.LoadPuzzle(puzzle, true);
            BoardManager.SetBoardRenderLayer(LayerMask.NameToLayer("3D_Temporary_Generated_MakePuzzle"));
        }

        /// <summary>
        /// Toggles the 3D camera: it creates one when none exists and destroys it otherwise. The
        /// WorldTourMenuUiActive flag follows, off while this camera exists and on again after it
        /// is destroyed.
        /// </summary>
        private void SwitchCamera3DStatus()
        {
            if (Camera3DGameObject == null)
            {
            
                Camera3DGameObject = new GameObject("Camera3D");
                Camera3D = Camera3DGameObject.AddComponent<Camera>();
                Camera3D.depth = 1000f;
                // The mask has one bit, at the layer's index; for example, a layer index of 9
                // gives a mask of 512.
                Camera3D.cullingMask = 1 << LayerMask.NameToLayer("3D_Temporary_Generated_MakePuzzle");
                Camera3D.fieldOfView = PuzzleShareConstants.PuzzleShareUI.Camera3DFieldOfView;
                Camera3D.backgroundColor = Color.black;
                GameManager.Instance.WorldTourMenuUiActive = false;
            }
            else
            {
                Destroy(Camera3DGameObject);
                Camera3D = null;
                Camera3DGameObject = null;
                GameManager.Instance.WorldTourMenuUiActive = true;
            }
        }

        /// <summary>
        /// Toggles an orthographic camera that draws only the NGUI_UI layer; created on the first
        /// call and destroyed on the next.
        /// </summary>
        private void SwitchCameraUIStatus()
        {
            if (CameraUIGameObject == null)
            {
                CameraUIGameObject = new GameObject("CameraUI");
                CameraUIGameObject.transform.position = Vector3.zero;
                CameraUI = CameraUIGameObject.AddComponent<Camera>();
                // Depth 1001 puts this camera after Camera3D at 1000, so the UI draws over the 3D
                // board.
                CameraUI.depth = 1001f;
                CameraUI.orthographic = true;
                CameraUI.nearClipPlane = -10f;
                CameraUI.farClipPlane = 10f;
                CameraUI.orthographicSize = 1f;
                CameraUI.cullingMask = 1 << LayerMask.NameToLayer("NGUI_UI");
                // Clearing only depth keeps the 3D camera's image underneath, so the UI appears
                // layered over it.
                CameraUI.clearFlags = CameraClearFlags.Depth;
            }
            else
            {
                Destroy(CameraUIGameObject);
                CameraUI = null;
                CameraUIGameObject = null;
            }
        }
        #endregion
	}
}
