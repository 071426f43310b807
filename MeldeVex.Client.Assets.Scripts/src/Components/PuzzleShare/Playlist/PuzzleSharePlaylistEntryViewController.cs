/*
 * Fills one playlist row for a shared puzzle and forwards its taps. The caller sets PuzzleEntry,
 * PuzzleType and TableTransform before the view loads. ViewDidLoad then picks either the
 * pending-puzzle view or the my-puzzle view and fills it. Tapping the row calls ButtonAction and
 * the right-hand button calls DeleteButtonAction, each with the row's puzzle.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.PuzzleShare;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist
{
    public class PuzzleSharePlaylistEntryViewController : ViewController
    {
        #region Properties

        public SharedPuzzle PuzzleEntry { get; set; }
        public SharedPuzzleType PuzzleType { get; set; }
        public Action<SharedPuzzle> ButtonAction { get; set; }
        public Action<SharedPuzzle> DeleteButtonAction { get; set; }
        /// <summary>
        /// The width source that the row stretches to in ViewDidLoad, so it must be set before the
        /// view loads.
        /// </summary>
        internal Transform TableTransform { get; set; }
        /// <summary>
        /// These setters go through ExecuteWhenLoaded, so the image and the scroll view can be
        /// assigned before the view exists.
        /// </summary>
        internal Texture2D PuzzleBoardImage { set { ExecuteWhenLoaded(()=> GetView<PuzzleSharePlaylistEntryView>().PuzzleBoardImage = value); } }
        internal UIScrollView VerticalScrollView { set { ExecuteWhenLoaded(()=> GetView<PuzzleSharePlaylistEntryView>().VerticalScrollView = value); } }

        #endregion

        #region Life Cycle

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;

            WoFDebug.Assert(PuzzleEntry != null, "Looks like that cliend code is missing PlaylistEntry initializing");

            // Any PuzzleType other than these two leaves the row unfilled.
            switch(PuzzleType) {
                case SharedPuzzleType.PendingPuzzle:
                    var pendingPuzzleView = GetView<PuzzleSharePlaylistPendingPuzzleEntryView>();
                    // A puzzle without a creator shows an empty name instead of failing.
                    pendingPuzzleView.PlayerName = MeldeVex.Client.Assets.Scripts.Utilities.Formatting.FormatDisplayName(PuzzleEntry.Creator != null ? PuzzleEntry.Creator.TruncatedDisplayName() : string.Empty);
                    pendingPuzzleView.Category = PuzzleEntry.Clue;

                    var playerProfileController = this.InstantiateChildUiViewController<PlayerViewController>(pendingPuzzleView.PlayerProfileSpawnContainer);
                    // The second argument is true only for puzzles that PuzzleShareService does
                    // not report as fake.
                    playerProfileController.Init(PuzzleEntry.Creator, !(Singleton<PuzzleShareService>.Instance.IsPuzzleFake(PuzzleEntry)), null, false, PlayerProfileInfo.OpenContext.PuzzleShare);

                    pendingPuzzleView.IsSwipeEnabled = true;
				    pendingPuzzleView.GridCellStretch.StretchToWidth(TableTransform);
                    // Both branches end the same way: stretch to the table width, then hide the
                    // row until the end of the frame.
                    pendingPuzzleView.HideNowAndUnhideAtEndOfFrame();
                    break;
                case SharedPuzzleType.MyPuzzle:
                    var myPuzzleView = GetView<PuzzleSharePlaylistMyPuzzleEntryView>();
                    myPuzzleView.Category = PuzzleEntry.Clue;
                    // The row shows the puzzle's Id as its code.
                    myPuzzleView.PuzzleCode = PuzzleEntry.Id;
                    myPuzzleView.IsSwipeEnabled = true;
				    myPuzzleView.GridCellStretch.StretchToWidth(TableTransform);
                    myPuzzleView.HideNowAndUnhideAtEndOfFrame();
                    break;
            }
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<PuzzleSharePlaylistEntryView>();
            // Subscribed on appear and removed on disappear, so handlers don't stack.
            view.ButtonPressed += ButtonPressedHandler;
            view.RightButtonPressed += DeleteButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PuzzleSharePlaylistEntryView>();
            view.ButtonPressed -= ButtonPressedHandler;
            view.RightButtonPressed -= DeleteButtonPressedHandler;
        }

        #endregion

        #region EventHandlers

        private void ButtonPressedHandler(object sender, EventArgs e)
        {
            // Passes the row's own puzzle, so one callback can serve every row.
            CoEx.SafeCall(ButtonAction, PuzzleEntry);
        }

        private void DeleteButtonPressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(DeleteButtonAction, PuzzleEntry);
        }

        #endregion
    }
}
