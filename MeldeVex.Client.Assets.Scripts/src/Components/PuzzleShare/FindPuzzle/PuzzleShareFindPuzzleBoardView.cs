/*
 * Shows a shared puzzle's board image, its clue and the player's name. It turns presses of its two
 * buttons into internal events for whatever controller listens. Init must run before the buttons
 * do anything, because it registers their click delegates; after that the setters can be called in
 * any order.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.FindPuzzle
{
    public class PuzzleShareFindPuzzleBoardView : View
    {
        #region Unity Hooks

        /// <summary>
        /// Returning Ignore means the hardware back button does nothing while this view is shown.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        #endregion

        #region Init

        internal void Init()
        {
            _playButton.RegisterOnClickDelegate(OnPlayButtonPressed);
            _playLaterButton.RegisterOnClickDelegate(OnPlayLaterButtonPressed);
        }

        #endregion

        #region Setters

        /// <summary>
        /// A null or empty name leaves the label's current text unchanged instead of producing
        /// "Play 's puzzle?". For "Player1" the label reads "Play Player1's puzzle?".
        /// </summary>
        internal void SetPlayerName(string playerName)
        {
            if (!string.IsNullOrEmpty(playerName))
            {
                _playLabel.text = string.Format("Play {0}'s puzzle?", playerName);
            }
        }

        internal void SetBoardTexture(Texture2D board)
        {
            _boardTexture.SafeSetTexture(board);
        }

        /// <summary>
        /// A null or empty clue is skipped, so the clue cell keeps whatever it showed before.
        /// </summary>
        internal void SetClue(string clue)
        {
            if (!string.IsNullOrEmpty(clue))
            {
                _puzzleShareClueCell.SetClue(clue);
            }
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Both press handlers raise their event with this view as the sender.
        /// </summary>
        private void OnPlayButtonPressed()
        {
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPlayLaterButtonPressed()
        {
            PlayLaterButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the transform where a caller can place a player view; this class puts nothing
        /// there itself.
        /// </summary>
        internal Transform PlayerViewPlaceholder { get { return _playerViewPlaceholder; } }

        #endregion

        #region Serialized variables

        [SerializeField]
        UITexture _boardTexture;
        [SerializeField]
        UIButton _playButton;
        [SerializeField]
        UIButton _playLaterButton;
        [SerializeField]
        UILabel _playLabel;
        [SerializeField]
        Transform _playerViewPlaceholder;
        [SerializeField]
        PuzzleShareClueCell _puzzleShareClueCell;

        #endregion

        #region Events

        internal event EventHandler PlayButtonPressed;

        internal event EventHandler PlayLaterButtonPressed;

        #endregion
    }
}
