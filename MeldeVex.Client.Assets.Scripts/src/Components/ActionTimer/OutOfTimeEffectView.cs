/*
 * A one-shot out-of-time animation view: its intro plays its single animation and hands the
 * caller's callback straight to it, and it absorbs the hardware back button while shown.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionTimer
{
    using System;

    using UnityEngine;

    public class OutOfTimeEffectView : View
    {
        [SerializeField]
        private SingleAnimation _singleAnimation;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Absorb;
            }
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            this._singleAnimation.Play(onComplete);
        }
    }
}
