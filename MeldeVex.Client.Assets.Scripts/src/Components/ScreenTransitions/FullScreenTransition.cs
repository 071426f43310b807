/*
 * Wraps a UIAnimation so that a WaitAndCallback wait of 1 follows the intro and comes before the
 * outro. PlayIntro calls onComplete after the intro and the wait. PlayOutro waits first, then
 * plays the outro and passes onComplete through.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    public class FullScreenTransition : MonoBehaviour
    {
        [SerializeField]
        private UIAnimation _uiAnimation;

        public void PlayIntro(Action onComplete)
        {
            _uiAnimation.PlayIntro(() => DelayAndCall(onComplete));
        }

        public void PlayOutro(Action onComplete)
        {
            DelayAndCall(() =>
            {
                _uiAnimation.PlayOutro(onComplete);
            });
        }

        private void DelayAndCall(Action callback)
        {
            this.WaitAndCallback(1, callback);
        }
    }
}
