/*
 * Drives one player's frame in a round: name tag, footer, score label and the animations for
 * intro, position change and solve. UpdateScore sets TargetScore, and DisplayedScore follows it
 * through a one-second coroutine when the view is active, or jumps straight to it otherwise;
 * OnEnable also snaps to the target. PlayGoToPositionAnimation sets the draw depth for the new
 * slot and plays a highlight or unhighlight clip only when the highlight state changes, using the
 * Highlighted flag shared with GetAnimationClip. Init sets the device-player flag, which the
 * FooterMode setter reads.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Constants;
    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.Enums;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common.Extensions;
    using Formatting = MeldeVex.Client.Assets.Scripts.Utilities.Formatting;

    public class RoundPlayerFrameUIView : View
    {
        [SerializeField]
        private UIWidget _standardFooter;

        [SerializeField]
        private UISprite _standardNameTagSprite;

        [SerializeField]
        private UIWidget _socialFooter;

        [SerializeField]
        private UISprite _socialNameTagSprite;

        [SerializeField]
        private UILabel _nameLbl;

        [SerializeField]
        private UILabel _scoreLbl;

        [SerializeField]
        private AnimatedColor _scoreAnimatedColor;

        [SerializeField]
        private Color _scoreNormalColor = Color.white;

        [SerializeField]
        private Color _scoreDecreaseColor = Color.red;

        [SerializeField]
        private UILabel _waitingLabel;

        [SerializeField]
        private UISprite _solvedSprite;

        [SerializeField]
        private Transform _playerTransform;

        [Header("Animation")]
        [SerializeField]
        private AnimationClip _highlightInPlace;

        [SerializeField]
        private AnimationClip _unhighlightInPlace;

        [SerializeField]
        private List<AnimationClip> _playerIntros;

        [SerializeField]
        private List<AnimationClip> _playerTossUpIntros;

        [SerializeField]
        private List<AnimationClip> _playerSocialIntros;

        [SerializeField]
        private AnimationClip _bonusIntro;

        [SerializeField]
        private AnimationClip _emptyAnimation;

        [SerializeField]
        private Animation _animation;

        [SerializeField]
        private UIAnimation _uiAnimation;

        [SerializeField]
        private SingleAnimation _loseAnimation;

        [SerializeField]
        private SingleAnimation _winAnimation;

        private FooterMode _footerMode;

        /// <summary>
        /// First depth for this frame; slot offsets are added to it in groups of DepthGroupSize.
        /// </summary>
        [SerializeField]
        private int _startDepth;

        [SerializeField]
        private int _depthGroupSize = 4;

        private bool IsDevicePlayer { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        public FooterMode FooterMode
        {
            get
            {
                return _footerMode;
            }
            
            set
            {
                _footerMode = value;

                // The standard footer serves both Standard and SocialOpponent, and the waiting
                // label is shown only for SocialOpponent.
                _standardFooter.gameObject.SetActive(value.EqualsAny(FooterMode.Standard, FooterMode.SocialOpponent));
                // The social footer is hidden for the device player even in Social mode, and this
                // reads IsDevicePlayer, so Init must run before FooterMode is set.
                _socialFooter.gameObject.SetActive(value == FooterMode.Social && !IsDevicePlayer);
                _waitingLabel.gameObject.SetActive(value == FooterMode.SocialOpponent);

                // The score is reset to zero and re-rendered, which also picks up the currency
                // symbol for the new mode.
                DisplayedScore = 0;
                UpdateScore(0);
            }
        }

        private PlayerUIPosition CurrentPosition { get; set; }

        private int StartDepth
        {
            get
            {
                return _startDepth;
            }
        }

        private int DepthGroupSize
        {
            get
            {
                return _depthGroupSize;
            }
        }

        private bool Highlighted { get; set; }

        private Coroutine ScoreAnimationCoroutine { get; set; }

        protected int TargetScore { get; set; }

        protected int DisplayedScore
        {
            get
            {
                return _displayedScore;
            }

            set
            {
                _displayedScore = value;
                // Negative scores are stored as they are but shown as 0.
                int displayedValue = Mathf.Max(0, value);
                // Social mode shows the head-to-head currency symbol; every other mode shows a
                // dollar sign.
                CurrencySymbolType symbolType = (this.FooterMode == FooterMode.Social) ? CurrencySymbolType.H2HCurrency : CurrencySymbolType.DollarSign;
                _scoreLbl.SafeSetText(displayedValue.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, symbolType, true, 2, false, true, _scoreLbl));
                // The label turns the decrease colour while the displayed value is above the
                // target, for example while counting down from 500 to 300, and returns to normal
                // once it reaches the target.
                _scoreAnimatedColor.color = _displayedScore > TargetScore ? _scoreDecreaseColor : _scoreNormalColor;
            }
        }

        private int _displayedScore;

        internal Transform PlayerTransform
        {
            get
            {
                return _playerTransform;
            }
        }

        internal void UpdateScore(int scoreValue)
        {
            // A running morph is stopped and snapped to its old target first, so the new morph
            // starts from a settled value rather than a midway one.
            if (ScoreAnimationCoroutine != null)
            {
                StopCoroutine(ScoreAnimationCoroutine);
                ScoreAnimationCoroutine = null;
                ForceUpdateScoreToTarget();
            }

            TargetScore = scoreValue;

            // Unity cannot start a coroutine on an inactive object, so when the view or label is
            // inactive the score jumps straight to the target.
            if (isActiveAndEnabled && _scoreLbl.isActiveAndEnabled)
            {
                ScoreAnimationCoroutine = StartCoroutine(Co_MorphScoreToTarget());
            }
            else
            {
                ForceUpdateScoreToTarget();
            }
        }

        internal void SetName(string playerName, bool formatName)
        {
            _nameLbl.text = formatName ? Formatting.FormatDisplayName(playerName, 10) : playerName;
        }

        internal void SetNameTagSprite(string spriteName)
        {
            // Both sprites are set so the tag matches whichever footer FooterMode shows.
            _standardNameTagSprite.spriteName = spriteName;
            _socialNameTagSprite.spriteName = spriteName;
        }

        internal void HideScore()
        {
            _scoreLbl.gameObject.SetActive(false);
        }

        internal void ConfigureForAlreadyPlayed(bool alreadyPlayed)
        {
            // Only the text is set here; whether the label is visible is decided by FooterMode.
            _waitingLabel.text = alreadyPlayed ? "Already Solved" : "Solves after you";
        }

        internal void Init(bool highlighted, bool isDevicePlayer)
        {
            IsDevicePlayer = isDevicePlayer;
            _solvedSprite.gameObject.SetActive(false);
            _scoreLbl.gameObject.SetActive(true);

            _scoreLbl.text = string.Empty;
            Highlighted = highlighted;
            // Resetting to None means the next move to Left, Middle or Right is never skipped as a
            // repeat of the current position.
            CurrentPosition = PlayerUIPosition.None;
        }

        internal void Reset()
        {
            CurrentPosition = PlayerUIPosition.None;
        }

        private IEnumerator Co_MorphScoreToTarget()
        {
            int startValue = DisplayedScore;
            int targetValue = TargetScore;
            // Equal values need no animation, so the label is written once and the coroutine ends.
            if (startValue == targetValue)
            {
                DisplayedScore = TargetScore;
                yield break;
            }

            float timeToMorph = 1f; // hardcoded to 1 second, because.
            // The whole change is spread over one second: from 100 to 40 the step is -60 per
            // second, so after 0.5 seconds delta is -30 and the label shows 70.
            float stepPerSecond = (targetValue - startValue) / timeToMorph;
            float elapsedTime = 0;
            while (elapsedTime < timeToMorph)
            {
                elapsedTime += Time.deltaTime;
                int delta = Mathf.RoundToInt(stepPerSecond * elapsedTime);
                int valueCurrent = startValue + delta;
                // The clamp is chosen by direction: when counting down, Max stops the value at the
                // target, and when counting up, Min does, so a long last frame cannot overshoot.
                valueCurrent = delta < 0 ? 
                    Mathf.Max(valueCurrent, targetValue) : 
                    Mathf.Min(valueCurrent, targetValue);
                DisplayedScore = valueCurrent;
                yield return null;
            }

            // Written once more after the loop so the label always ends exactly on the target.
            DisplayedScore = targetValue;
        }

        internal void PlayGoToPositionAnimation(PlayerUIPosition posToGo, Action animationComplete = null)
        {
            // When already at the requested position, the callback runs at once and neither depth
            // nor clip changes.
            if (CurrentPosition == posToGo)
            {
                animationComplete.SafeCall();
                return;
            }
             
            BaseDepth = GetDepthForPosition(posToGo);
            // The clip is chosen while Highlighted still holds the old state; it is updated only
            // after Play, and reversing that order would make GetAnimationClip always return null.
            _animation.clip = GetAnimationClip(CurrentPosition, posToGo);
            CurrentPosition = posToGo;
            _animation.Play();
            Highlighted = (posToGo == PlayerUIPosition.Middle);

            if (animationComplete != null)
            {
                // The wait is deferred to the end of the frame. A null clip means there was no
                // highlight change, so the callback runs then; otherwise it waits for the clip's
                // length.
                GameManager.Instance.DeferToEndOfFrame(
                    () =>
                    {
                        if (_animation.clip == null)
                        {
                            animationComplete.SafeCall();
                        }
                        else
                        {
                            this.WaitAndCallback(_animation.clip.length, animationComplete);
                        }
                    });
            }
        }

        internal void PlayIntroAnimation(DisplayMode mode, int index, Action callback = null)
        {
            AnimationClip clip = GetAnimationClip(mode, index);
            BaseDepth = GetDepthForOffset(index);

            // For the empty clip the callback is dropped, so a caller's completion never runs for
            // DisplayMode.None.
            if (clip == _emptyAnimation)
            {
                callback = null;
            }

            _uiAnimation.PlayAnimation(clip, callback);
        }

        internal void PlaySolveAnimation(bool solved)
        {
            // The solved sprite shows only on a win; either way the outro plays after the win or
            // lose animation.
            _solvedSprite.SafeSetActive(solved);

            if (solved)
            {
                _winAnimation.Play(_uiAnimation.PlayOutro);
            }
            else
            {
                _loseAnimation.Play(_uiAnimation.PlayOutro);
            }
        }

        internal void EndIntroAnimation(DisplayMode mode, int index)
        {
            // Looks up the same clip as PlayIntroAnimation, so the intro that is running is the
            // one ended.
            AnimationClip clip = GetAnimationClip(mode, index);
            _uiAnimation.EndAnimation(clip);
        }

        private AnimationClip GetAnimationClip(DisplayMode mode, int index)
        {
            switch (mode)
            {
                case DisplayMode.Bonus:
                    return _bonusIntro;
                case DisplayMode.TossUp:
                    // The index must be within the list; an index out of range throws
                    // ArgumentOutOfRangeException.
                    return _playerTossUpIntros[index];
                case DisplayMode.Standard:
                    return _playerIntros[index];
                case DisplayMode.Social:
                    return _playerSocialIntros[index];
                case DisplayMode.None:
                    return _emptyAnimation;
                default:
                    return null;
            }
        }

        private AnimationClip GetAnimationClip(PlayerUIPosition fromPosition, PlayerUIPosition toPosition)
        {
            bool shouldBeHighlighted = toPosition == PlayerUIPosition.Middle;

            // No clip is needed when the highlight state does not change, for example when moving
            // from Left to Right while unhighlighted.
            if (shouldBeHighlighted == Highlighted)
            {
                return null;
            }

            switch (toPosition)
            {
                case PlayerUIPosition.Left:
                case PlayerUIPosition.Right:
                    return _unhighlightInPlace;
                case PlayerUIPosition.Middle:
                    return _highlightInPlace;
                default:
                    return null;
            }
        }

        private int GetDepthForOffset(int offset)
        {
            // With a start depth of 10 and the default group size of 4, offset 2 gives depth 18.
            return StartDepth + (offset * DepthGroupSize);
        }

        private int GetDepthForPosition(PlayerUIPosition targetPosition)
        {
            int offset = 0;
            // Middle gets the largest offset, so the highlighted frame is drawn above the other
            // two; Right and any other position share offset 0.
            switch (targetPosition)
            {
                case PlayerUIPosition.Left:
                    offset = 1;
                break;
                case PlayerUIPosition.Middle:
                    offset = 2;
                break;
                case PlayerUIPosition.Right:
                    offset = 0;
                break;
                default:
                    offset = 0;
                break;
            }

            return GetDepthForOffset(offset);
        }

        /// <summary>
        /// Skips the ScoreAnimationCoroutine and just updates the label to the same value as the targetScore
        /// </summary>
        private void ForceUpdateScoreToTarget()
        {
            DisplayedScore = TargetScore;
        }

        /// <summary>
        /// Unity stops coroutines when the object is deactivated, so a morph interrupted that way
        /// would leave an intermediate value; this shows the final target.
        /// </summary>
        private void OnEnable()
        {
            // update the score whenever we become active again
            ForceUpdateScoreToTarget();
        }
    }
}
