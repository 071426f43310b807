/*
 * Presents the search-friend popup with a user id input, the player's own id and a warning label,
 * and forwards close, submit and text-change actions as events. Whether submitting is allowed is
 * decided outside and passed in through SetSubmissionAllowed. Every frame, UpdateButtonStates
 * combines that flag with the visibility of the on-screen keyboard. Input handlers are attached
 * after the intro and detached before the outro.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;
    using Effects;
    using UnityEngine;
    using Utilities;
    using Utilities.Animatics;
    using ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

    public class SocialSuiteSearchFriendPopupView : View
    {
        #region Serialized Fields
        [SerializeField] private UIInput _userIdInput;
        [SerializeField] private UIButton _closeButton;
        [SerializeField] private UIButton _submitButton;
        [SerializeField] private UILabel _myUserIdLabel;
        [SerializeField] private UILabel _warningMessageLabel;

        // Backing Fields
        [SerializeField] private AnimaticCollection _animaticCollection;
        #endregion
        // Events
        internal event EventHandler BackButtonPressed;
        internal event EventHandler UserIdChangeSubmitted;
        internal event EventHandler UserIdInputChanged;

        // Fields
        private bool _submissionAllowed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        internal string MyUserIdLabel
        {
            set { _myUserIdLabel.SafeSetText(value); }
        }

        internal string WarningMessageLabel
        {
            set { _warningMessageLabel.SafeSetText(value); }
        }
        /// <summary>
        /// Setting writes both the placeholder and the current value, so the given text shows
        /// either way; reading returns whatever the player has typed.
        /// </summary>
        internal string InputText
        {
            get { return _userIdInput.value; }
            set
            {
                _userIdInput.defaultText = value;
                _userIdInput.value = value;
            }
        }

        internal int CharacterLimit
        {
            set { _userIdInput.characterLimit = value; }
        }

        /// <summary>
        /// Sets hideInput on the input and selects it, so the field has focus when the popup opens.
        /// </summary>
        protected override void OnAwake()
        {
            BaseDepth = 0;
            BasePanelDepth = 700;
            _userIdInput.hideInput = true;
            _userIdInput.isSelected = true;
        }

        /// <summary>
        /// Runs every frame because keyboard visibility can change without raising any event here.
        /// </summary>
        private void Update()
        {
            UpdateButtonStates();
        }

        internal void SetSubmissionAllowed(bool allowed)
        {
            _submissionAllowed = allowed;
            UpdateButtonStates();
        }
        /// <summary>
        /// While the on-screen keyboard is visible both buttons are disabled; otherwise close is
        /// enabled and submit follows the flag. For example, with submission allowed but the
        /// keyboard open, submit stays disabled until the keyboard closes.
        /// </summary>
        private void UpdateButtonStates()
        {
            var enableSubmit = _submissionAllowed;
            var keyboardOpen = TouchScreenKeyboard.visible;

            _closeButton.isEnabled = !keyboardOpen;
            enableSubmit = enableSubmit && !keyboardOpen;
            _submitButton.isEnabled = enableSubmit;
        }

        #region Custom methods
        private void RegisterButtons()
        {
            _closeButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            _submitButton.RegisterOnClickDelegate(OnSubmitButtonPressed);
            _userIdInput.onChange.RegisterCallback(OnInputChanged);            
        }

        /// <summary>
        /// Besides removing the handlers, it deselects and disables the input so the field takes no
        /// more typing during the outro.
        /// </summary>
        private void UnregisterButtons()
        {
            _closeButton.UnregisterOnClickDelegate(OnCloseButtonPressed);
            _submitButton.UnregisterOnClickDelegate(OnSubmitButtonPressed);
            _userIdInput.onChange.UnregisterCallback(OnInputChanged);
            _userIdInput.isSelected = false;
            _userIdInput.enabled = false;

        }

        public override void OnBackButtonPressed()
        {
            OnCloseButtonPressed();
        }

        private void OnCloseButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Rechecks the flag so the event depends on the controller's decision, not only on the
        /// button's enabled state.
        /// </summary>
        private void OnSubmitButtonPressed()
        {
            if (_submissionAllowed)
            {
                UserIdChangeSubmitted.InvokeIfNotNull(this);
            }
        }

        private void OnInputChanged()
        {
            UserIdInputChanged.InvokeIfNotNull(this);
        }
        #endregion
        
        #region Animations

        public override void PlayIntroAnimations(Action onComplete)
        {
            base.PlayIntroAnimations(() =>
            {
                RegisterButtons();
                onComplete.SafeCall();
            });
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            UnregisterButtons();
            base.PlayOutroAnimations(onComplete);
        }
        #endregion
    }
}
