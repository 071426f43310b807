/*
 * Shows a money amount in a text mesh, either set at once or changed through a transition
 * animation. TargetMoneyValue holds the latest requested amount. DisplayedMoneyValue writes the
 * formatted text, so the two can differ while an animation runs. The animation plays a closing
 * animation, swaps the text while closed, plays the opening animation and then loops idle. The
 * stored coroutine handle marks a running animation. A new request stops that animation and snaps
 * to its old target first. OnEnable copies the target to the text, which covers requests made
 * while the object was inactive.
 */
using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.QuickSolveBonus
{
    public class QuickSolveBonusView : View
    {
        #region Editor Fields

        [SerializeField]
        private SingleAnimation _closedToOpenAnimation;

        [SerializeField]
        private SingleAnimation _openToClosedAnimation;

        [SerializeField]
        private UIAnimation _introOutroAnimation;

        [SerializeField]
        private TMPro.TextMeshPro _textMesh;

        /// <summary>
        /// Backing value for DisplayedMoneyValue. The text mesh is only written through that
        /// property's setter.
        /// </summary>
        private int _displayedMoneyValue;
        #endregion

        #region Properties

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _introOutroAnimation;}
        }

        /// <summary>
        /// Used by the update money coroutine as a target and to cache if we are running an animation
        /// </summary>
        private Coroutine AnimateMoneyValueCoroutine { get; set; }

        private int TargetMoneyValue { get; set; }

        private int DisplayedMoneyValue
        {
            get { return _displayedMoneyValue;}
            set
            {
                // Formats in the long currency format with no currency symbol.
                _textMesh.text = value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, CurrencySymbolType.None);
                _displayedMoneyValue = value;
            }
        }
        #endregion

        #region Methods
        public void SetMoneyValue(int amount)
        {
            TargetMoneyValue = amount;
            // Any running animation is not stopped here. Its coroutine will later overwrite the
            // text with this same target when it reaches the swap.
            ForceUpdateMoneyValueToTarget();
        }

        /// <summary>
        /// Plays a transition animation to display the new money total
        /// </summary>
        [EditorButton(DrawParameters = true)]
        public void SetAndAnimateMoneyValue(int amount)
        {
            // Stopping first snaps the text to the previous target, so an interrupted animation
            // never leaves stale text before the new one starts.
            StopMoneyAnimationIfPlaying();

            TargetMoneyValue = amount;

            // A coroutine cannot start on an inactive object. When inactive, only the target is
            // stored, and OnEnable shows it later without animating.
            if (isActiveAndEnabled)
            {
                AnimateMoneyValueCoroutine = StartCoroutine(Co_AnimateMoneyValueToTarget());
            }
        }

        private void StopMoneyAnimationIfPlaying()
        {
            if (AnimateMoneyValueCoroutine != null)
            {
                StopCoroutine(AnimateMoneyValueCoroutine);
                AnimateMoneyValueCoroutine = null;
                ForceUpdateMoneyValueToTarget();
            }
        }


        private IEnumerator Co_AnimateMoneyValueToTarget()
        {
            var waitForCloseAnim = true;
            // Play reports completion through its callback. The loop yields one frame at a time
            // until the flag is cleared.
            _openToClosedAnimation.Play(() => { waitForCloseAnim = false; });
            while (waitForCloseAnim) yield return null;
            // The text changes only between the two animations, while the display is closed.
            ForceUpdateMoneyValueToTarget();

            var waitForOpenAnim = true;
            _closedToOpenAnimation.Play(() => { waitForOpenAnim = false; });
            while (waitForOpenAnim) yield return null;

            // After opening, the intro/outro animation returns to its idle loop.
            _introOutroAnimation.PlayIdle();

            // Clearing the handle marks the animation as finished, so StopMoneyAnimationIfPlaying
            // treats the view as idle.
            AnimateMoneyValueCoroutine = null;
        }

        private void ForceUpdateMoneyValueToTarget()
        {
            DisplayedMoneyValue = TargetMoneyValue;
        }


        /// <summary>
        /// Unity calls this on every activation, so the text always catches up with the latest
        /// target.
        /// </summary>
        private void OnEnable()
        {
            ForceUpdateMoneyValueToTarget();
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            // Plays the intro and then keeps looping idle. onComplete is handed to the animation.
            _introOutroAnimation.PlayIntroAndLoopIdle(onComplete);
        }

        public override void SkipToEndIntro()
        {
            base.SkipToEndIntro();

            // After skipping the intro, the idle loop is started directly.
            _introOutroAnimation.PlayIdle();
        }



        #endregion
    }
}
