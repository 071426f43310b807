using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    /// <summary>
    /// Transition overlay with a tip and a loading area, whose outro can be held back so the tip
    /// stays up for a minimum reading time.
    /// </summary>
    public class ScreenTransitionView : View
    {

        [SerializeField]
        private UILabel _tutorialTipLabel;
        [SerializeField]
        private GameObject _tipBoxParent;

        [SerializeField]
        private Transform _loadingParent;
        private bool _enforceReadability;
        [SerializeField]
        private float _tipReadabilityMinimum = 5F;

        /// <summary>
        /// Absorb keeps the back button from reaching screens underneath while the transition is
        /// up.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Absorb; } }
        private bool InterruptedReadability { get; set; }
        private bool DelayedForReadability { get; set; }

        private Action OutroCompletionHandler { get; set; }
        private UIAnimation UiAnimation { get; set; }

        internal Transform LoadingParent { get { return _loadingParent; } }

        internal bool EnforceReadability
        {
            get { return _enforceReadability; }
            // Turning enforcement off while an outro is waiting plays it at once, instead of
            // waiting for the timer.
            set
            {
                _enforceReadability = value;
                // if we just DISABLED readability (default = enabled) AND we were already mid-wait, let's play the outro FALLBACK :)
                if (!_enforceReadability)
                {
                    // The timed retry sees this flag and skips its own outro, because the outro
                    // has already played here.
                    if (DelayedForReadability)
                    {
                        InterruptedReadability = true;
                        PlayOutroAnimationPostDelay();
                    }
                }
            }
        }

        internal bool TutorialTipVisible
        {
            set { _tipBoxParent.SafeSetActive(value); }
        }

        protected override void OnAwake()
        {
            // Depth 8000 matches the panel depth in the controller, which places it behind the
            // common interstitial view.
            BaseDepth = 8000;
            // Setting false first is not needed: OnAwake sets true, which skips the interrupt
            // branch, and then clears both flags.
            EnforceReadability = true;

            InterruptedReadability = false;
            DelayedForReadability = false;
            UiAnimation = GetComponent<UIAnimation>();
            // Only a fallback; the controller resets OpenTime in ViewWillAppear so timing counts
            // from when it appears.
            OpenTime = DateTime.UtcNow;
        }

        internal DateTime OpenTime { get; set; }

        internal string TutorialTip
        {
            set { _tutorialTipLabel.SafeSetText(value); }
        }

        public override void PlayIntroAnimations(System.Action onComplete)
        {
            if (UiAnimation == null) { onComplete(); return; }
            UiAnimation.PlayIntro(onComplete);
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            // anim not available
            if (UiAnimation == null) { onComplete(); return; }


            // set the callback for use after the maybe delay
            OutroCompletionHandler = onComplete;

            // if readability enforced, check to see if we need to wait
            if (EnforceReadability)
            {
                // Example: with the 5 second minimum and 1.5 seconds elapsed, the retry below runs
                // after 3.5 seconds.
                var elapsedSeconds = (float)(DateTime.UtcNow - OpenTime).TotalSeconds;
                // wait to play the animation if we haven't yet elapsed the minimum time
                if (elapsedSeconds < _tipReadabilityMinimum)
                {
                    DelayedForReadability = true;
                    // The retry calls this method again, and by then the elapsed check passes, so
                    // it falls through to the outro.
                    CoEx.WaitAndCallback(this, _tipReadabilityMinimum - elapsedSeconds, () => PlayOutroAnimations(onComplete));
                    return;
                }
            }

            // disable this variable, because we made it through !
            DelayedForReadability = false;

            // play the outro unless the interrupt already played it
            if (!InterruptedReadability)
                PlayOutroAnimationPostDelay();
            InterruptedReadability = false;
        }

        /// <summary>
        /// Shared by the normal path and the interrupt path; uses the handler stored by the last
        /// PlayOutroAnimations call.
        /// </summary>
        private void PlayOutroAnimationPostDelay()
        {
            // return if it's null
            if (UiAnimation == null) return;
            // play outro and do stuffs
            GetComponent<UIAnimation>().PlayOutro(OutroCompletionHandler);
        }

    }
}
