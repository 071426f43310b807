/*
 * Holds one reward slot in the claim-all inbox sequence. It exposes the prefab and parent used to
 * build the reward item, and plays a left or right intro animation chosen by Init. The intro jumps
 * to the animation's start, waits _introDelay seconds, plays it as a skippable coroutine and then
 * calls onComplete. If Init has not chosen an animation, onComplete runs at once.
 */
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    using System;
    using System.Collections;

    using UnityEngine;

    public class InboxClaimAllRewardView : View
    {
        [SerializeField]
        private GeneralRewardViewItem _rewardItemPrefab;

        [SerializeField]
        private UIAnimation _introAnimationLeft;

        [SerializeField]
        private UIAnimation _introAnimationRight;

        /// <summary>
        /// Seconds between resetting the animation to its start and playing it. For example, 0.5
        /// holds the item at its start pose for half a second.
        /// </summary>
        [SerializeField]
        private float _introDelay;

        [SerializeField]
        private GameObject _rewardParent;
        
        /// <summary>
        /// Null until Init runs, in which case the coroutine skips straight to onComplete.
        /// </summary>
        private UIAnimation _activeAnimation;
        
        /// <summary>
        /// Gets the reward item prefab
        /// </summary>
        internal GeneralRewardViewItem RewardItemPrefab
        {
            get
            {
                return _rewardItemPrefab;
            }
        }

        /// <summary>
        /// Gets the reward item parent object as a Transform
        /// </summary>
        internal Transform RewardItemParent
        {
            get
            {
                return _rewardParent.transform;
            }
        }
        
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return View.HardwareBackButtonSupport.Ignore;
            }
        }

        internal void Init(InboxService.ClaimAnimationVariety variety)
        {
            // Any variety other than Left selects the right-hand animation.
            _activeAnimation = variety == InboxService.ClaimAnimationVariety.Left
                ? _introAnimationLeft
                : _introAnimationRight;
        }

        /// <summary>
        /// Initiates the view's intro animation
        /// </summary>
        /// <param name="onComplete">Called after the intro animation completes</param>
        public ISkippableCoroutineEnumerator PlayIntroAnimation(Action onComplete)
        {
            // Returns the running coroutine's handle so the caller can wait on it or skip it.
            return this.StartSkippableCoroutine(Co_PlayIntroAnimation(onComplete));
        }

        /// <summary>
        /// Plays the intro animation.
        /// </summary>
        /// <param name="onComplete">
        /// Called after intro animation completes
        /// </param>
        /// <returns>
        /// An iterator of the coroutine
        /// </returns>
        private IEnumerator Co_PlayIntroAnimation(Action onComplete)
        {
            if (_activeAnimation != null)
            {
                // Jumping to the start first keeps the item in its intro start pose during the
                // delay.
                _activeAnimation.JumpToIntroStart();
                yield return new WaitForSeconds(_introDelay);
                yield return _activeAnimation.PlayIntroAsSkippableCoroutine();
            }

            onComplete.SafeCall();
        }
    }
}
