/*
 * Displays the outcome of a friend search. It switches between a found layout (name, ID and a
 * player view container) and a not-found layout with a warning. Button clicks become three
 * internal events for the controller, and both close buttons and the hardware back button raise
 * BackButtonPressed. Button delegates are attached only after the intro animation finishes and are
 * detached before the outro starts, so presses during either animation raise nothing.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SocialSuiteSearchFriendResultPopupView : View
    {
        [SerializeField]
        private Transform _userIdFoundContainer;

        [SerializeField]
        private Transform _userIdNotFoundContainer;

        [SerializeField]
        private UILabel _userNameLabel;

        [SerializeField]
        private UILabel _userIdLabel;
        
        [SerializeField]
        private UILabel _warningMessageLabel;

        [SerializeField]
        private UIButton _closeUserIdFoundButton;

        [SerializeField]
        private UIButton _closeUserIdNotFoundButton;
        [SerializeField]
        private UIButton _submitUserIdFoundButton;
        [SerializeField]
        private UIButton _submitUserIdNotFoundButton;

        [SerializeField]
        private Transform _playerViewContainer;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        internal event EventHandler BackButtonPressed;
        internal event EventHandler AddFriendButtonPressed;
        internal event EventHandler GotItButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }
        public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }

        /// <summary>
        /// Write-only switch: true shows the found container and hides the not-found one, and false
        /// does the reverse.
        /// </summary>
        internal bool IsSuccessPopup
        {
            set
            {
                _userIdFoundContainer.SafeSetActive(value);
                _userIdNotFoundContainer.SafeSetActive(!value);
            }
        }

        /// <summary>
        /// These setters only write text into the labels; nothing reads the values back.
        /// </summary>
        internal string UserName { set { _userNameLabel.SafeSetText(value); } }
        internal string UserId { set { _userIdLabel.SafeSetText(value); } }
        internal string WarningMessageLabel { set { _warningMessageLabel.SafeSetText(value); } }

        /// <summary>
        /// Exposed so the controller can parent a child PlayerViewController under it.
        /// </summary>
        internal Transform PlayerViewContainer { get { return _playerViewContainer; } }

        #region Framework functions

        /// <summary>
        /// Both layouts start hidden, so nothing shows until the controller sets IsSuccessPopup.
        /// </summary>
        protected override void OnAwake()
        {
            BaseDepth = 0;
            BasePanelDepth = 710;

            _userIdFoundContainer.SafeDeactivate();
            _userIdNotFoundContainer.SafeDeactivate();
        }

        private void RegisterButtons()
        {
            _closeUserIdFoundButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            _closeUserIdNotFoundButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            // Each layout's submit button raises a different event: the found layout maps to
            // AddFriendButtonPressed and the not-found layout to GotItButtonPressed.
            _submitUserIdFoundButton.RegisterOnClickDelegate(OnAddFriendButtonPressed);
            _submitUserIdNotFoundButton.RegisterOnClickDelegate(OnNoFriendButtonPressed);
        }

        private void UnregisterButtons()
        {
            _closeUserIdFoundButton.UnregisterOnClickDelegate(OnCloseButtonPressed);
            _closeUserIdNotFoundButton.UnregisterOnClickDelegate(OnCloseButtonPressed);
            _submitUserIdFoundButton.UnregisterOnClickDelegate(OnAddFriendButtonPressed);
            _submitUserIdNotFoundButton.UnregisterOnClickDelegate(OnNoFriendButtonPressed);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The hardware back button behaves the same as tapping either close button.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            OnCloseButtonPressed();
        }

        private void OnAddFriendButtonPressed()
        {
            AddFriendButtonPressed.InvokeIfNotNull(this);
        }

        private void OnNoFriendButtonPressed()
        {
            GotItButtonPressed.InvokeIfNotNull(this);
        }

        private void OnCloseButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Buttons are registered in the intro completion callback, before the caller's onComplete
        /// runs.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            base.PlayIntroAnimations(() =>
            {
                RegisterButtons();
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// Unregistering first means no click can raise an event while the popup animates out.
        /// </summary>
        public override void PlayOutroAnimations(Action onComplete)
        {
            UnregisterButtons();

            base.PlayOutroAnimations(onComplete);
        }


        #endregion
    }
}
