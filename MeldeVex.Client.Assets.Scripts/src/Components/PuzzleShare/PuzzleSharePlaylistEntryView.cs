/*
 * A base swipeable playlist row with a main button, a board image and a category label. The
 * my-puzzle row builds on it by adding a code label.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.SwipeableEntry;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleSharePlaylistEntryView : SwipeableEntryView
    {
        #region Events
        internal event EventHandler ButtonPressed;
        #endregion

        #region Unity Editor
        /// <summary>
        /// Protected so that derived rows, such as the my-puzzle entry, can reach these widgets.
        /// </summary>
        [SerializeField] protected UIButton _button;
        [SerializeField] protected UITexture _puzzleBoardTexture;
        [SerializeField] protected UILabel _categoryLabel;
        #endregion

        #region Properties
        internal string Category { set { _categoryLabel.SafeSetText(value); } }
        internal Texture2D PuzzleBoardImage { set { _puzzleBoardTexture.SafeSetTexture(value); } }
        #endregion

        #region Life Cycle
        protected override void RegisterDelegates()
        {
            // Base registration runs first, then the click delegate is added. UnregisterDelegates
            // follows the same order and removes the same delegate.
            base.RegisterDelegates();
            _button.RegisterOnClickDelegate(OnButtonPressed);
        }

        protected override void UnregisterDelegates()
        {
            base.UnregisterDelegates();
            _button.UnregisterOnClickDelegate(OnButtonPressed);
        }

        #endregion

        #region Utilities
        internal void HideNowAndUnhideAtEndOfFrame()
        {
            // Delegates to the row's UIWidget, which must be on the same object.
            GetComponent<UIWidget>().HideNowAndUnhideAtEndOfFrame();
        }
        #endregion

        #region Event Handlers
        private void OnButtonPressed()
        {
            // Raised again with this view as sender; the entry controller subscribes to it on
            // appear.
            ButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
    }
}
