/*
 * Unity view for a player profile screen, wired to serialized NGUI widgets. Write-only properties
 * and setters push values into labels, sprites and textures, and showing a rank or league image
 * also hides its locked placeholder. OnAwake subscribes to the child button cells and NGUI
 * buttons, and each click is re-raised as one of the internal events with this view as sender.
 * Init must be called with the base panel to set the depth values and the challenge tooltip.
 * ConfigureOtherPlayerProfileButtons lays out two or three visible buttons into prepared container
 * widgets. Intro, outro and fade animations are delegated to AnimaticCollection and UIAnimation
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.Tooltip;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class PlayerProfileView : View
    {
        #region Events

        /// <summary>
        /// Each event is raised through InvokeIfNotNull with this view as sender, so having no
        /// subscriber is allowed; BackButtonPressed is reached through OnBackButtonPressed.
        /// </summary>
        internal event EventHandler BackButtonPressed;
        internal event EventHandler EditNameButtonPressed;
        internal event EventHandler EditAvatarButtonPressed;
        internal event EventHandler BlockButtonPressed;
        internal event EventHandler UnblockButtonPressed;
        internal event EventHandler ChallengeButtonPressed;
        internal event EventHandler ChatButtonPressed;
        internal event EventHandler AddFriendButtonPressed;

        #endregion Events
        #region Serialized Fields

        /// <summary>
        /// Its alpha is switched between 0 and 1 by EnableScreenElements.
        /// </summary>
        [SerializeField]
        private UIWidget _screenElementContainer;
        [SerializeField]
        private Transform _playerInfoStatsHierarchy;

        [SerializeField, Header("Header Stats")]
        private UILabel _displayNameLabel;
        [SerializeField]
        private UILabel _levelIconLabel;
        [SerializeField]
        private UILabel _levelLabel;
        [SerializeField]
        private UILabel _userIdLabel;
        [SerializeField]
        private UILabel _leagueRankLabel;
        [SerializeField]
        private UISprite _leagueIcon;
        [SerializeField]
        private UITexture _leagueLockedIcon;
        [SerializeField]
        private UILabel _socialRankLabel;
        [SerializeField]
        private UITexture _socialRankIcon;
        [SerializeField]
        private UITexture _socialRankLockedIcon;

        /// <summary>
        /// Objects in this array are active only after SetIsUser(true), and those in
        /// _friendSpecificHierarchy only after SetIsUser(false).
        /// </summary>
        [SerializeField, Header("Local Player Stuff")]
        private Transform[] _userSpecificHierarchy;
        [SerializeField]
        private UIGrid _localPlayerButtonsGrid;
        [SerializeField]
        private UIButton _editAvatarButton;
        [SerializeField]
        private UIButton _editNameButton;

        [SerializeField, Header("Other Player Stuff")]
        private Transform[] _friendSpecificHierarchy;
        [SerializeField]
        private PlayerProfileBlockButtonCell _blockButton;
        [SerializeField]
        private ChallengeButtonCell _challengeButton;
        [SerializeField]
        private PlayerProfileChatButtonCell _chatButton;
        [SerializeField]
        private PlayerProfileFriendButtonCell _friendButton;
        /// <summary>
        /// When exactly two buttons are visible, the n-th visible button takes entry n of this
        /// array; _trippleButtonCellsContainer is used the same way for three.
        /// </summary>
        [SerializeField]
        private UIWidget[] _doubleButtonCellsContainer;
        [SerializeField]
        private UIWidget[] _trippleButtonCellsContainer;

        [SerializeField, Header("Other Stuff")]
        private UIScrollView _scrollView;
        [SerializeField]
        private Transform _scrollViewRoot;
        [SerializeField]
        private UITable _contentTable;
        [SerializeField]
        private Transform _playerTransform;
        [SerializeField]
        private Transform _playerHeaderTransform;

        [SerializeField]
        private AnimaticCollection _animaticCollection;
        [SerializeField]
        private UIAnimation _equipFrameAnimation;
        [SerializeField]
        private ParticleSystem _equipFrameParticleSystem;
        /// <summary>
        /// PlayUserStatsFadeInAnimation plays this animation's outro, and
        /// PlayUserStatsFadeOutAnimation plays its intro.
        /// </summary>
        [SerializeField]
        private UIAnimation _userStatsFadeAnimation;


        #endregion Serialized Fields
        #region Public Properties

        internal Transform PlayerHeaderTransform
        {
            get { return _playerHeaderTransform; }
        }

        internal Transform PlayerTransform
        {
            get { return _playerTransform; }
        }
        internal Transform ContentTransform
        {
            get { return _contentTable.transform; }
        }

        /// <summary>
        /// Write-only: it changes the active state of both edit buttons, so false removes them
        /// instead of only disabling them.
        /// </summary>
        internal bool ActionButtonsEnabled
        {
            set
            {
                _editAvatarButton.SafeSetActive(value);
                _editNameButton.SafeSetActive(value);
            }
        }

        /// <summary>
        /// Every entry in the two arrays is switched to opposite states, so only one of the two
        /// hierarchies is active at a time.
        /// </summary>
        internal void SetIsUser(bool isUser)
        {
            foreach (var profileHeaderSpecificTransform in _userSpecificHierarchy)
            {
                profileHeaderSpecificTransform.gameObject.SetActive(isUser);
            }

            foreach (var friendHeaderSpecificTransform in _friendSpecificHierarchy)
            {
                friendHeaderSpecificTransform.gameObject.SetActive(!isUser);
            }
        }

        internal string DisplayName
        {
            set { _displayNameLabel.SafeSetText(value); }
        }

        internal string UserId
        {
            set { _userIdLabel.SafeSetText(value); }
        }

        /// <summary>
        /// For example, 12 writes "Player Level 12" to the level label and "12" to the icon label.
        /// </summary>
        internal int PlayerLevel
        {
            set
            {
                _levelLabel.SafeSetText(string.Format("Player Level {0}", value));
                _levelIconLabel.SafeSetText(value.ToString());
            }
        }

        internal string SocialChallengeRank
        {
            set { _socialRankLabel.SafeSetText(value); }
        }

        /// <summary>
        /// The locked placeholder is hidden and the rank icon activated before the texture is
        /// assigned.
        /// </summary>
        internal Texture SocialChallengeRankTexture
        {
            set
            {
                SetLockedSocialRankIconActive(false);
                _socialRankIcon.SafeSetTexture(value);
            }
        }

        /// <summary>
        /// The locked league icon is hidden and the league icon activated before the sprite is
        /// applied.
        /// </summary>
        internal string WorldTourBadgeSprite
        {
            set
            {
                SetLockedWorldTourLeagueIconActive(false);
                _leagueIcon.SafeSetSpriteOrDeactivate(value);
            }
        }

        internal string WorldTourRank
        {
            set { _leagueRankLabel.SafeSetText(value); }
        }

        /// <summary>
        /// The alpha changes at once, with no tween, and onComplete runs synchronously;
        /// Approximately avoids reassigning an alpha that is already 0 or 1.
        /// </summary>
        internal void EnableScreenElements(bool elementsEnabled, Action onComplete = null)
        {
            float newContainerOpacity = elementsEnabled ? 1 : 0;
            if (!Mathf.Approximately(_screenElementContainer.alpha, newContainerOpacity))
            {
                _screenElementContainer.alpha = newContainerOpacity;
            }

            onComplete.SafeCall();
        }

        /// <summary>
        /// The locked icon and the league icon are always set to opposite active states.
        /// </summary>
        internal void SetLockedWorldTourLeagueIconActive(bool active)
        {
            _leagueLockedIcon.SafeSetActive(active);
            _leagueIcon.SafeSetActive(!active);
        }

        internal void SetLockedSocialRankIconActive(bool active)
        {
            _socialRankLockedIcon.SafeSetActive(active);
            _socialRankIcon.SafeSetActive(!active);
        }

        internal bool IsUserBlocked
        {
            set { _blockButton.IsBlocked = value; }
        }

        /// <summary>
        /// Only AddFriend, Challenge and Chat are mapped to cells. Each visible button is placed in
        /// the next container slot in the dictionary's enumeration order. For example, AddFriend
        /// visible, Challenge Hidden and Chat visible gives a count of 2, so AddFriend takes
        /// _doubleButtonCellsContainer[0] and Chat takes [1].
        /// </summary>
        internal void ConfigureOtherPlayerProfileButtons(Dictionary<OtherPlayerProfileButtonType, ButtonState> buttons)
        {
            // The count is taken before the loop because the choice between the double and triple
            // layout depends on the total.
            int activeButtonCount = buttons.Values.Count(buttonState => buttonState != ButtonState.Hidden);
            var buttonIndex = 0;
            foreach (var button in buttons)
            {
                ButtonState buttonState = button.Value;
                IAdjustableProfileButton profileButton = null;
                switch (button.Key)
                {
                    case OtherPlayerProfileButtonType.AddFriend:
                        profileButton = _friendButton;
                        break;
                    case OtherPlayerProfileButtonType.Challenge:
                        profileButton = _challengeButton;
                        break;
                    case OtherPlayerProfileButtonType.Chat:
                        profileButton = _chatButton;
                        break;
                }

                // An unmapped key triggers an assert, and the loop moves on without touching any
                // button.
                if (profileButton == null)
                {
                    WoFDebug.Assert(false, "Profile button type is not supported");
                    continue;
                }

                // The state is applied before the visibility check, so Hidden buttons still
                // receive their hidden state.
                profileButton.SetButtonState(buttonState);

                if (buttonState != ButtonState.Hidden)
                {
                    UIWidget buttonContainer = null;
                    // The index bound guards against more visible buttons than the arrays provide.
                    if (activeButtonCount == 2 && buttonIndex < _doubleButtonCellsContainer.Length)
                    {
                        buttonContainer = _doubleButtonCellsContainer[buttonIndex];
                    }
                    else if (activeButtonCount == 3 && buttonIndex < _trippleButtonCellsContainer.Length)
                    {
                        buttonContainer = _trippleButtonCellsContainer[buttonIndex];
                    }

                    // Any count other than 2 or 3, such as a single visible button, leaves the
                    // container null, so that button is asserted on and left unpositioned.
                    if (buttonContainer == null)
                    {
                        WoFDebug.Assert(false, "Incorrect active buttons count on profile header");
                        continue;
                    }

                    profileButton.AdjustToContainer(buttonContainer);
                    // The index advances only for buttons actually placed, so Hidden entries do
                    // not use up a slot.
                    buttonIndex++;
                }
            }
        }

        #endregion Public Properties
        #region Initialization

        /// <summary>
        /// Subscriptions are made once, when the component awakes, so events can fire before Init
        /// is called.
        /// </summary>
        protected override void OnAwake()
        {
            RegisterEvents();
        }

        /// <summary>
        /// The panel's depth becomes BasePanelDepth, and the view's own base depth comes from the
        /// player profile depth constants.
        /// </summary>
        internal void Init(UIPanel basePanel)
        {
            BasePanelDepth = basePanel.depth;
            BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.PlayerProfileViewDepth;

            SetupChallengeButtonTooltip();
        }

        private void SetupChallengeButtonTooltip()
        {
            // With an unlock level of 10, for example, the disabled tooltip reads "Unlock this
            // mode at level 10".
            string disabledTooltip = string.Format("Unlock this mode at level {0}", GameConfigurations.SocialChallenge.UnlockLevel);
            _challengeButton.Setup("Head to Head", disabledTooltip, true, TooltipPosition.Top);
        }

        private void RegisterEvents()
        {
            _editAvatarButton.RegisterOnClickDelegate(OnEditAvatarButtonPressed);
            _editNameButton.RegisterOnClickDelegate(OnEditNameButtonPressed);
            _blockButton.BlockButtonPressed += BlockButtonPressedHandler;
            _blockButton.UnblockButtonPressed += UnblockButtonPressedHandler;
            _challengeButton.ButtonPressed += ChallengeButtonPressedHandler;
            _chatButton.ChatButtonPressed += ChatButtonPressedHandler;
            _friendButton.AddFriendButtonPressed += AddFriendButtonPressedHandler;
        }

        #endregion Initialization
        #region Animation

        /// <summary>
        /// NGUI's UITable handles repositionNow during its next update, so the layout changes a
        /// frame later rather than during this call.
        /// </summary>
        internal void Reposition()
        {
            _contentTable.repositionNow = true;
        }

        /// <summary>
        /// The chat cell is null-checked here, unlike the other serialized fields used in this
        /// class.
        /// </summary>
        internal void UpdateChatNotificationBadge(int value, bool playAnimation = true)
        {
            if (_chatButton != null)
            {
                _chatButton.SetNotificationDisplayAmount(value, playAnimation);
            }
        }

        internal void ScrollToTarget(Transform target)
        {
            _scrollView.VerticalScrollToTarget(target, _scrollViewRoot);
        }

        /// <summary>
        /// Respond tells the view system that this view handles the hardware back button, which
        /// leads to OnBackButtonPressed.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        /// <summary>
        /// The hardware back button takes the same path as closing, raising BackButtonPressed.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            OnCloseButtonPressed();
        }

        #endregion Animation
        #region Button Callbacks

        private void OnCloseButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnEditAvatarButtonPressed()
        {
            EditAvatarButtonPressed.InvokeIfNotNull(this);
        }

        private void OnEditNameButtonPressed()
        {
            EditNameButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The handlers below drop the original sender and arguments and re-raise the event with
        /// this view as sender.
        /// </summary>
        private void BlockButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            BlockButtonPressed.InvokeIfNotNull(this);
        }

        private void UnblockButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            UnblockButtonPressed.InvokeIfNotNull(this);
        }

        private void ChallengeButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            ChallengeButtonPressed.InvokeIfNotNull(this);
        }

        private void ChatButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            ChatButtonPressed.InvokeIfNotNull(this);
        }

        private void AddFriendButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            AddFriendButtonPressed.InvokeIfNotNull(this);
        }

        #endregion Button Callbacks
        #region Animatic Stuff

        /// <summary>
        /// With skipToEnd, the outro jumps to its end and onComplete runs at once; otherwise
        /// onComplete is passed to PlayOutro.
        /// </summary>
        internal void PlayUserStatsFadeInAnimation(bool skipToEnd, Action onComplete)
        {
            if (skipToEnd)
            {
                _userStatsFadeAnimation.SkipToEndOutro();
                onComplete.SafeCall();
            }
            else
            {
                _userStatsFadeAnimation.PlayOutro(onComplete);
            }
        }

        internal void PlayUserStatsFadeOutAnimation()
        {
            _userStatsFadeAnimation.PlayIntro();
        }

        /// <summary>
        /// The animation object is activated first because it may be inactive, and the particle
        /// system starts at the same time as the intro.
        /// </summary>
        internal void PlayEquipFrameAnimation()
        {
            _equipFrameAnimation.gameObject.SafeSetActive(true);
            _equipFrameAnimation.PlayIntro();
            _equipFrameParticleSystem.Play();
        }

        #endregion Animatic Stuff

        /// <summary>
        /// Input is blocked for as long as the intro or outro animations run.
        /// </summary>
        public override bool BlockInputWhileAnimating { get { return true; } }

        /// <summary>
        /// Completion is reported through onComplete, which the collection receives.
        /// </summary>
        public override void PlayIntroAnimations(System.Action onComplete)
        {
            _animaticCollection.PlayIntros(onComplete);
        }

        public override void PlayOutroAnimations(System.Action onComplete)
        {
            _animaticCollection.PlayOutros(onComplete);
        }
    }
}
