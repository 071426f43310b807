using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    /// <summary>
    /// Shows one button of the world tour menu panel and keeps its badge and banner visibility in
    /// step with its state. Setting IsEnabled swaps the button's normal and pressed sprites for the
    /// disabled sprite, tints the icon, optionally hides a root object, and rechecks the badge and
    /// banner. The badge count, banner text and banner texture setters each recheck their own
    /// element. OnAwake stores the sprites set on the button so that enabling can restore them, and
    /// it forwards clicks as ButtonPressed.
    /// </summary>
    public class WorldTourMenuPanelButtonView : View
    {
        [Header("Button")]
        [SerializeField] private UIButton _button;
        [SerializeField] private UISprite _buttonIcon;
        [SerializeField] private UISprite _iconShadow;
        [SerializeField] private UILabel _buttonNameLabel;
        /// <summary>
        /// Tint applied to the icon while the button is disabled. White is used when it is enabled.
        /// </summary>
        [SerializeField] private Color _disabledIconColorTint;
        /// <summary>
        /// When true, IsEnabled also shows or hides _hideButtonRoot.
        /// </summary>
        [SerializeField] private bool _hideButtonIfDisabled;
        [SerializeField] private GameObject _hideButtonRoot;

        [SerializeField, Header("Badge")] private Transform _badgeContainer;
        [SerializeField] private UILabel _badgeLabel;

        [SerializeField, Header("Banner")] private Transform _bannerContainer;
        [SerializeField] private UILabel _bannerTextLabel;
        [SerializeField] private UITexture _bannerBackgroundTexture;

        /// <summary>
        /// Starts false, so the badge and banner stay hidden until the button is enabled.
        /// </summary>
        private bool _isEnabled;
        private int _badgeCount;
        private string _bannerText;

        internal event EventHandler ButtonPressed;
        /// <summary>
        /// Filled in OnAwake from the button's configured sprites and restored by IsEnabled when
        /// the button becomes enabled.
        /// </summary>
        private string NormalSpriteName { get; set; }
        private string PressedSpriteName { get; set; }

        internal bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;

                if (_hideButtonIfDisabled)
                {
                    _hideButtonRoot.SafeSetActive(value);
                }

                if (_button != null)
                {
                    // A disabled button shows its disabled sprite in both the normal and the
                    // pressed state.
                    _button.normalSprite = _isEnabled ? NormalSpriteName : _button.disabledSprite;
                    _button.pressedSprite = _isEnabled ? PressedSpriteName : _button.disabledSprite;
                }

                if (_buttonIcon != null)
                {
                    _buttonIcon.color = _isEnabled ? Color.white : _disabledIconColorTint;
                }

                UpdateBadgeVisibility();
                UpdateBannerVisibility();
            }
        }

        internal string ButtonIconSpriteName
        {
            set
            {
                _buttonIcon.SafeSetSpriteOrDeactivate(value);
                _iconShadow.SafeSetSpriteOrDeactivate(value);
            }
        }

        internal string ButtonFeatureName
        {
            set
            {
                _buttonNameLabel.SafeSetText(value);
            }
        }

        internal int BadgeCount
        {
            get
            {
                return _badgeCount;
            }
            set
            {
                _badgeCount = value;

                // The label is rewritten only for positive counts. A count of 0 keeps the old
                // text, but the badge is hidden through ShouldShowBadge.
                if (_badgeCount > 0)
                {
                    _badgeLabel.SafeSetText(_badgeCount.ToString());
                }

                UpdateBadgeVisibility();
            }
        }

        internal string BannerText
        {
            get
            {
                return _bannerText;
            }
            set
            {
                _bannerText = value;
                // Null or empty text is written too; the visibility check then hides the banner.
                _bannerTextLabel.SafeSetText(_bannerText);
                UpdateBannerVisibility();
            }
        }

        internal Texture BannerBackgroundTexture
        {
            set 
            { 
                _bannerBackgroundTexture.SafeSetTexture(value);
                UpdateBannerVisibility();
            }
        }

        /// <summary>
        /// Any non-empty text counts as an enabled banner.
        /// </summary>
        internal bool IsBannerEnabled { get { return !string.IsNullOrEmpty(BannerText); } }

        internal Transform ButtonTransform { get { return transform; } }

        protected bool ShouldShowBadge
        {
            get
            {
                return IsEnabled && BadgeCount > 0;
            }
        }

        protected bool ShouldShowBanner
        {
            get
            {
                // The banner needs a loaded texture as well. For example, text set before the
                // texture keeps the banner hidden until the texture setter runs the check again.
                return IsEnabled && IsBannerEnabled && _bannerBackgroundTexture != null && _bannerBackgroundTexture.mainTexture != null;
            }
        }

        /// <summary>
        /// The hardware back button is ignored for this view.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        protected override void OnAwake()
        {
            if (_button != null)
            {
                NormalSpriteName = _button.normalSprite;
                PressedSpriteName = _button.pressedSprite;
            }

            // Clicks are routed to OnButtonPressed.
            _button.RegisterOnClickDelegateIfButtonNotNull(OnButtonPressed);
        }

        private void UpdateBadgeVisibility()
        {
            _badgeContainer.SafeSetActive(ShouldShowBadge);
        }

        private void UpdateBannerVisibility()
        {
            _bannerContainer.SafeSetActive(ShouldShowBanner);
        }

        private void OnButtonPressed()
        {
            // Raises ButtonPressed with this view as the sender.
            ButtonPressed.InvokeIfNotNull(this);
        }
    }
}
