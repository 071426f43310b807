/*
 * Shows a shared puzzle that was found: the creator's name and profile, a board image, the clue,
 * and play and play-later buttons. The owning screen calls Init once a lookup succeeds, and it can
 * pass the board texture later through SetBoardTexture. Button presses on the view are raised
 * again as this controller's own events, with this controller as sender.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.FindPuzzle
{
    public class PuzzleShareFindPuzzleBoardViewController : ViewController
    {
        #region Properties

        public event EventHandler PlayButtonPressed;
        public event EventHandler PlayLaterButtonPressed;

        /// <summary>
        /// Created once in ViewDidLoad and placed under the view's player placeholder. SetPlayer
        /// depends on it, so the view must be loaded before Init or SetPlayer is called.
        /// </summary>
        private PlayerViewController PlayerVC { get; set; }

        #endregion

        #region API Methods

        /// <summary>
        /// Board may be null here: the find screen passes null and supplies the texture later
        /// through SetBoardTexture.
        /// </summary>
        public void Init(BasePlayer player, Texture2D board, string clue)
        {
            GetView<PuzzleShareFindPuzzleBoardView>().Init();
            SetPlayer(player);
            SetBoardTexture(board);
            SetClue(clue);
        }

        public void SetPlayer(BasePlayer player)
        {
            // A null player leaves the current name and profile unchanged.
            if (player != null)
            {
                GetView<PuzzleShareFindPuzzleBoardView>().SetPlayerName(player.TruncatedDisplayName());
                PlayerVC.ChangePlayer(player);
            }
        }

        public void SetBoardTexture(Texture2D board)
        {
            GetView<PuzzleShareFindPuzzleBoardView>().SetBoardTexture(board);
        }

        public void SetClue(string clue)
        {
            GetView<PuzzleShareFindPuzzleBoardView>().SetClue(clue);
        }

        #endregion

        #region Life Cycle

        protected override void ViewDidLoad()
        {
            var view = GetView<PuzzleShareFindPuzzleBoardView>();

            // The null check stops a second load from adding another player child.
            if (PlayerVC == null)
            {
                PlayerVC = ViewControllerExtensions.InstantiateUiViewController<PlayerViewController>();
                AddChild(PlayerVC);

                PlayerVC.ResetTransformToNewParent(view.PlayerViewPlaceholder);
            }
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<PuzzleShareFindPuzzleBoardView>();
            // Each subscription is removed in ViewWillDisappear, so repeated appear and disappear
            // cycles don't stack handlers.
            view.PlayButtonPressed += PlayButtonPressedHandler;
            view.PlayLaterButtonPressed += PlayLaterButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PuzzleShareFindPuzzleBoardView>();
            view.PlayButtonPressed -= PlayButtonPressedHandler;
            view.PlayLaterButtonPressed -= PlayLaterButtonPressedHandler;
        }

        #endregion

        #region EventHandlers

        private void PlayButtonPressedHandler(object sender, EventArgs e)
        {
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        private void PlayLaterButtonPressedHandler(object sender, EventArgs e)
        {
            PlayLaterButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
    }
}
