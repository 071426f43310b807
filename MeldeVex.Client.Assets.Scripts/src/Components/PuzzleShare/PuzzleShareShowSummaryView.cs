using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using JetBrains.Annotations;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
	/// <summary>
	/// End-of-show summary for a shared puzzle: adds a share button, a board image, a clue cell and
	/// placeholders for the host and the creator's avatar to the base summary view.
	/// </summary>
	public class PuzzleShareShowSummaryView : Summaries.ShowSummaryView
	{
		[SerializeField, NotNull]
		private UIButton _shareButton = null;

        [SerializeField, NotNull]
        private UITexture _boardTexture = null;

        [SerializeField, NotNull]
        private Transform _patPlaceholder = null;

        [SerializeField, NotNull]
        private Transform _playerAvatarPlaceholder = null;

        [SerializeField, NotNull]
        private PuzzleShareClueCell _puzzleShareClueCell = null;

        internal event EventHandler PlayButtonPressed;
        internal event EventHandler ShareButtonPressed;

        #region Properties
        public override ViewManagement.View.HardwareBackButtonSupport
                HardwareBackButtonResponse { get { return ViewManagement.View.HardwareBackButtonSupport.Respond; } }


        internal Transform PatPlaceholder { get { return _patPlaceholder; } }
        internal Transform PlayerAvatarPlaceholder { get { return _playerAvatarPlaceholder; } }
        #endregion

        #region Public API
        /// <summary>
        /// Only the share button is wired here. Continue and back go through the base view's
        /// ButtonPressed path.
        /// </summary>
        internal void RegisterEvents()
        {
            _shareButton.RegisterOnClickDelegate(OnShareButtonPressed);
        }
        #endregion

        #region ScreenImplementation
        /// <summary>
        /// Back behaves like the continue button, so the hardware back key follows the same
        /// analytics and navigation path as a continue tap.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            OnButtonPressed();
        }

        private void OnPlayButtonPressed()
        {
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        private void OnShareButtonPressed()
        {
            ShareButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Receives the board-only render produced by the controller once the asynchronous
        /// thumbnail finishes.
        /// </summary>
        internal void SetBoardTexture(Texture2D board)
        {
            _boardTexture.SafeSetTexture(board);
        }

        internal void SetClue(string clue)
        {
            _puzzleShareClueCell.SetClue(clue);
        }
        #endregion
    }
}
