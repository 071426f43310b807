/*
 * Email entry dialog that forwards close, submit and input-change events to its controller. The
 * controller validates the text and calls SetSubmissionAllowed, which colours the input text and
 * gates the submit button. Update re-checks the buttons every frame because the on-screen
 * keyboard's visibility is polled rather than reported. Both buttons stay disabled while the
 * keyboard shows. Starting the outro removes every handler and disables the input.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class EditEmailView : View
    {
        [SerializeField]
        UIInput _emailInput;

        [SerializeField]
        UIButton _closeButton;

        [SerializeField]
        UIButton _submitButton;

        [SerializeField]
        UILabel _descriptionLabel;

        [SerializeField]
        Color _validTextColor = Color.green;

        [SerializeField]
        Color _invalidTextColor = Color.red;

        [SerializeField]
        AnimaticCollection _animaticCollection;

        /// <summary>
        /// Last validity result from the controller. It is read both by the per-frame button update
        /// and by the submit handler.
        /// </summary>
        bool _submissionAllowed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation {
            get { return _animaticCollection; }
        }

        /// <summary>
        /// Setting writes both the default text and the current value, so the field opens showing
        /// the given text.
        /// </summary>
        public string InputText {
            get { return _emailInput.value; }
            set {
                _emailInput.defaultText = value;
                _emailInput.value = value;
            }
        }

        public string DescriptionText {
            set {
                _descriptionLabel.text = value;
            }
        }

        internal event EventHandler BackButtonPressed;
        internal event EventHandler EmailChangeSubmitted;
        internal event EventHandler EmailInputChanged;

        #region MonoBehaviour Lifecycle

        /// <summary>
        /// Panels are placed at fixed depths starting at 2100. The input starts selected, with
        /// hideInput set. Handlers are registered once here and removed in PlayOutroAnimations.
        /// </summary>
        protected override void OnAwake ()
        {
            BaseDepth = 0;
            BasePanelDepth = 2100;

            _emailInput.hideInput = true;
            _emailInput.isSelected = true;

            RegisterButtons();
        }

        void Update ()
        {
            UpdateButtonStates();
        }

        #endregion

        public void SetSubmissionAllowed(bool allowed)
        {
            _submissionAllowed = allowed;
            _emailInput.activeTextColor = allowed ? _validTextColor : _invalidTextColor;
            _emailInput.UpdateLabel();
            UpdateButtonStates();
        }

        /// <summary>
        /// Submit needs a valid address and a hidden keyboard; close needs only a hidden keyboard.
        /// A valid address typed with the keyboard open leaves both disabled until the keyboard
        /// closes.
        /// </summary>
        void UpdateButtonStates()
        {
            bool buttonState = _submissionAllowed;

            bool isKeyboardVisible = TouchScreenKeyboard.visible;
            _closeButton.isEnabled = !isKeyboardVisible;
            buttonState = buttonState && !isKeyboardVisible;

            _submitButton.isEnabled = buttonState;
        }

        void RegisterButtons()
        {
            _closeButton.RegisterOnClickDelegate(OnCloseButtonPressed);
            _submitButton.RegisterOnClickDelegate(OnSubmitButtonPressed);
            _emailInput.onChange.RegisterCallback(OnInputChanged);
        }

        void UnregisterButtons()
        {
            _closeButton.UnregisterOnClickDelegate(OnCloseButtonPressed);
            _submitButton.UnregisterOnClickDelegate(OnSubmitButtonPressed);
            _emailInput.onChange.UnregisterCallback(OnInputChanged);

            // Deselecting and disabling the input stops further typing once the dialog starts
            // closing.
            _emailInput.isSelected = false;
            _emailInput.enabled = false;
        }

        public override void OnBackButtonPressed ()
        {
            OnCloseButtonPressed();
        }

        void OnCloseButtonPressed ()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Checks validity again here, not only through the button's enabled state.
        /// </summary>
        void OnSubmitButtonPressed ()
        {
            if (_submissionAllowed) {
                EmailChangeSubmitted.InvokeIfNotNull(this);
            }
        }

        void OnInputChanged ()
        {
            EmailInputChanged.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Handlers are removed before the outro starts so no clicks or input reach the controller
        /// during the closing animation.
        /// </summary>
        public override void PlayOutroAnimations (Action onComplete)
        {
            UnregisterButtons();
            base.PlayOutroAnimations(onComplete);
        }
    }
}
