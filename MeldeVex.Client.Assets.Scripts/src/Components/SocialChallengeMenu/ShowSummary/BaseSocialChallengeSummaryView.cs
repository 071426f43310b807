/*
 * Drives the social challenge round summary screen, with one PlayerResultsUI slot per player
 * column. Each slot holds a total-score label, a quick-solve bonus envelope and win/lose
 * animations. OnAwake registers the fullscreen button, hides the action button and builds an
 * envelope for every slot from one shared prefab, so a slot's Play and Set methods only work after
 * Awake has run. The fullscreen button and the hardware back button both raise SkipButtonPressed,
 * so a controller can cut the running sequence short. The protected Play methods run a slot's
 * animation as a skippable coroutine on this view, so callers can yield on it or skip it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    public class BaseSocialChallengeSummaryView : ShowSummaryView
    {
        /// <summary>
        /// Groups one player column's inspector references; as a plain serializable class, Unity
        /// can fill it in place inside the _playerResultUIs array.
        /// </summary>
        [Serializable]
        public class PlayerResultsUI
        {
            [SerializeField] private UILabel _totalScoreLabel;
            [SerializeField] private Transform _quickSolveBonusRoot;
            [SerializeField] private SingleAnimation _quickSolveBonusIntroAnimation;
            [SerializeField] private UnityEvent _totalScoreChangedEvent;
            [SerializeField] private SingleAnimation _winTotalAnimation;
            [SerializeField] private SingleAnimation _loseTotalAnimation;

            /// <summary>
            /// Stays null until Init runs, so every method below that touches it throws a
            /// NullReferenceException before then.
            /// </summary>
            private QuickSolveBonusEnvelopeUICell QuickSolveUI { get; set; }

            public void Init(QuickSolveBonusEnvelopeUICell quickSolveBonusUIPrefab)
            {
                QuickSolveUI = quickSolveBonusUIPrefab.InstantiateWithParent(_quickSolveBonusRoot, true);
            }

            public void SetTotalScore(int? score)
            {
                // A null score gives a null string rather than a formatted zero, so "no score" and
                // a real 0 reach the label call as different values.
                string scoreString = score != null ? score.Value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.H2HCurrency) : null;
                _totalScoreLabel.SafeSetTextOrDeactivate(scoreString);
            }

            public void SetQuickSolveBonusScore(int score)
            {
                QuickSolveUI.MoneyAmount = score;
            }

            /// <summary>
            /// This plays the slot's own intro animation, not the envelope's reveal, and returns it
            /// as a skippable coroutine that the caller can yield on.
            /// </summary>
            public SkippableSingleAnimation PlayQuickSolveBonusIntro()
            {
                return _quickSolveBonusIntroAnimation.PlayAsSkippableCoroutine();
            }

            public SkippableCoroutine PlayQuickSolveBonusReveal()
            {
                return QuickSolveUI.PlayRevealAnimation();
            }

            public void JumpToEndOfQuickSolveBonusReveal()
            {
                QuickSolveUI.JumpToEndOfRevealAnimation();
            }

            /// <summary>
            /// The totals animation and the envelope's animation both react to the same outcome, so
            /// the whole column shows the result together.
            /// </summary>
            public void PlayTotalsWinLoseAnimation(bool won)
            {
                SingleAnimation totalAnimation = won ? _winTotalAnimation : _loseTotalAnimation;
                totalAnimation.PlayIfNotNull();

                QuickSolveUI.PlayWinLoseAnimation(won);
            }
        }

        [SerializeField] private float _delayBeforeAvatars;
        [SerializeField] private UIButton _fullscreenButton;
        [SerializeField] private PlayerResultsUI[] _playerResultUIs;
        [SerializeField] private QuickSolveBonusEnvelopeUICell _quickSolveBonusPrefab;

        /// <summary>
        /// Defaults to 2 seconds unless the inspector overrides it.
        /// </summary>
        [SerializeField] private float _delayAfterAllResultsPlayerScore = 2f;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        public float DelayBeforeAvatars
        {
            get { return _delayBeforeAvatars; }
        }

        /// <summary>
        /// Exposes _delayAfterAllResultsPlayerScore under a different name.
        /// </summary>
        public float DelayAfterAllRoundResults
        {
            get
            {
                return _delayAfterAllResultsPlayerScore;
            }
        }

        protected PlayerResultsUI[] PlayerResultsUIs
        {
            get { return _playerResultUIs; }
        }

        /// <summary>
        /// Reads element 0, so an empty _playerResultUIs array throws IndexOutOfRangeException
        /// here.
        /// </summary>
        public PlayerResultsUI PlayerOneResultsUI
        {
            get { return PlayerResultsUIs[0]; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            _fullscreenButton.RegisterOnClickDelegate(OnFullscreenButtonPressed);

            // The action button stays hidden until PlayActionButtonIntro turns it on.
            ActionButtonVisible = false;

            // Each slot gets its own envelope instance from the same prefab; this must happen
            // before any slot method is called.
            foreach (PlayerResultsUI playerResultsUI in _playerResultUIs)
            {
                playerResultsUI.Init(_quickSolveBonusPrefab);
            }
        }

        /// <summary>
        /// Back and fullscreen presses raise the same event with the same sender, so subscribers
        /// cannot tell them apart.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            SkipButtonPressed.InvokeIfNotNull(this);
        }

        internal event EventHandler SkipButtonPressed;

        private void OnFullscreenButtonPressed()
        {
            SkipButtonPressed.InvokeIfNotNull(this);
        }

        public SkippableCoroutine PlayActionButtonIntro()
        {
            return this.StartSkippableCoroutine(Co_PlayActionButtonIntro());
        }

        /// <summary>
        /// The button is made visible before its intro runs, so the animation plays on a shown
        /// button; _actionButtonAnimator comes from the base view.
        /// </summary>
        private IEnumerator Co_PlayActionButtonIntro()
        {
            ActionButtonVisible = true;
            yield return _actionButtonAnimator.PlayIntroAsSkippableCoroutine();
        }

        protected SkippableCoroutine PlayQuickSolveBonusIntro(PlayerResultsUI playerResultsUI)
        {
            return this.StartSkippableCoroutine(Co_PlayQuickSolveBonusIntro(playerResultsUI));
        }

        /// <summary>
        /// Wraps the slot's coroutine so that it runs on this view's coroutine host.
        /// </summary>
        protected IEnumerator Co_PlayQuickSolveBonusIntro(PlayerResultsUI playerResultsUI)
        {
            yield return playerResultsUI.PlayQuickSolveBonusIntro();
        }

        protected SkippableCoroutine PlayQuickSolveBonusReveal(PlayerResultsUI playerResultsUI)
        {
            return this.StartSkippableCoroutine(Co_PlayQuickSolveBonusReveal(playerResultsUI));
        }

        protected IEnumerator Co_PlayQuickSolveBonusReveal(PlayerResultsUI playerResultsUI)
        {
            yield return playerResultsUI.PlayQuickSolveBonusReveal();
        }
    }
}
