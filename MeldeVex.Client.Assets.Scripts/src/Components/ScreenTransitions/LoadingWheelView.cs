/*
 * Shows and hides a looping loading animation. ShowLoadingAnimation can toggle it at any time,
 * while PlayIntroAnimations and PlayOutroAnimations are the view-lifecycle overrides. The intro
 * paths activate the animation object before playing the intro and looping idle; the outro paths
 * deactivate it after the outro.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    internal class LoadingWheelView : View
    {
        [SerializeField]
        
        private UIAnimation _loadingAnim;

        /// <summary>
        /// Unlike PlayOutroAnimations, hiding here passes no completion callback.
        /// </summary>
        internal void ShowLoadingAnimation(bool show)
        {
            if (show)
            {
                _loadingAnim.SafeActivate();
                _loadingAnim.PlayIntroAndLoopIdle();
            }
            else
            {
                _loadingAnim.PlayOutroAndDeactivate();
            }            
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            _loadingAnim.SafeActivate();
            _loadingAnim.PlayIntroAndLoopIdle(onComplete);
        }

        /// <summary>
        /// onComplete is called once the outro has finished, so a caller waiting on the outro is notified.
        /// </summary>
        public override void PlayOutroAnimations(Action onComplete)
        {
            _loadingAnim.PlayOutroAndDeactivate(onComplete);
        }

        /// <summary>
        /// Returns Ignore, so this view never absorbs the hardware back button.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }
    }
}
