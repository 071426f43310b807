/*
 * Drives the league header widget. It shows one of six status panels chosen by player state, a
 * league badge or fallback icon, a promotion sign or notification and a time remaining label, and
 * it can grey out its widgets. Init must run first, since it records the widgets' original
 * colours, fills the fixed status texts and hooks the button, which raises ButtonClickedEvent.
 * Callers then push state through the setters and the Update and Set methods.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using Color = UnityEngine.Color;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.PlayerHeader
{
    public class WorldTourLeaderboardsHeaderWidgetView : View
    {
        private const string PlaceholderRankFormat = "Rank: {0}";
        
        [SerializeField]
        private GameObject _worldTourLeaderboardsIcon;

        [SerializeField]
        private UISprite _leagueBadge;

        [SerializeField]
        private UIButton _actionButton;

        [Header("Qualified")]
        [SerializeField]
        private GameObject _qualifiedParent;

        [SerializeField]
        private UILabel _leagueTimeRemainingLabel;

        [SerializeField]
        private GameObject _promotionStatusContainer;

        [SerializeField]
        private UISprite _promotionSprite;
        
        [SerializeField]
        private UISprite _staySprite;

        [SerializeField]
        private UISprite _demotionSprite;
        
        [SerializeField]
        private GameObject _promotionNotificationContainer;
        
        [SerializeField]
        private GameObject _promotionNotification;
        
        [SerializeField]
        private GameObject _demotionNotification;

        [Header("NotQualified")]
        [SerializeField]
        private GameObject _unqualifiedParent;

        [SerializeField]
        private UILabel _unqualifiedSeasonStatus;

        [Header("LowLevel")]
        [SerializeField]
        private GameObject _lowLevelParent;

        [SerializeField]
        private UILabel _lowLevelStatus;

        [Header("NextSeason")]
        [SerializeField]
        private GameObject _nextSeasonParent;

        [Header("Updating")]
        [SerializeField]
        private GameObject _updatingParent;

        [SerializeField]
        private UILabel _updatingMessage;

        [Header("NetworkError")]
        [SerializeField]
        private GameObject _networkErrorParent;

        [SerializeField]
        private UILabel _networkErrorMessage;

        /// <summary>
        /// Init records their colours, and SetWidgetsEnabled uses them to undo the tint applied
        /// while disabled.
        /// </summary>
        [SerializeField]
        private UIWidget[] _widgetsToTintWhenDisabled;

        internal EventHandler ButtonClickedEvent { get; set; }

        internal string LeagueBadge
        {
            set
            {
                // A non-empty sprite name shows the badge and hides the generic leaderboards icon;
                // null or empty does the reverse.
                LeagueBadgeEnabled =  !String.IsNullOrEmpty(value);
                _leagueBadge.spriteName = value;
            }
        }

        internal string LeagueTimeRemaining
        {
            set
            {
                _leagueTimeRemainingLabel.SafeSetTextOrDeactivate(value);
            }
        }

        private bool LeagueBadgeEnabled
        {
            set
            {
                _leagueBadge.SafeSetActive(value);
                _worldTourLeaderboardsIcon.SafeSetActive(!value);
            }
        }

        /// <summary>
        /// Index-aligned with _widgetsToTintWhenDisabled; null until Init has run.
        /// </summary>
        private Color[] WidgetsDefaultColor { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        private void OnActionButtonClicked()
        {
            // Raised with this view as the sender.
            ButtonClickedEvent.InvokeIfNotNull(this);
        }

        internal void Init()
        {
            CacheWidgetsOriginColors();
            InitializeMessages();
            
            _actionButton.RegisterOnClickDelegate(OnActionButtonClicked);
        }

        internal void UpdateDisplayedData(PlayerStatusInWTSeason playerState)
        {
            // Each panel matches one state, so at most one is active, and a state outside these
            // six hides them all.
            _qualifiedParent.SafeSetActive(playerState == PlayerStatusInWTSeason.Qualified);
            _unqualifiedParent.SafeSetActive(playerState == PlayerStatusInWTSeason.NotQualified);
            _nextSeasonParent.SafeSetActive(playerState == PlayerStatusInWTSeason.SeasonEnded);
            _lowLevelParent.SafeSetActive(playerState == PlayerStatusInWTSeason.LowLevel);
            _updatingParent.SafeSetActive(playerState == PlayerStatusInWTSeason.WaitingUpdate);
            _networkErrorParent.SafeSetActive(playerState == PlayerStatusInWTSeason.NetworkError);
        }

        internal void UpdatePromotionSign(WorldTourLeaderboardsPromotionType? promotionType)
        {
            // A null type hides all three signs; None shows the stay sign.
            var hasPromotionType = promotionType != null;
            _promotionSprite.SafeSetActive(hasPromotionType && promotionType == WorldTourLeaderboardsPromotionType.Promotion);
            _demotionSprite.SafeSetActive(hasPromotionType && promotionType == WorldTourLeaderboardsPromotionType.Demotion);
            _staySprite.SafeSetActive(hasPromotionType && promotionType == WorldTourLeaderboardsPromotionType.None);
        }

        internal void SetPromotionNotification(WorldTourLeaderboardsPromotionType headerState)
        {
            // None keeps the regular status container with its sign. Any other value swaps it for
            // the notification container, which shows the promotion or demotion notice when the
            // value is one of those two.
            _promotionStatusContainer.SafeSetActive(headerState == WorldTourLeaderboardsPromotionType.None);
            _promotionNotificationContainer.SafeSetActive(!(headerState == WorldTourLeaderboardsPromotionType.None));
            _promotionNotification.SafeSetActive(headerState == WorldTourLeaderboardsPromotionType.Promotion);
            _demotionNotification.SafeSetActive(headerState == WorldTourLeaderboardsPromotionType.Demotion);
            
        }

        private void InitializeMessages()
        {
            _unqualifiedSeasonStatus.SafeSetText("Play to qualify");
            // The unlock level is read from configuration, so the text follows the configured
            // value.
            _lowLevelStatus.SafeSetText(
                $"Championships unlocked at Level {GameConfigurations.WorldTourLeagues.UnlockLevel}");
            _updatingMessage.SafeSetText("Updating...");
            _networkErrorMessage.SafeSetText("No connection");
            // The time label shows the updating text until LeagueTimeRemaining replaces it.
            _leagueTimeRemainingLabel.SafeSetText("Updating...");
        }

        private void CacheWidgetsOriginColors()
        {
            var widgetCount = _widgetsToTintWhenDisabled.Length;
            WidgetsDefaultColor = new Color[widgetCount];
            for (var i = 0; i < widgetCount; ++i)
            {
                WidgetsDefaultColor[i] = _widgetsToTintWhenDisabled[i].color;
            }
        }

        /// <summary>
        /// Only the button component is toggled; the visual dimming is separate, in
        /// SetWidgetsEnabled.
        /// </summary>
        internal void SetButtonEnabled(bool isEnabled)
        {
            _actionButton.enabled = isEnabled;
        }

        internal void SetWidgetsEnabled(bool isEnabled)
        {
            // Restoring uses the colours cached by Init, so calling this with true before Init has
            // no saved colours to apply.
            if (isEnabled)
                ScreenUtils.UI.SetWidgetListColors(WidgetsDefaultColor, _widgetsToTintWhenDisabled);
            else
                ScreenUtils.UI.SetWidgetListColors(UISettings.DefaultDisabledColor, _widgetsToTintWhenDisabled);
        }
    }
}
