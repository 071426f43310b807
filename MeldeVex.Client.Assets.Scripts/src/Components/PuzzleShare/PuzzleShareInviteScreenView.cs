/*
 * Shows a shared puzzle's code and clue and turns taps on its four buttons into events. The
 * controller fills PuzzleCode and Clue, then calls RegisterCallbacks so each button click reaches
 * a private handler here. That handler raises the matching event for whatever has subscribed, and
 * the view itself holds no share logic. ShowAndroidSpecificWarningMessage switches between two
 * alternative message elements.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using JetBrains.Annotations;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    /// <summary>
    /// Share screen showing the puzzle code and clue, with post, messenger, text and finish buttons
    /// raised as events.
    /// </summary>
    public class PuzzleShareInviteScreenView : View
    {
        /// <summary>
        /// These fields are assigned in the Unity inspector, and the setters and methods below use
        /// them with no null check, so each one must be wired in the prefab.
        /// </summary>
        [SerializeField]
        private UILabel _sharedPuzzleCode;
        [SerializeField]
        private UIButton _postButton;
        [SerializeField]
        private UIButton _shareButton;
        [SerializeField]
        private UIButton _textButton;
        [SerializeField]
        private PuzzleShareClueCell _puzzleShareClueCell;
        [SerializeField]
        private UIButton _finishButton;
        [SerializeField]
        private GameObject _androidSpecificShareMessageContainer;
        [SerializeField]
        private UILabel _commonShareMessage;

        internal event EventHandler PostButtonPressed;

        internal event EventHandler ShareButtonPressed;

        internal event EventHandler TextButtonPressed;

        internal event EventHandler FinishButtonPressed;

        /// <summary>
        /// Write-only: the code text goes straight into the label and is never read back from the
        /// view.
        /// </summary>
        internal string PuzzleCode
        {
            set
            {
                _sharedPuzzleCode.text = value;
            }
        }

        /// <summary>
        /// Write-only; the clue cell decides how the clue text is drawn.
        /// </summary>
        internal string Clue
        {
            set
            {
                _puzzleShareClueCell.SetClue(value);
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        /// <summary>
        /// Called on every ViewDidAppear; it does not clear earlier delegates.
        /// </summary>
        internal void RegisterCallbacks()
        {
            _postButton.RegisterOnClickDelegate(OnPostButtonPressed);
            _shareButton.RegisterOnClickDelegate(OnShareButtonPressed);
            _textButton.RegisterOnClickDelegate(OnTextButtonPressed);
            _finishButton.RegisterOnClickDelegate(OnFinishButtonPressed);
        }

        /// <summary>
        /// Exactly one of the two messages is visible: the Android-specific container when active
        /// is true, the common message otherwise.
        /// </summary>
        internal void ShowAndroidSpecificWarningMessage(bool active)
        {
            _androidSpecificShareMessageContainer.SafeSetActive(active);

            _commonShareMessage.SafeSetActive(!active);
        }

        /// <summary>
        /// Each private handler only forwards its click, passing this view as the sender of the
        /// matching event.
        /// </summary>
        private void OnPostButtonPressed()
        {
            PostButtonPressed.InvokeIfNotNull(this);
        }

        private void OnShareButtonPressed()
        {
            ShareButtonPressed.InvokeIfNotNull(this);
        }

        private void OnTextButtonPressed()
        {
            TextButtonPressed.InvokeIfNotNull(this);
        }

        private void OnFinishButtonPressed()
        {
            FinishButtonPressed.InvokeIfNotNull(this);
        }
    }
}
