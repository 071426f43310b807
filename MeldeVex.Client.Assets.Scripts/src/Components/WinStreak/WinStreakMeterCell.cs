/*
 * Shows one cell of a win-streak meter: a gift box icon, a win count, a description, and a
 * progress bar whose fill is shaped by an animation curve. Init puts the cell in the NotStarted
 * look and loads the icon asynchronously. Enabling the cell plays an intro animation, followed by
 * a highlight if it is the current reward. UpdateProgressBar animates the fill with a counter
 * sound, plays a completion animation when the fill reaches FILLED_UP, and then sets the Completed
 * or NotStarted look.
 */
using System;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WinStreak
{
    public class WinStreakMeterCell : MonoBehaviour
    {
        /// <summary>
        /// Progress at or above this value counts as complete, in both the animation and the state
        /// mapping.
        /// </summary>
        private const float FILLED_UP = 1f;

        #region Progress

        [SerializeField, Header("Progress")]
        private UIProgressBar _progressBar;

        [SerializeField]
        private AnimationCurve _progressCurve;

        /// <summary>
        /// Duration of an increasing fill; _resetProgressTime is used when progress goes down.
        /// </summary>
        [SerializeField, Header("Completed Animation Time")]
        private float _fillProgressTime = 0.4f;

        [SerializeField]
        private float _resetProgressTime = 0.1f;
        #endregion

        #region GiftBox

        [SerializeField, Header("GiftBox")]
        private GameObject _checkMark;

        [SerializeField]
        private UITexture _giftBoxTexture;

        [SerializeField]
        private UISprite _giftBoxGlow;

        [SerializeField]
        private Color _giftBoxDarkColor;
        #endregion

        [SerializeField]
        private SingleAnimation _giftBoxIntroAnimation;

        [SerializeField]
        private SingleAnimation _currentWinStreakRewardAnimation;

        /// <summary>
        /// Holds the raw linear progress; the bar itself shows this value mapped through
        /// _progressCurve.
        /// </summary>
        private float _progressValue;

        [SerializeField]
        private UILabel _winTimes;

        [SerializeField]
        private UILabel _winDescription;

        #region Completed Animation
        [SerializeField, Header("Completed Animation")]
        private SingleAnimation _currentWinStreakCompletedAnimation;

        [SerializeField]
        private SingleAnimation _allWinStreakCompletedAnimation;
        #endregion

        ///////////////////////////////////////////////////////////////////////////
        private bool IsCurrentWinStreakReward { get; set; }

        /// <summary>
        /// The icon can arrive after the cell is destroyed, so the callback checks first.
        /// IsCurrentWinStreakReward is read when the intro animation finishes, so setting it here
        /// still affects an intro that is already playing.
        /// </summary>
        internal void Init(int winTimes, string giftBoxCommodityKey, bool isCurrentStreakReward = false)
        {
            State = WinStreakCellState.NotStarted;
            WinTimes = winTimes;
            GiftBoxAssetHelper.GetIcon(giftBoxCommodityKey, asset =>
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }
                GiftBoxTexture = asset;
            });

            IsCurrentWinStreakReward = isCurrentStreakReward;
        }

        private void OnEnable()
        {
            _giftBoxIntroAnimation.Play(() =>
            {
                if (IsCurrentWinStreakReward)
                {
                    _currentWinStreakRewardAnimation.Play();
                }
            });
        }

        /// <summary>
        /// Completed shows the check mark and a full bar, InProgress shows the glow, and NotStarted
        /// darkens the gift box. Every state overwrites ProgressValue with 1 for Completed and 0
        /// for the others.
        /// </summary>
        internal WinStreakCellState State {
            set {
                ProgressValue = value == WinStreakCellState.Completed ? 1 : 0;
                _checkMark.SetActive(value == WinStreakCellState.Completed);
                _giftBoxGlow.SafeSetActive(value == WinStreakCellState.InProgress);
                _giftBoxTexture.color = value == WinStreakCellState.NotStarted ? _giftBoxDarkColor : Color.white;
            }
        }

        internal float ProgressValue
        {
            get { return _progressValue; }
            set
            {
                _progressValue = value;
                // For example, if the curve maps 0.5 to 0.7, the bar shows 0.7 while ProgressValue
                // still returns 0.5.
                _progressBar.value = _progressCurve.Evaluate(value);
            }
        }

        internal Texture GiftBoxTexture
        {
            set { _giftBoxTexture.mainTexture = value; }
        }

        internal int WinTimes
        {
            set
            {
                _winTimes.text = value.ToString();
                _winDescription.text = GameSettings.WinStreak.WinStreakDescription(value);
            }
        }

        /// <summary>
        /// If no all-completed animation is assigned, onComplete is called directly, so callers
        /// always get their callback.
        /// </summary>
        internal void PlayWinStreakCompleted(Action onComplete)
        {
            if (_allWinStreakCompletedAnimation != null)
            {
                _allWinStreakCompletedAnimation.Play(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public enum WinStreakCellState
        {
            Completed,
            InProgress,
            NotStarted
        }

        /// <summary>
        /// Runs as a coroutine on this component, so the cell's GameObject must be active.
        /// </summary>
        internal void UpdateProgressBar(float newValue, Action onComplete = null)
        {
            StartCoroutine(Co_MorphProgress(newValue, onComplete));
        }

        private IEnumerator Co_MorphProgress(float newValue, Action onComplete = null)
        {
            var oldValue = ProgressValue;
            // Changes below 0.01 skip the animation and the sound, and only update the state.
            if (Math.Abs(newValue - oldValue) < 0.01)
            {
                UpdateStateBasedOnProgress(newValue);
                onComplete.SafeCall();
                yield break;
            }
            
            var id = Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesCounter);
            
            // declare our progress parameters
            var diff = newValue - oldValue;
            var duration = diff > 0 ? _fillProgressTime : _resetProgressTime;

            // For example, filling from 0 to 1 over 0.4 seconds gives 2.5 per second, so after 0.2
            // seconds ProgressValue is 0.5.
            var stepPerSecond = diff / duration;

            // animate to new progress
            var elapsedTime = 0f;
            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                ProgressValue = oldValue + stepPerSecond * elapsedTime;
                yield return null;
            }
            
            // The counter sound stops before any completion animation plays.
            Singleton<AudioManager>.Instance.StopSound(id);
            
            // run the completed animation if it's filled up
            if (newValue >= FILLED_UP)
            {
                _currentWinStreakCompletedAnimation.Play(() =>
                {
                    UpdateStateBasedOnProgress(newValue);
                    onComplete.SafeCall();
                });
            }
            else
            {
                UpdateStateBasedOnProgress(newValue);
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Maps only to Completed or NotStarted, never to InProgress.
        /// </summary>
        private void UpdateStateBasedOnProgress(float newValue)
        {
            State = newValue >= FILLED_UP ? WinStreakCellState.Completed : WinStreakCellState.NotStarted;
        }
    }
}
