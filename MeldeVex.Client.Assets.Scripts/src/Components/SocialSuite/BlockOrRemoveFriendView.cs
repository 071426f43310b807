/*
 * Unity view for a dialog offering to block or remove a friend. It turns clicks on its three
 * buttons into internal events for a controller, exposes write-only setters for its two labels,
 * and plays a fade-out that reports completion through a callback. The hardware back button takes
 * the same path as the close button. Callbacks are registered once in OnAwake, so the serialized
 * references must already be assigned by then.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.Extensions;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class BlockOrRemoveFriendView : View
    {
        [SerializeField]
        private UIButton _blockButton = null;
        [SerializeField]
        private UIButton _removeButton = null;
        [SerializeField]
        private UIButton _closeButton = null;
        [SerializeField]
        private UILabel _blockLabel = null;
        [SerializeField]
        private UILabel _removeLabel = null;
        [SerializeField]
        private SingleAnimation _fadeOutAnimation = null;

        /// <summary>
        /// All three events are fired only through InvokeIfNotNull, passing null.
        /// </summary>
        internal event EventHandler BlockButtonPressed = null;
        internal event EventHandler RemoveButtonPressed = null;
        internal event EventHandler CloseButtonPressed = null;

        public string BlockLabelText
        {
            set { _blockLabel.text = value; }
        }

        public string RemoveLabelText
        {
            set { _removeLabel.text = value; }
        }

        /// <summary>
        /// Opts into back-button handling; OnBackButtonPressed below treats the press as a close.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        protected override void OnAwake()
        {
            BaseDepth = 0;
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            _blockButton.onClick.RegisterCallback(OnBlockButtonPressed);
            _removeButton.onClick.RegisterCallback(OnRemoveButtonPressed);
            _closeButton.onClick.RegisterCallback(OnCloseButtonPressed);
        }

        /// <summary>
        /// The callback runs when the animation finishes, and the controller uses it to open its
        /// confirmation prompt after the fade.
        /// </summary>
        public void PlayFadeOutAnimation(Action onComplete)
        {
            _fadeOutAnimation.Play(onComplete);
        }

        public override void OnBackButtonPressed()
        {
            OnCloseButtonPressed();
        }

        private void OnBlockButtonPressed()
        {
            BlockButtonPressed.InvokeIfNotNull(null);
        }

        private void OnRemoveButtonPressed()
        {
            RemoveButtonPressed.InvokeIfNotNull(null);
        }

        private void OnCloseButtonPressed()
        {
            CloseButtonPressed.InvokeIfNotNull(null);
        }
    }
}
