using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    /// <summary>
    /// Plays animations as steps that a skippable coroutine can yield. Each one starts playing at
    /// once; skipping it jumps the animation to its end.
    /// </summary>
    public static class SkippableAnimationHelper
    {
        public static SkippableSingleAnimation PlayIntroAsSkippableCoroutine(this UIAnimation animation, Action onComplete = null)
        {
            return new SkippableSingleAnimation(animation.PlayIntro, animation.SkipToEndIntro, onComplete);
        }

        public static SkippableSingleAnimation PlayOutroAsSkippableCoroutine(this UIAnimation animation, Action onComplete = null)
        {
            return new SkippableSingleAnimation(animation.PlayOutro, animation.SkipToEndOutro, onComplete);
        }

        public static SkippableSingleAnimation PlayIdleAsSkippableCoroutine(this UIAnimation animation, Action onComplete = null)
        {
            return new SkippableSingleAnimation(animation.PlayIdle, animation.SkipToEndIdle, onComplete);
        }

        public static SkippableSingleAnimation ActivateAndPlayIntroAsSkippableCoroutine(this UIAnimation animation, Action onComplete = null)
        {
            return new SkippableSingleAnimation(animation.ActivateAndPlayIntro, animation.SkipToEndIntro, onComplete);
        }

        /// <summary>
        /// The object is deactivated after the outro, also when the outro is skipped.
        /// </summary>
        public static SkippableSingleAnimation PlayOutroAndDeactivateAsSkippableCoroutine(this UIAnimation animation, Action onComplete = null)
        {
            return new SkippableSingleAnimation(animation.PlayOutro, animation.SkipToEndOutro, () =>
            {
                animation.gameObject.SetActive(false);
                onComplete.SafeCall();
            });
        }

        public static SkippableSingleAnimation PlayAsSkippableCoroutine(this SingleAnimation animation, Action onComplete = null)
        {
            return new SkippableSingleAnimation(animation.Play, animation.JumpToEnd, onComplete);
        }

        /// <summary>
        /// A missing animation gives a step that is already finished.
        /// </summary>
        public static SkippableSingleAnimation SafePlayAsSkippableCoroutine(this SingleAnimation animation, Action onComplete = null)
        {
            if (animation == null)
            {
                return new SkippableSingleAnimation(done => done(), null, onComplete);
            }
            return animation.PlayAsSkippableCoroutine(onComplete);
        }
    }
}
