/*
 * Settings menu view built on NGUI that turns button clicks into events and shows state pushed in
 * from outside. OnAwake wires each button to a private handler that raises the matching event with
 * this view as sender. Whoever owns the view subscribes to those events and sets the write-only
 * properties to reflect music, sound, suggested friends, subscription, help badge, login state and
 * user id. Init must be called to parent the view under a panel, set its depths, show both Google
 * buttons and start hidden. Setters that change which buttons are visible reposition the grid so
 * the remaining buttons close up.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Settings
{
    public class SettingsMenuView : MeldeVex.Client.Assets.Scripts.ViewManagement.View
    {
        #region Events

        internal event EventHandler BackButtonPressed;
        internal event EventHandler NotificationsButtonPressed;
        internal event EventHandler SubscriptionButtonPressed;
        internal event EventHandler FacebookPressed;
        internal event EventHandler GooglePressed;
        internal event EventHandler GoogleConnectedPressed;
        internal event EventHandler SoundPressed;
        internal event EventHandler MusicPressed;
        internal event EventHandler HelpPressed;
        internal event EventHandler SuggestedFriendsPressed;

        #endregion

        #region Inspector

        [SerializeField]
        private AnimaticCollection _anim;

        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private UIButton _notificationsButton;

        [SerializeField]
        private UIButton _subscriptionButton;

        [SerializeField]
        private UIButton _facebookButton;

        [SerializeField]
        private UILabel _facebookButtonLabel;
        
        [SerializeField]
        private UIButton _googleButton;

        [SerializeField]
        private UILabel _googleButtonLabel;

        [SerializeField]
        private UIButton _googleConnectedButton;

        [SerializeField]
        private UIButton _musicButton;

        [SerializeField]
        private UISprite _musicOnSprite;

        [SerializeField]
        private UISprite _musicOffSprite;

        [SerializeField]
        private UIButton _soundButton;

        [SerializeField]
        private UISprite _soundOnSprite;

        [SerializeField]
        private UISprite _soundOffSprite;

        [SerializeField]
        private UIButton _helpButton;

        [SerializeField]
        private UILabel _helpBadgeLabel;

        [SerializeField]
        private UIButton _suggestedFriendsButton;

        [SerializeField]
        private GameObject _suggestedOnObject;

        [SerializeField]
        private GameObject _suggestedOffObject;

        [SerializeField]
        private UILabel _versionLabel;

        [SerializeField]
        private UILabel _userIdLabel;

        #endregion

        #region Public Properties

        /// <summary>
        /// Opts in to hardware back-button handling; OnBackButtonPressed then raises
        /// BackButtonPressed.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        public bool IsFacebookConnected
        {
            set
            {
                // Only the label changes; the same button and the same FacebookPressed event serve
                // both login and logout.
                _facebookButtonLabel.text = value ? "LOGOUT" : "LOGIN";
            }
        }

        public bool IsGoogleConnected
        {
            set
            {
                // Exactly one of the two Google buttons is shown, so a tap raises either
                // GooglePressed or GoogleConnectedPressed depending on this state.
                _googleButton.SafeSetActive(!value);
                _googleConnectedButton.SafeSetActive(value);
                _grid.Reposition();
            }
        }

        internal bool MusicEnabled
        {
            set
            {
                // The on and off sprites swap, and the button's tween target follows whichever
                // sprite is visible.
                ToggleButtonHelper(value, _musicButton, _musicOnSprite.gameObject, _musicOffSprite.gameObject);
            }
        }

        internal bool SoundEnabled
        {
            set
            {
                ToggleButtonHelper(value, _soundButton, _soundOnSprite.gameObject, _soundOffSprite.gameObject);
            }
        }

        internal bool SuggestedFriendsEnabled
        {
            set
            {
                ToggleButtonHelper(value, _suggestedFriendsButton, _suggestedOnObject, _suggestedOffObject);
            }
        }

        internal bool SubscriptionEnabled
        {
            set
            {
                _subscriptionButton.SafeSetActive(value);
                // Repositioned because showing or hiding the button changes which grid children
                // are laid out.
                _grid.Reposition();
            }
        }

        internal int HelpBadgeNumber
        {
            set
            {
                // Hidden for zero or below, while the number text is still updated.
                _helpBadgeLabel.SafeSetActive(value > 0);
                _helpBadgeLabel.text = value.ToString();
            }
        }

        internal string UserId
        {
            set
            {
                // A value of 42 shows the text Your ID: 42.
                _userIdLabel.text = string.Format("Your ID: {0}", value);
            }
        }

        #endregion

        #region View

        /// <summary>
        /// Registered once when the view wakes; each handler does nothing but raise its event.
        /// </summary>
        protected override void OnAwake()
        {
            _facebookButton.RegisterOnClickDelegate(OnFacebookPressed);
            _googleButton.RegisterOnClickDelegate(OnGooglePressed);
            _googleConnectedButton.RegisterOnClickDelegate(OnGoogleConnectedPressed);
            _soundButton.RegisterOnClickDelegate(OnSoundPressed);
            _helpButton.RegisterOnClickDelegate(OnHelpPressed);
            _notificationsButton.RegisterOnClickDelegate(OnNotificationsButtonPressed);
            _subscriptionButton.RegisterOnClickDelegate(OnSubscriptionButtonPressed);
            _musicButton.RegisterOnClickDelegate(OnMusicPressed);
            _suggestedFriendsButton.RegisterOnClickDelegate(OnSuggestedFriendsButtonPressed);
            
        }

        public void Init(UIPanel basePanel)
        {
            // Parents the view under the given panel so that it renders within it.
            transform.parent = basePanel.transform;
            BaseDepth = 40;
            BasePanelDepth = 750;

            // Both Google buttons start visible until IsGoogleConnected picks one of them.
            SetGoogleActive(true);

            // The view starts hidden until its owner shows it.
            IsVisible = false;

            // Laid out now because SetGoogleActive changed which children are active.
            _grid.Reposition();
        }

        public void SetVersion(string version, string buildNumber)
        {
            string versionText = GetVersionText(version, buildNumber);
            _versionLabel.text = versionText;
        }

        internal void SetNotificationsButtonEnabled(bool isEnabled)
        {
            _notificationsButton.SafeSetActive(isEnabled);
            _grid.Reposition();
        }

        #endregion

        #region Private Methods

        private  string GetVersionText(string version, string buildNumber)
        {
            // The version must not be null because Equals is called on it. For version 1.2 with
            // build 345 the text reads version 1.2 (345); with build 1.2 or an empty build it
            // reads version 1.2 alone.
            if (version.Equals(buildNumber) || string.IsNullOrEmpty(buildNumber))
            {
                return string.Format("MeldeVex®, version {0},\n© 2017 Cymetec, Inc", version);
            }
            else
            {
                return string.Format("MeldeVex®, version {0} ({1}),\n© 2017 Cymetec, Inc", version, buildNumber);
            }
        }

        private void ToggleButtonHelper(bool value, UIButton mainButton, GameObject onSprite, GameObject offSprite)
        {
            onSprite.SetActive(value);
            offSprite.SetActive(!value);
            // Pointing the tween target at the visible object makes the hover and press effect
            // show on what the player actually sees.
            mainButton.tweenTarget = value ? onSprite : offSprite;
        }

        private void SetGoogleActive(bool show)
        {
            _googleButton.SafeSetActive(show);
            // Shows or hides both Google buttons together, unlike IsGoogleConnected, which shows
            // only one of them.
            _googleConnectedButton.SafeSetActive(show);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Asks for input to be blocked while animating, and the animation used for intro and outro
        /// is _anim.
        /// </summary>
        public override bool BlockInputWhileAnimating { get { return true; } }

        public override ISkippableIntroOutro IntroOutroAnimation { get { return _anim; } }

        public override void OnBackButtonPressed()
        {
            // Raised with this view as sender, the same as every click handler below.
            BackButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region NGUI Events

        /// <summary>
        /// Notifications button was clicked
        /// </summary>
        private void OnNotificationsButtonPressed()
        {
            NotificationsButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Subscription button was clicked
        /// </summary>
        private void OnSubscriptionButtonPressed()
        {
            SubscriptionButtonPressed.InvokeIfNotNull(this);
        }

        private void OnFacebookPressed()
        {
            FacebookPressed.InvokeIfNotNull(this);
        }

        private void OnGooglePressed()
        {
            GooglePressed.InvokeIfNotNull(this);
        }

        private void OnGoogleConnectedPressed()
        {
            GoogleConnectedPressed.InvokeIfNotNull(this);
        }

        private void OnSoundPressed()
        {
            SoundPressed.InvokeIfNotNull(this);
        }

        private void OnMusicPressed()
        {
            MusicPressed.InvokeIfNotNull(this);
        }

        private void OnHelpPressed()
        {
            HelpPressed.InvokeIfNotNull(this);
        }

        private void OnSuggestedFriendsButtonPressed()
        {
            SuggestedFriendsPressed.InvokeIfNotNull(this);
        }
        #endregion
    }
}
