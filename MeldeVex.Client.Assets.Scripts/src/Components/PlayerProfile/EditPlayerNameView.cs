/*
 * NGUI popup view for entering or editing a player name. It exposes setters for the title, the
 * input text, the length hint and the character limit, and switches between a Facebook-login
 * object set and a plain object set. It raises three events for close or back, submit, and input
 * change. Button and input callbacks are wired only after the intro animation completes and are
 * unwired before the outro starts, so nothing fires while the popup animates. Init must run first
 * to set the depths and select the input.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class EditPlayerNameView : View
    {
        #region Unity References
        [SerializeField]
        private UIInput _nameInput;

        [SerializeField]
        private GameObject _enterNameLabel;

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _charValidationLabel;

        [SerializeField]
        private UILabel _lengthValidationLabel;

        [SerializeField]
        private UIButton _closeButton;

        [SerializeField]
        private UIButton _submitButton;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        /// <summary>
        /// IsFacebookLoginMode always sets this array and _nonFacebookLoginObjects to opposite
        /// active states.
        /// </summary>
        [SerializeField]
        private GameObject[] _facebookLoginObjects;

        [SerializeField]
        private GameObject[] _nonFacebookLoginObjects;

        /// <summary>
        /// Parent transform under which the owning controller instantiates the Facebook login child
        /// controller.
        /// </summary>
        [SerializeField]
        private Transform _facebookLoginButtonNode;

        /// <summary>
        /// SetSubmissionAllowed uses this pair of colours for the input text and for both
        /// validation labels. The inspector can override the green and red defaults.
        /// </summary>
        [SerializeField]
        private Color _validTextColor = Color.green;

        [SerializeField]
        private Color _invalidTextColor = Color.red;
        #endregion

        #region Events
        internal event EventHandler BackButtonPressed;
        internal event EventHandler NameChangeSubmitted;
        internal event EventHandler NameInputChanged;
        #endregion

        #region View Overrides

        /// <summary>
        /// The hardware back button is honoured only while the close button is active, so a popup
        /// shown without a close button cannot be dismissed with back.
        /// </summary>
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return this.CloseButtonVisible ? View.HardwareBackButtonSupport.Respond : View.HardwareBackButtonSupport.Ignore; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        internal Transform FacebookLoginButtonNode
        {
            get { return _facebookLoginButtonNode; }
        }

        #endregion

        #region View Setters

        public string TitleText { set { _titleLabel.SafeSetText(value); } }

        public String InputText
        {
            get { return _nameInput.value; }
            set { _nameInput.value = value; }
        }

        public String LengthValidationText { set { _lengthValidationLabel.SafeSetText(value); } }

        /// <summary>
        /// Caps how many characters the NGUI input accepts. The controller sets this to the
        /// configured maximum display-name length.
        /// </summary>
        public int CharacterLimit
        {
            set { _nameInput.characterLimit = value; }
        }

        /// <summary>
        /// Sets the panel depths from UISettings, sets hideInput and selects the input, and starts
        /// in non-Facebook mode. The caller may switch to Facebook mode afterwards.
        /// </summary>
        internal void Init()
        {
            this.BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.EditPlayerNameViewDepth;
            this.BasePanelDepth = UISettings.BaseDepths.PlayerProfileDepths.EditPlayerNamePanelDepth;
            _nameInput.hideInput = true;
            _nameInput.isSelected = true;
            IsFacebookLoginMode = false;
        }

        /// <summary>
        /// Setter only. true activates every Facebook object and deactivates every non-Facebook
        /// object, and false does the reverse.
        /// </summary>
        internal bool IsFacebookLoginMode
        {
            set
            {
                for (int i = 0; i < _facebookLoginObjects.Length; i++)
                {
                    _facebookLoginObjects[i].SafeSetActive(value);
                }
                for (int i = 0; i < _nonFacebookLoginObjects.Length; i++)
                {
                    _nonFacebookLoginObjects[i].SafeSetActive(!value);
                }
            }
        }

        internal bool CloseButtonVisible
        {
            // isActiveAndEnabled is false when the button's object or any ancestor is inactive, or
            // when the component is disabled. Only HardwareBackButtonResponse reads it.
            private get { return _closeButton.isActiveAndEnabled; }
            set { _closeButton.gameObject.SafeSetActive(value); }
        }

        internal bool EnterNameLabelActive
        {
            set { _enterNameLabel.SafeSetActive(value); }
        }

        /// <summary>
        /// Only nameValid controls the input colour and whether submit is enabled. charsValid and
        /// lengthValid only recolour their hint labels. For example, (false, true, false) gives red
        /// input text, a green character hint, a red length hint and a disabled submit button.
        /// </summary>
        internal void SetSubmissionAllowed(bool nameValid, bool charsValid = true, bool lengthValid = true)
        {
            _nameInput.activeTextColor = nameValid ? _validTextColor : _invalidTextColor;
            // Redraws the label so the new activeTextColor shows on the text already typed.
            _nameInput.UpdateLabel();
            _charValidationLabel.color = charsValid ? _validTextColor : _invalidTextColor;
            _lengthValidationLabel.color = lengthValid ? _validTextColor : _invalidTextColor;
            _submitButton.isEnabled = nameValid;
        }

        private void RegisterButtons()
        {
            _closeButton.RegisterOnClickDelegate(this.OnCloseButtonPressed);
            _submitButton.RegisterOnClickDelegate(this.OnSubmitButtonPressed);
            _nameInput.onChange.RegisterCallback(this.OnInputChanged);
        }

        /// <summary>
        /// Besides unhooking the callbacks, this deselects and disables the input so typing stops
        /// during the outro.
        /// </summary>
        private void UnregisterButtons()
        {
            _closeButton.UnregisterOnClickDelegate(this.OnCloseButtonPressed);
            _submitButton.UnregisterOnClickDelegate(this.OnSubmitButtonPressed);
            _nameInput.onChange.UnregisterCallback(this.OnInputChanged);
            _nameInput.isSelected = false;
            _nameInput.enabled = false;
        }
        #endregion

        #region View Action Handlers

        /// <summary>
        /// Hardware back takes the same path as tapping close and raises BackButtonPressed.
        /// </summary>
        public override void OnBackButtonPressed() { OnCloseButtonPressed(); }

        private void OnCloseButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnSubmitButtonPressed()
        {
            NameChangeSubmitted.InvokeIfNotNull(this);
        }

        private void OnInputChanged()
        {
            NameInputChanged.InvokeIfNotNull(this);
        }

        #endregion

        public override void PlayIntroAnimations(Action onComplete)
        {
            // Registration waits for the base intro to finish; only then is the caller's
            // onComplete invoked.
            base.PlayIntroAnimations(() =>
            {
                this.RegisterButtons();
                onComplete.SafeCall();
            });
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            // Unhooked before the outro plays, so taps during the exit animation raise no events.
            UnregisterButtons();
            base.PlayOutroAnimations(onComplete);
        }
    }
}
