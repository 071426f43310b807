using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    /// <summary>
    /// Plays a UI element's intro, idle and outro clips on its Animation component. Completion
    /// callbacks follow BaseAnimation.PlayAnimation: a missing clip or an inactive object
    /// completes at once.
    /// </summary>
    public class UIAnimation : BaseAnimation, ISkippableIntroOutro
    {
        [SerializeField]
        protected AnimationClip _intro;
        [SerializeField]
        protected AnimationClip _outro;
        [SerializeField]
        protected AnimationClip _idle;

        public AnimationClip Intro
        {
            get { return _intro; }
        }

        public AnimationClip Outro
        {
            get { return _outro; }
        }

        public AnimationClip Idle
        {
            get { return _idle; }
        }

        public void PlayIntro()
        {
            PlayIntro(null);
        }

        public void PlayIntro(Action onComplete)
        {
            PlayAnimation(_intro, onComplete);
        }

        public void PlayOutro()
        {
            PlayOutro(null);
        }

        public void PlayOutro(Action onComplete)
        {
            PlayAnimation(_outro, onComplete);
        }

        /// <summary>
        /// Without a callback the idle clip loops; with one it plays once, so the end can be
        /// reported.
        /// </summary>
        public void PlayIdle()
        {
            PlayIdle(null);
        }

        public void PlayIdle(Action onComplete)
        {
            if (onComplete == null)
            {
                PlayAnimation(_idle, WrapMode.Loop);
            }
            else
            {
                PlayAnimation(_idle, onComplete);
            }
        }

        /// <summary>
        /// onComplete runs when the intro ends, as the idle loop starts.
        /// </summary>
        public void PlayIntroAndLoopIdle()
        {
            PlayIntroAndLoopIdle(null);
        }

        public void PlayIntroAndLoopIdle(Action onComplete)
        {
            PlayIntro(() =>
            {
                PlayIdle();
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// Intro, then idle once, then outro.
        /// </summary>
        public void PlayAll(Action onComplete = null)
        {
            PlayIntro(() => PlayIdle(() => PlayOutro(onComplete)));
        }

        public void ActivateAndPlayIntro()
        {
            ActivateAndPlayIntro(null);
        }

        public void ActivateAndPlayIntro(Action onComplete)
        {
            gameObject.SetActive(true);
            PlayIntro(onComplete);
        }

        public void PlayOutroAndDeactivate(Action onComplete = null)
        {
            PlayOutro(() =>
            {
                gameObject.SetActive(false);
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// Shows the clip's last frame at once; a pending completion still runs.
        /// </summary>
        public void SkipToEndIntro()
        {
            CompleteAtEnd(_intro);
        }

        public void SkipToEndOutro()
        {
            CompleteAtEnd(_outro);
        }

        public void SkipToEndIdle()
        {
            CompleteAtEnd(_idle);
        }

        /// <summary>
        /// Shows the first frame of the intro without playing it.
        /// </summary>
        public void JumpToIntroStart()
        {
            Stop();
            if (_intro != null)
            {
                _intro.SampleAnimation(gameObject, 0f);
            }
        }

        public static void PlayIntrosTogether(Action onComplete, IEnumerable<UIAnimation> animations)
        {
            animations.PlayAllIntros(onComplete);
        }

        public static void PlayOutrosTogether(Action onComplete, IEnumerable<UIAnimation> animations)
        {
            animations.PlayAllOutros(onComplete);
        }
    }
}
