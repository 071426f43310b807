/*
 * Drives the playlist scroll view by keeping two lists of shared puzzles, pending ones and the
 * user's own, along with the entry view controllers built for them. UpdatePendingPuzzlesList and
 * UpdateMyPuzzlesList add only puzzles whose Id is not listed yet and create one entry controller
 * per new puzzle. They then re-lay out the tables and ask PuzzleShareManager for board thumbnails,
 * which SetBoardThumb matches back to the entries. Entry buttons call back into this controller to
 * play, share or delete a puzzle. Deleting removes the entry controller and its data, and for the
 * last own puzzle it also removes that section's header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;


namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist
{
    public class PuzzleSharePlaylistScrollViewController : ViewController
    {
        List<SharedPuzzle> _pendingPuzzlesEntriesList;
        /// <summary>
        /// The lazy getters mean these lists are never null when read through their properties, so
        /// IsNullOrEmpty on them only tests for emptiness.
        /// </summary>
        List<SharedPuzzle> PendingPuzzleEntriesList
        {
            get { return _pendingPuzzlesEntriesList ?? (_pendingPuzzlesEntriesList = new List<SharedPuzzle>()); }
            set { _pendingPuzzlesEntriesList = value; }
        }

        List<SharedPuzzle> _myPuzzleEntriesList;
        List<SharedPuzzle> MyPuzzleEntriesList
        {
            get { return _myPuzzleEntriesList ?? (_myPuzzleEntriesList = new List<SharedPuzzle>()); }
            set { _myPuzzleEntriesList = value; }
        }

        List<PuzzleSharePlaylistEntryViewController> _pendingPuzzleEntriesVC;
        List<PuzzleSharePlaylistEntryViewController> PendingPuzzleEntriesVC
        {
            get { return _pendingPuzzleEntriesVC ?? (_pendingPuzzleEntriesVC = new List<PuzzleSharePlaylistEntryViewController>()); }
            set { _pendingPuzzleEntriesVC = value; }
        }

        List<PuzzleSharePlaylistEntryViewController> _myPuzzleEntriesVC;
        List<PuzzleSharePlaylistEntryViewController> MyPuzzleEntriesVC
        {
            get { return _myPuzzleEntriesVC ?? (_myPuzzleEntriesVC = new List<PuzzleSharePlaylistEntryViewController>()); }
            set { _myPuzzleEntriesVC = value; }
        }


        /// <summary>
        /// True only when both data lists are empty; the entry controller lists are not checked.
        /// </summary>
        public bool IsPuzzleListEmpty
        {
            get { return PendingPuzzleEntriesList.IsNullOrEmpty() && MyPuzzleEntriesList.IsNullOrEmpty(); }
        }

        /// <summary>
        /// True only when the single item is one pending puzzle that PuzzleShareService reports as
        /// fake, for example 1 pending puzzle and 0 own puzzles; a fake pending puzzle alongside
        /// any own puzzle gives false.
        /// </summary>
        public bool HasOnlyFakePuzzle
        {
            get
            {
                if(PendingPuzzleEntriesList.IsNullOrEmpty())
                {
                    return false;
                }

                return MyPuzzleEntriesList.IsNullOrEmpty() &&
                    PendingPuzzleEntriesList.Count == 1 &&
                    Singleton<PuzzleShareService>.Instance.IsPuzzleFake(PendingPuzzleEntriesList[0]);
            }
        }

        public void RepositionTables()
        {
            var scrollView = GetView<PuzzleSharePlaylistScrollView>();
            scrollView.RepositionTables();
        }


        /// <summary>
        /// The pending header and the find cell are shown even when the list is null or empty; in
        /// that case no thumbnails are requested and onComplete is invoked directly.
        /// </summary>
        public void UpdatePendingPuzzlesList(List<SharedPuzzle> puzzlesList, Action onComplete = null)
        {
            var sharedPuzzlesMenuView = GetView<PuzzleSharePlaylistScrollView>();
            sharedPuzzlesMenuView.CreateTableHeader(SharedPuzzleType.PendingPuzzle);

            if (puzzlesList.IsNullOrEmpty())
            {
                sharedPuzzlesMenuView.CreateFindEntry();
                RepositionTables();
                CoEx.SafeCall(onComplete);
                return;
            }

            foreach (var puzzle in puzzlesList)
            {
                // Puzzles already listed by Id are skipped, so downloading the same list again
                // adds no duplicate rows; if the input holds two puzzles with the same Id, only
                // the first is added.
                if (!PendingPuzzleEntriesList.Any(x => x.Id == puzzle.Id))
                {
                    PendingPuzzleEntriesList.Add(puzzle);
                    CreatePuzzleEntry(puzzle, SharedPuzzleType.PendingPuzzle);
                }
            }

            // Called after the new entries are created so the find cell moves below them.
            sharedPuzzlesMenuView.CreateFindEntry();
            RepositionTables();
            // Thumbnails are requested for every pending puzzle in the list, not only for the ones
            // just added.
            CreatePuzzlesThumbs(SharedPuzzleType.PendingPuzzle, onComplete);
        }

        /// <summary>
        /// puzzlesList must not be null because it is enumerated below; an empty list adds no
        /// header but still re-lays out the tables and requests thumbnails for the puzzles already
        /// listed.
        /// </summary>
        public void UpdateMyPuzzlesList(List<SharedPuzzle> puzzlesList, Action onComplete = null)
        {
            if (!puzzlesList.IsNullOrEmpty())
            {
                var sharedPuzzlesView = GetView<PuzzleSharePlaylistScrollView>();
                sharedPuzzlesView.CreateTableHeader(SharedPuzzleType.MyPuzzle);
            }

            foreach (var puzzle in puzzlesList)
            {
                if (!MyPuzzleEntriesList.Any(x => x.Id == puzzle.Id))
                {
                    MyPuzzleEntriesList.Add(puzzle);
                    CreatePuzzleEntry(puzzle, SharedPuzzleType.MyPuzzle);
                }
            }

            RepositionTables();
            CreatePuzzlesThumbs(SharedPuzzleType.MyPuzzle, onComplete);
        }

        void CreatePuzzlesThumbs(SharedPuzzleType puzzlesType, Action onComplete = null)
        {
            // ToArray passes a copy, so puzzles added while thumbnails render are not part of this
            // batch.
            var puzzlesArray = puzzlesType == SharedPuzzleType.PendingPuzzle ? PendingPuzzleEntriesList.ToArray() : MyPuzzleEntriesList.ToArray();
            // Own puzzles are rendered with the creator badge and pending ones without it.
            bool showCreatorBadge = puzzlesType != SharedPuzzleType.PendingPuzzle;

            Singleton<PuzzleShareManager>.Instance.CreatePuzzleThumbs(puzzlesArray,
                RenderType.OnlyBoard,
                showCreatorBadge,
                (puzzle, texture) =>
                {
                    SetBoardThumb(puzzlesType, puzzle, texture);
                },
                onComplete);
        }

        /// <summary>
        /// Each puzzle passed in must have an entry controller of the given type; the match uses ==
        /// on the puzzle itself rather than on its Id, so the callback has to hand back puzzles
        /// that compare equal to the listed ones.
        /// </summary>
        void SetBoardThumb(SharedPuzzleType puzzleType, SharedPuzzle puzzle, Texture2D boardTexture)
        {
            switch(puzzleType)
            {
                case SharedPuzzleType.PendingPuzzle:
                    var pendingController = PendingPuzzleEntriesVC.Find(x => x.PuzzleEntry == puzzle);
                    pendingController.PuzzleBoardImage = boardTexture;
                    break;

                case SharedPuzzleType.MyPuzzle:
                    var myPuzzlesController = MyPuzzleEntriesVC.Find(x => x.PuzzleEntry == puzzle);
                    myPuzzlesController.PuzzleBoardImage = boardTexture;
                    break;
            }
        }

        void CreatePuzzleEntry(SharedPuzzle puzzle, SharedPuzzleType puzzleType)
        {
            var scrollView = GetView<PuzzleSharePlaylistScrollView>();
            // Any type other than MyPuzzle uses the pending entry view.
            var viewPath = puzzleType == SharedPuzzleType.MyPuzzle ? "PuzzleSharePlaylistMyPuzzleEntryView" : "PuzzleSharePlaylistPendingPuzzleEntryView";
            var entryViewController = ViewControllerExtensions.InstantiateUiViewController<PuzzleSharePlaylistEntryViewController>(viewPath, true);

            entryViewController.PuzzleEntry = puzzle;
            // Delete is wired for both types, while the main button below shares an own puzzle and
            // plays a pending one.
            entryViewController.DeleteButtonAction = DeletePuzzle;
            entryViewController.VerticalScrollView = GetView<PuzzleSharePlaylistScrollView>().ScrollView;

            // For a type other than the two handled below, tableTransform stays null and the entry
            // is added to neither controller list.
            Transform tableTransform = null;
            switch (puzzleType)
            {
                case SharedPuzzleType.MyPuzzle:
                    MyPuzzleEntriesVC.Add(entryViewController);
                    entryViewController.ButtonAction = SharePuzzle;
                    tableTransform = scrollView.MyPuzzlesTable.transform;
                    break;

                case SharedPuzzleType.PendingPuzzle:
                    PendingPuzzleEntriesVC.Add(entryViewController);
                    entryViewController.ButtonAction = PlayPuzzle;
                    tableTransform = scrollView.PendingPuzzlesTable.transform;
                    break;
            }

            entryViewController.ResetTransformToNewParent(tableTransform);
            entryViewController.TableTransform = scrollView.ScrollViewTransform;
            entryViewController.PuzzleType = puzzleType;

            // Registers the entry as a child of this controller; RemovePuzzleEntry undoes this
            // with RemoveChild.
            AddChild(entryViewController);
            entryViewController.BaseDepth = UISettings.BaseDepths.PuzzleShareMenuDepths.PuzzleShareEntryDepth;
        }

        void RemovePuzzleEntry(SharedPuzzle sharedPuzzle)
        {
            // The section is chosen by comparing the creator's user Id with this device's user,
            // not by looking up which list holds the puzzle.
            var isMyPuzzle = sharedPuzzle.Creator.UserId == Singleton<UserService>.Instance.DeviceUserDtoId;
            var collection = isMyPuzzle ? MyPuzzleEntriesVC : PendingPuzzleEntriesVC;

            // The controller is removed from the view hierarchy and its VC list, and the puzzle
            // from its data list, so the same Id can be added again later.
            var entry = collection.Find(x => x.PuzzleEntry.Id == sharedPuzzle.Id);

            if (entry != null)
            {
                RemoveChild(entry);
                if (isMyPuzzle)
                {
                    // A count of 1 means the entry being removed is the last own puzzle, since it
                    // is still in the list at this point, so the My Puzzles header is removed as
                    // well; the pending header is never removed here.
                    if (collection.FindAll(x => x != null).Count == 1)
                    {
                        var scrollView = GetView<PuzzleSharePlaylistScrollView>();
                        scrollView.RemoveTableHeader(SharedPuzzleType.MyPuzzle);
                    }
                }
                collection.Remove(entry);
                (isMyPuzzle ? MyPuzzleEntriesList : PendingPuzzleEntriesList).RemoveAll(x => x.Id == sharedPuzzle.Id);
            }

            // The tables are re-laid out even when no entry matched the Id.
            RepositionTables();
        }

        /// <summary>
        /// The demo puzzle is only local: deleting it completes the fake puzzle tutorial prompt without a
        /// server call.
        /// </summary>
        void DeletePuzzle(SharedPuzzle sharedPuzzle)
        {
            // Make sure this is not the Fake 'demo' puzzle
            if (Singleton<PuzzleShareService>.Instance.IsPuzzleFake(sharedPuzzle))
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.FakePuzzleSolved);
                RemovePuzzleEntry(sharedPuzzle);
                return;
            }

            // For a real puzzle the row is removed only after the server call succeeds; on error
            // an alert is shown and the row stays.
            Singleton<PuzzleShareService>.Instance.DeleteSharedPuzzle(sharedPuzzle.Id, (error) =>
            {
                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    return;
                }

                RemovePuzzleEntry(sharedPuzzle);
            });
        }

        protected override void ViewDidLoad()
        {
            GetView<PuzzleSharePlaylistScrollView>().Init();
        }

        /// <summary>
        /// Attached on every appear and detached in ViewWillDisappear, so the view holds one
        /// subscription from this controller while it is visible.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var scrollView = GetView<PuzzleSharePlaylistScrollView>();
            scrollView.FindPuzzleButtonPressed += FindPuzzleButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            GetView<PuzzleSharePlaylistScrollView>().FindPuzzleButtonPressed -= FindPuzzleButtonPressedHandler;
        }

        /// <summary>
        /// Tracked as a text-message action along with the current list contents, then
        /// the find view is opened.
        /// </summary>
        void FindPuzzleButtonPressedHandler(object sender, EventArgs args)
        {
            // Logs the current contents of both lists with the event, so it must run before
            // anything changes them.
            Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo(
                PuzzleShareInfo.ActionType.EnterCode,
                PuzzleShareInfo.PageType.MainMenu,
                channel: PuzzleShareInfo.SharingType.TextMessage,
                pendingPuzzlesList: PendingPuzzleEntriesList,
                myPuzzlesList: MyPuzzleEntriesList));

            Singleton<PuzzleShareManager>.Instance.OpenFindPuzzleView(null);
        }

        void PlayPuzzle(SharedPuzzle sharedPuzzle)
        {
            // The event records the puzzle's Id and both current lists before the game is started.
            Singleton<AnalyticsService>.Instance.TrackPuzzleShareEvent(new PuzzleShareInfo(
                PuzzleShareInfo.ActionType.Play,
                PuzzleShareInfo.PageType.MainMenu,
                sharedPuzzle.Id,
                PuzzleShareInfo.SharingType.TextMessage,
                pendingPuzzlesList: PendingPuzzleEntriesList,
                myPuzzlesList: MyPuzzleEntriesList));

            Singleton<PuzzleShareManager>.Instance.PlaySharedPuzzleGame(sharedPuzzle);
        }

        void SharePuzzle(SharedPuzzle puzzle)
        {
            Singleton<PuzzleShareManager>.Instance.OpenSharePuzzleMenu(puzzle);
        }

        internal void SetViewActive(bool value)
        {
            this.GetView<PuzzleSharePlaylistScrollView>().SafeSetActive(value);
        }
    }
}
