/*
 * Drives the menu that lists shared puzzles. It loads the pending list and then the player's own
 * list, and it feeds each list into a child scroll list controller. It shows a prompt character
 * when the list is empty or loading fails. While the view is visible it listens for the view's
 * create button, which it re-raises as its own event, and for puzzle-share notification opens,
 * which trigger a refresh. Init must run before any load, since it creates the list controller
 * that every callback uses. Until a tutorial prompt is completed, a sample puzzle is appended to
 * the pending list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Notifications;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Tutorial;
using TorneVik;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist
{
    public class PuzzleSharePuzzlesMenuViewController : ViewController, IDomainEventHandler<DidOpenNotificationEvent>
    {
        /// <summary>
        /// Raised with this controller as sender each time the view's create button fires.
        /// </summary>
        internal event EventHandler CreatePuzzleButtonPressed;

        /// <summary>
        /// Null while no prompt is shown. CreatePat only builds a prompt when this is null, so
        /// clearing it in Init is what lets a new prompt appear after a refresh.
        /// </summary>
        private PatSaysViewController PatViewController { get; set; }

        /// <summary>
        /// Created once in Init and reused on later calls. Every load and error path dereferences
        /// it, so Init must come before any refresh.
        /// </summary>
        private PuzzleSharePlaylistScrollViewController PuzzlesListVC { get; set; }

        protected override void ViewDidAppear()
        {
            var view = GetView<PuzzleSharePuzzlesMenuView>();

            view.CreatePuzzleButtonPressed += CreatePuzzleButtonPressedHandler;

            // Registered only while visible, so Handle can trigger a refresh only between
            // appearing and disappearing.
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            // Unregistering first stops a notification from starting a refresh while the view is
            // being torn down.
            DomainEvents.UnregisterDomainEventHandler(this);

            var view = GetView<PuzzleSharePuzzlesMenuView>();

            view.CreatePuzzleButtonPressed -= CreatePuzzleButtonPressedHandler;

            // Marks pending puzzles as viewed each time the menu is left, whether or not loading
            // succeeded.
            PuzzleShareService.Instance.SetPendingPuzzlesAsViewed();
        }

        public void Init()
        {
            // This guard keeps repeated Init calls from creating a second list controller or
            // re-initialising the view.
            if (PuzzlesListVC == null)
            {
                PuzzlesListVC = this.InstantiateChildUiViewController<PuzzleSharePlaylistScrollViewController>(
                    this.transform);

                var view = GetView<PuzzleSharePuzzlesMenuView>();

                view.Init();
            }

            // Drops any prompt from an earlier load, so this refresh decides afresh whether to
            // show one.
            if (PatViewController != null)
            {
                RemoveChild(PatViewController);
                PatViewController = null;
            }

            RefreshPuzzlesList();
        }

        private void RefreshPuzzlesList()
        {
            // The indicator is hidden either after both loads succeed or in OnPuzzleListLoadError,
            // so each outcome of the chain closes it.
            UIService.Instance.ShowActivityIndicator("Loading puzzles");

            // The loads are chained, not parallel: the player's own list is requested only after
            // the pending list succeeded, and an error at either step ends the chain in
            // OnPuzzleListLoadError.
            LoadPendingPuzzlesList(pendingPuzzlesError => {
                if (pendingPuzzlesError != null)
                {
                    OnPuzzleListLoadError();
                    return;
                }

                LoadMyPuzzlesList(myPuzzlesError => {
                    if (myPuzzlesError != null)
                    {
                        OnPuzzleListLoadError();
                        return;
                    }

                    // Raised only when both lists loaded without error.
                    DomainEvents.Raise(new SharedPuzzlesListDownloadedEvent());
                    UIService.Instance.HideActivityIndicator();

                    PuzzlesListReposition();

                    // Until tutorial prompt FakePuzzleSolved is done, the longer prompt shows even
                    // when the only entry is the injected sample puzzle; after that the prompt
                    // appears only for a truly empty list.
                    if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FakePuzzleSolved))
                    {
                        if (PuzzlesListVC.IsPuzzleListEmpty || PuzzlesListVC.HasOnlyFakePuzzle)
                        {
                            ShowPat("Create your own puzzle and send it to a friend or play puzzles they've created here.\nYou can start with mine!");
                        }
                    }
                    else if (PuzzlesListVC.IsPuzzleListEmpty)
                    {
                        // Uses the shorter default phrase.
                        ShowPat();
                    }
                });
            });
        }

        private void OnPuzzleListLoadError()
        {
            UIService.Instance.HideActivityIndicator();

            // The prompt is shown only if both lists already held by the service are null or
            // empty. Otherwise those lists are re-applied, pending first and then own once that
            // update completes.
            if (PuzzleShareService.Instance.PuzzlePlays.IsNullOrEmpty() && PuzzleShareService.Instance.PuzzlePlaysCreatedByMe.IsNullOrEmpty())
                ShowPat();
            else
            {
                PuzzlesListVC.UpdatePendingPuzzlesList(PuzzleShareService.Instance.PuzzlePlays, () => {
                    PuzzlesListVC.UpdateMyPuzzlesList(PuzzleShareService.Instance.PuzzlePlaysCreatedByMe);
                });
            }

            PuzzlesListReposition();
        }

        private void PuzzlesListReposition()
        {
            // Defers the table reposition to the end of the next frame instead of running it now.
            GameManager.Instance.DeferToEndOfNextFrame(() =>
            {
                PuzzlesListVC.RepositionTables();
            });
        }

        /// <summary>
        /// In each branch the list is pushed to PuzzlesListVC before onComplete runs. onComplete
        /// gets the fetch error, or, when the sample puzzle was requested, the sample's error.
        /// </summary>
        private void LoadPendingPuzzlesList(Action<Error> onComplete = null)
        {
            PuzzleShareService.Instance.GetPuzzlePlayList((pendingPuzzlesList, error) =>
            {
                // The sample puzzle is fetched only when the pending list came back without error
                // and the tutorial prompt is still incomplete.
                if (error == null && !TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FakePuzzleSolved))
                {
                    LoadFakePuzzleGame((fakePuzzleError, fakePuzzle) =>
                    {
                        // If the sample fails, the real list is still shown, but the sample's
                        // error is passed on, so RefreshPuzzlesList treats the whole load as
                        // failed.
                        if (fakePuzzle != null)
                        {
                            // A null list from the service is replaced so the sample can be added;
                            // for example, a null list plus the sample gives a one-entry list.
                            pendingPuzzlesList = pendingPuzzlesList ?? new List<SharedPuzzle>();

                            pendingPuzzlesList.Add(fakePuzzle);
                        }

                        PuzzlesListVC.UpdatePendingPuzzlesList(pendingPuzzlesList, () =>
                        {
                            onComplete.SafeCall(fakePuzzleError);
                        });
                    });
                }
                else
                {
                    // Also reached on a fetch error, in which case the possibly null list is still
                    // handed to the scroll controller before the error is reported.
                    PuzzlesListVC.UpdatePendingPuzzlesList(pendingPuzzlesList, () =>
                    {
                        onComplete.SafeCall(error);
                    });
                }
            });
        }

        private void LoadMyPuzzlesList(Action<Error> onComplete = null)
        {
            PuzzleShareService.Instance.GetPuzzlesCreatedByMe((myPuzzlesList, error) =>
            {
                // A null or empty own list is not pushed to the scroll controller, so any earlier
                // own list stays shown. The error is reported either way.
                if (!myPuzzlesList.IsNullOrEmpty())
                {
                    PuzzlesListVC.UpdateMyPuzzlesList(myPuzzlesList, () =>
                    {
                        onComplete.SafeCall(error);
                    });
                }
                else
                {
                    onComplete.SafeCall(error);

                }
            });
        }

        /// <summary>
        /// RefreshPuzzlesList passes a longer phrase while the tutorial prompt is incomplete.
        /// </summary>
        private void ShowPat(string patPhrase = "Create your own puzzle and send it to a friend or play puzzles they've created here.")
        {
            var view = GetView<PuzzleSharePuzzlesMenuView>();

            CreatePat(view.PatPlaceholder,
                      PatAssetHelper.PatSpriteType.Neutral,
                      patPhrase);
        }

        private void LoadFakePuzzleGame(Action<Error, SharedPuzzle> onComplete = null)
        {
            // The show value is discarded; only the shared puzzle, or null with the error, is
            // passed on.
            PuzzleShareService.Instance.GetShowForFakePuzzlePlay((sharedPuzzle, show, error) => {
                if (error != null)
                {
                    // Shows the prompt at once on failure. The later ShowPat in the error path
                    // then does nothing, because CreatePat ignores calls while a prompt exists.
                    ShowPat();
                    onComplete.SafeCall(error, null);
                    return;
                }

                onComplete.SafeCall(null, sharedPuzzle);
            });
        }

        private void CreatePat(Transform placeholder, PatAssetHelper.PatSpriteType patType, string patText)
        {
            // Only one prompt exists at a time. Later calls, even with different text, are ignored
            // until Init clears PatViewController.
            if (PatViewController == null)
            {
                PatViewController = ViewControllerExtensions.InstantiateUiViewController<PatSaysViewController>();
                AddChild(PatViewController,
                         PatViewController.transform);
                // The controller is added as a child, then moved under the placeholder, then
                // initialised with its text.
                PatViewController.ResetTransformToNewParent(placeholder);
                PatViewController.Init(placeholder, patType, patText);
            }
        }

        private void CreatePuzzleButtonPressedHandler(object sender, EventArgs args)
        {
            CreatePuzzleButtonPressed.InvokeIfNotNull(this);
        }

        public void Handle(DidOpenNotificationEvent evt)
        {
            // Other notification types are ignored.
            if (evt.Notification.NotificationType == NotificationType.PuzzleShare)
            {
                RefreshPuzzlesList();
            }
        }
    }
}
