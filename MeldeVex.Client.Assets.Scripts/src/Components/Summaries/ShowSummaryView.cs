/*
 * Displays progress through the rounds of a show and the summary screen that holds it.
 * ShowProgressBar combines a fill bar with one "on" sprite per round. SetShowProgress must succeed
 * first to set CurrentProgress, and the step methods then move it between 1 and 3, each move
 * playing its own clip. ShowSummaryView holds the header, action button, optional progress bar and
 * lists of parent transforms for result cards. It raises ButtonPressed when the button is clicked,
 * and its animate methods return durations so callers can sequence them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries
{
    /// <summary>
    /// The fill amount and sprites are set only by SetShowProgress. The step animations cover
    /// rounds 1 to 3 only.
    /// </summary>
    public class ShowProgressBar : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private AnimatedProgressBar _progressBar;
        [SerializeField]
        private List<UISprite> _progressSpritesOn;
        [SerializeField]
        private SingleAnimation _advanceToSecondRound;
        [SerializeField]
        private SingleAnimation _advanceToThirdRound;
        [SerializeField]
        private SingleAnimation _reverseToFirstRound;
        [SerializeField]
        private SingleAnimation _reverseToSecondRound;

        #endregion

        #region Properties

        /// <summary>
        /// One step per "on" sprite. SetShowProgress refuses a round count that differs from this.
        /// </summary>
        public int ProgressSteps
        {
            get { return _progressSpritesOn.Count; }
        }

        /// <summary>
        /// One-based round number. It stays 0 until SetShowProgress succeeds.
        /// </summary>
        public int CurrentProgress { get; private set; }
        #endregion

        #region Methods

        public void SetShowProgress(int roundNumber, int roundCount)
        {
            // On a mismatch it logs and returns, leaving the bar and CurrentProgress as they were.
            if (roundCount != ProgressSteps)
            {
                WoFDebug.LogError("Round count of " + roundCount + " does not match progress bar steps count of " + ProgressSteps);
                return;
            }

            CurrentProgress = roundNumber;

            int progressBarValue = roundNumber - 1;
            // Example with 3 rounds: round 1 gives 0/2 = 0, round 2 gives 1/2 = 0.5, round 3 gives
            // 2/2 = 1. With a round count of 1, round 1 gives the float division 0/0, which is
            // NaN.
            var percentComplete = (float)(progressBarValue) / (roundCount - 1);
            _progressBar.Value = percentComplete;

            for (int i = 0; i < _progressSpritesOn.Count; i++)
            {
                // Sprites up to index roundNumber - 1 are on. For round 2 of 3, sprites 0 and 1
                // are on and sprite 2 is off.
                if (progressBarValue >= i)
                {
                    _progressSpritesOn[i].SafeActivate();
                }
                else
                {
                    _progressSpritesOn[i].SafeDeactivate();
                }
            }
        }

        /// <summary>
        /// Steps only from 1 to 2 or from 2 to 3, returning the clip length. At 3 it returns 0 and
        /// leaves the progress unchanged. The fill value and sprites are not touched here, only the
        /// clip plays.
        /// </summary>
        public float AdvanceProgress()
        {
            // A value of 0 here means SetShowProgress never ran or was rejected.
            if (CurrentProgress < 1 || CurrentProgress > ProgressSteps)
            {
                WoFDebug.LogError("Current progress of " + CurrentProgress + " somehow out of range. Did you ever call SetShowProgress?");
                return 0f;
            }

            if (CurrentProgress == 1)
            {
                CurrentProgress++;
                _advanceToSecondRound.Play();
                return _advanceToSecondRound.Clip.length;
            }
            if (CurrentProgress == 2)
            {
                CurrentProgress++;
                _advanceToThirdRound.Play();
                return _advanceToThirdRound.Clip.length;
            }
            return 0f;
        }

        /// <summary>
        /// The mirror of AdvanceProgress: it steps 3 to 2 or 2 to 1. At 1 it returns 0 without
        /// logging.
        /// </summary>
        private float DecreaseProgress()
        {
            if (CurrentProgress == 2)
            {
                CurrentProgress--;
                _reverseToFirstRound.Play();
                return _reverseToFirstRound.Clip.length;
            }
            if (CurrentProgress == 3)
            {
                CurrentProgress--;
                _reverseToSecondRound.Play();
                return _reverseToSecondRound.Clip.length;
            }
            return 0f;
        }

        /// <summary>
        /// The indices only pick the direction, so each call moves one step however far apart they
        /// are. Equal indices take the decrease branch. The clip duration is discarded, and nothing
        /// happens while CurrentProgress is 0.
        /// </summary>
        public void PlayBarAnimation(int fromIndex, int toIndex)
        {
            if (CurrentProgress > 0)
            {
                if (fromIndex < toIndex)
                {
                    AdvanceProgress();
                }
                else
                {
                    DecreaseProgress();
                }
            }
        }



        #endregion
    }


    public class ShowSummaryView : ViewManagement.View
    {
        #region Serialized Fields

        [SerializeField]
        private UILabel _roundOrGameType;
        [SerializeField]
        private UILabel _summaryName;
        [SerializeField]
        private GameObject _headerRoot;
        [SerializeField]
        private UIAnimation _headerAnimation;
        [SerializeField]
        private UILabel _actionButtonLabel;
        [SerializeField]
        private UIButton _actionButton;
        [SerializeField]
        protected UIAnimation _actionButtonAnimator;
        /// <summary>
        /// The getters return these list objects themselves, so callers' changes alter the view's
        /// own lists.
        /// </summary>
        [SerializeField]
        private List<Transform> _playerResultsParents;
        [SerializeField]
        private List<Transform> _roundResultsParents;
        [SerializeField]
        private AnimaticCollection _introOutroAnimator;
        /// <summary>
        /// Optional. SetShowProgress and AnimateProgressMade log and stop when it is null.
        /// </summary>
        [SerializeField]
        protected ShowProgressBar _showProgressBar;

        #endregion

        #region Events

        internal event EventHandler ButtonPressed;

        #endregion

        #region Properties

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Absorb; }
        }

        internal bool UseProgressBar
        {
            set
            {
                _showProgressBar.SafeSetActive(value);
            }
        }

        internal bool ActionButtonVisible
        {
            set { _actionButton.gameObject.SetActive(value); }
        }

        internal string RoundOrGameType
        {
            set { _roundOrGameType.text = value; }
        }

        internal string SummaryName
        {
            set { _summaryName.text = value; }
        }

        internal string ActionButtonText
        {
            set { _actionButtonLabel.text = value; }
        }

        internal List<Transform> PlayerResultsParent
        {
            get { return _playerResultsParents; }
        }

        internal List<Transform> RoundResultsParent
        {
            get { return _roundResultsParents; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Forwards to the bar, which also checks that roundCount matches its step count.
        /// </summary>
        internal void SetShowProgress(int roundNumer, int roundCount)
        {
            if (_showProgressBar == null)
            {
                WoFDebug.LogError("You don't have a progress bar. Why are you trying to set its progress?");
                return;
            }
            _showProgressBar.SetShowProgress(roundNumer, roundCount);
        }

        protected override void OnAwake()
        {
            // Registered once at awake. Each click then raises ButtonPressed with this view as the
            // sender.
            _actionButton.RegisterOnClickDelegate(OnButtonPressed);
        }

        protected void OnButtonPressed()
        {
            ButtonPressed.InvokeIfNotNull(this);
        }

        internal float AnimateActionButtonIn()
        {
            _actionButtonAnimator.PlayIntro();
            return _actionButtonAnimator.Intro.length;
        }

        /// <summary>
        /// The animated path returns SetActiveAnimated's duration; the plain path returns 0.
        /// </summary>
        internal float SetHeaderVisible(bool visible, bool animated)
        {
            if (animated)
            {
                return _headerRoot.SetActiveAnimated(_headerAnimation, visible);
            }
            _headerRoot.SetActive(visible);
            return 0f;
        }

        /// <summary>
        /// Returns the advance clip length. It returns 0 when there is no bar or the bar is already
        /// at its last animated step.
        /// </summary>
        internal float AnimateProgressMade()
        {
            if (_showProgressBar == null)
            {
                WoFDebug.LogError("You don't have a progress bar. Why are you trying to animate it?");
                return 0f;
            }
            return _showProgressBar.AdvanceProgress();
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _introOutroAnimator; }
        }

        /// <summary>
        /// Does not call the base implementation and plays nothing here. It passes onComplete
        /// straight to CoEx.SafeCall.
        /// </summary>
        public override void PlayOutroAnimations(Action onComplete)
        {
            CoEx.SafeCall(onComplete);
        }

        #endregion
    }
}
