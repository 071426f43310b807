/*
 * Drives the screen shown before a bonus round. It displays the entry cost and last round's money,
 * shows a win or a loss panel, and exposes play, buy and quit buttons that only raise events for a
 * listening controller. Init must run first: it sets the cost, decides the win state, wires the
 * buttons and starts loading the gift box icon. Setting UIState afterwards rearranges the layout
 * for the game mode and picks the texts, which depend on the win state Init stored. The animation
 * methods report completion only through the callbacks they are given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.GotoBonus
{
    public class GotoBonusView : View
    {
        [Header("Text"), SerializeField] private UILabel _ticketLabel = null;
        [SerializeField] private UILabel _lastRoundMoneyLabel = null;
        [SerializeField] private UILabel _lostPromptLabel = null;
        [SerializeField] private UILabel _wonPromptLabel = null;
        /// <summary>
        /// Only used in the Social state, where every one of these backgrounds is moved onto
        /// _bottomPromptPosition.
        /// </summary>
        [SerializeField] private List<Transform> _promptBgTransforms = null;
        [SerializeField] private Transform _bottomPromptPosition = null;
        [Header("States"), SerializeField] private Transform _winState = null;
        [SerializeField] private Transform _lossState = null;
        [SerializeField] private Transform _buyInRoot = null;
        [Header("Prize"), SerializeField] private Transform _moneyIconRoot = null;
        [SerializeField] private SingleAnimation _moneyLossAnimation = null;
        [SerializeField] private Transform _prizeIconRoot = null;
        [SerializeField] private SingleAnimation _prizeLossAnimation = null;
        [SerializeField] private Transform _singlePrizePosition = null;
        [SerializeField] private Transform _winStreakTransform = null;
        [SerializeField] private UISprite _commodityCostSprite = null;
        [SerializeField] private UITexture _currentGiftBoxTexture = null;
        [Header("Buttons"), SerializeField] private UIButton _playButton = null;
        [SerializeField] private UILabel _playLabel = null;
        [SerializeField] private UIButton _buyButton = null;
        [SerializeField] private UILabel _buyLabel = null;
        [SerializeField] private UIButton _quitButton = null;
        [Header("Tutorial"), SerializeField] private GameObject _tutorialPriceCrossout = null;
        [SerializeField] private AnimaticCollection _animaticCollection = null;
        /// <summary>
        /// When assigned, its intro is played instead of _animaticCollection's intros.
        /// </summary>
        [Header("Head to Head"), SerializeField] private UIAnimation _uiAnimationToOverrideAnimaticCollection = null;

        /// <summary>
        /// Raised from the matching click handlers via InvokeIfNotNull, so having no subscriber is
        /// allowed.
        /// </summary>
        internal event EventHandler BuyButtonClicked;
        internal event EventHandler PlayButtonClicked;
        internal event EventHandler QuitButtonClicked;

        /// <summary>
        /// Assigned only in Init and read by SetTextByUIState; if UIState is set before Init, the
        /// texts are chosen as for a loss, since the default is false.
        /// </summary>
        private bool IsUiInWinState { get; set; }

        internal Transform WinStreakAnchor => _winStreakTransform;

        /// <summary>
        /// Write-only; shows the cost quantity as a plain integer.
        /// </summary>
        private int TicketLabel
        {
            set => _ticketLabel.text = value.ToString();
        }

        internal int LastRoundMoney
        {
            // Write-only; formats the amount with the medium currency format.
            set => _lastRoundMoneyLabel.text = value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium);
        }

        private string CommodityType
        {
            // Write-only; looks up the button sprite for the commodity key in UISettings.
            set => _commodityCostSprite.spriteName =
                UISettings.CommoditySprites.GetButtonSpriteNameForCommodity(value);
        }

        internal GotoBonusUIState UIState
        {
            set
            {
                // All three roots are turned on first so that hiding done by an earlier assignment
                // is undone before this mode hides what it needs.
                _buyInRoot.SafeActivate();
                _prizeIconRoot.SafeActivate();
                _moneyIconRoot.SafeActivate();

                // The buy-in area stays visible only for WorldTour and Tournament.
                _buyInRoot.SafeSetActive(!value.EqualsAny(GotoBonusUIState.Social, GotoBonusUIState.FastPlay));

                // Social hides both prize icons. The background moves are not undone by a later
                // assignment.
                if (value == GotoBonusUIState.Social)
                {
                    foreach (Transform bg in _promptBgTransforms)
                    {
                        bg.position = _bottomPromptPosition.position;
                    }
                    _prizeIconRoot.SafeDeactivate();
                    _moneyIconRoot.SafeDeactivate();
                }

                // Tournament and FastPlay keep only the money icon and move it to the single-prize
                // slot; WorldTour leaves both icons where they are.
                if (value.EqualsAny(GotoBonusUIState.Tournament, GotoBonusUIState.FastPlay))
                {
                    _prizeIconRoot.SafeDeactivate();
                    _moneyIconRoot.SafeActivate();

                    _moneyIconRoot.localPosition = _singlePrizePosition.localPosition;
                }

                SetTextByUIState(value);
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Ignore;

        /// <summary>
        /// Serializable so the inspector can pair a rank sprite name with a MultiAnimation.
        /// </summary>
        [Serializable]
        public class PlacementState
        {
            public string RankSpriteName;
            public MultiAnimation MultiAnimation;
        }

        public enum GotoBonusUIState
        {
            WorldTour,
            Tournament,
            FastPlay,
            Social
        }

        /// <summary>
        /// Must be called before UIState is set and before the buttons are used, since it registers
        /// their click handlers.
        /// </summary>
        internal void Init(GotoBonusData data)
        {
            CommodityType = data.Cost.CommodityKey;

            TicketLabel = data.Cost.Quantity;
            // ForceFree overrides the result: with ForceFree true and PlayerSolved true, the loss
            // panel is shown, the price crossout appears and the quit button is hidden.
            if (data.ForceFree)
            {
                IsUiInWinState = false;
            }
            else
            {
                IsUiInWinState = data.PlayerSolved;
            }

            // The registration helper skips any button that is null.
            _playButton.RegisterOnClickDelegateIfButtonNotNull(OnPlayButtonClicked);
            _buyButton.RegisterOnClickDelegateIfButtonNotNull(OnBuyButtonClicked);
            _quitButton.RegisterOnClickDelegateIfButtonNotNull(OnQuitButtonClicked);

            _winState.gameObject.SetActive(IsUiInWinState);
            _lossState.gameObject.SetActive(!IsUiInWinState);
            _tutorialPriceCrossout.SetActive(data.ForceFree);
            _quitButton.gameObject.SetActive(!data.ForceFree);

            // The icon arrives asynchronously, possibly after this view is gone, so the callback
            // checks that the view is still valid before touching the texture.
            GiftBoxAssetHelper.GetIcon(data.GiftBox, asset =>
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }

                _currentGiftBoxTexture.mainTexture = asset;
            });
        }

        /// <summary>
        /// Toggles interactivity only; the buttons stay visible, unlike HideButtons.
        /// </summary>
        internal void EnableNavigation(bool enable)
        {
            _buyButton.SafeIsEnabled(enable);
            _playButton.SafeIsEnabled(enable);
            _quitButton.SafeIsEnabled(enable);
        }

        internal void HideButtons()
        {
            _playButton.SafeDeactivate();
            _buyButton.SafeDeactivate();
            _quitButton.SafeDeactivate();
        }

        /// <summary>
        /// Picks the button and prompt texts for the mode. The play and buy buttons always get the
        /// same text, and only one of the two prompts is visible, depending on the panel Init
        /// activated.
        /// </summary>
        private void SetTextByUIState(GotoBonusUIState uiState)
        {
            string buttonText;
            string lostMessageText;
            string wonMessageText;

            switch (uiState)
            {
                case GotoBonusUIState.Social:
                    // For example, a Social win shows CONTINUE and a Social loss shows GIFT BOX.
                    buttonText = IsUiInWinState ? "CONTINUE" : "GIFT BOX";
                    lostMessageText = "Better luck next time!";
                    wonMessageText = "You earned a Gift Box!";
                    break;
                case GotoBonusUIState.Tournament:
                    buttonText = IsUiInWinState ? "PLAY BONUS ROUND" : "PLAY BONUS!";
                    lostMessageText = "Play the Bonus Game for a chance to keep your prizes!";
                    wonMessageText = "Let's head over to the Bonus Round to earn more Cash!";
                    break;
                // FastPlay uses CONTINUE whatever the win state.
                case GotoBonusUIState.FastPlay:
                    buttonText = "CONTINUE";
                    lostMessageText = "Better luck next time!";
                    wonMessageText = "Great job! Come back later to see the results!";
                    break;
                case GotoBonusUIState.WorldTour:
                // Any unlisted value falls back to the WorldTour texts.
                default:
                    buttonText = IsUiInWinState ? "PLAY BONUS ROUND" : "PLAY BONUS!";
                    lostMessageText = "Play the Bonus Game for a chance to keep your prizes!";
                    wonMessageText = "Let's head over to the Bonus Round to earn a Gift Box!";
                    break;
            }

            _playLabel.text = buttonText;
            _buyLabel.text = buttonText;
            _lostPromptLabel.text = lostMessageText;
            _wonPromptLabel.text = wonMessageText;
        }

        /// <summary>
        ///     Kept public for tutorial use.
        /// </summary>
        public void OnBuyButtonClicked()
        {
            BuyButtonClicked.InvokeIfNotNull(this);
        }

        private void OnPlayButtonClicked()
        {
            PlayButtonClicked.InvokeIfNotNull(this);
        }

        private void OnQuitButtonClicked()
        {
            QuitButtonClicked.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The override animation, if assigned, takes priority; onComplete is passed on to
        /// whichever one plays.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            if (_uiAnimationToOverrideAnimaticCollection != null)
            {
                _uiAnimationToOverrideAnimaticCollection.PlayIntro(onComplete);
            }
            else
            {
                _animaticCollection.PlayIntros(onComplete);
            }
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            // There is no outro animation here; onComplete is invoked straight away through
            // SafeCall.
            onComplete.SafeCall();
        }

        internal void PlayResetCashAnimation(Action onComplete)
        {
            Action wrappedAction = onComplete;

            // Morphs the money label down to zero and runs onComplete once the counter finishes.
            _lastRoundMoneyLabel.UpdateTextWithMorphCounter(0, true, wrappedAction);
        }

        /// <summary>
        /// Plays the money and prize loss animations together; onComplete, which may be null, runs
        /// once both have ended.
        /// </summary>
        internal void PlayLossAnimation(Action onComplete)
        {
            // Each AddCallback gives one animation its own completion callback. SetReady comes
            // after both are added, so onComplete cannot fire before both callbacks have been
            // handed out.
            var callbackCollector = new CoEx.CallbackCollector();
            _moneyLossAnimation.Play(callbackCollector.AddCallback());
            _prizeLossAnimation.Play(callbackCollector.AddCallback());
            callbackCollector.SetReady(() => onComplete.SafeCall());
        }
    }
}
