/*
 * A transition view whose intro animation plays the solve-moment animation. It passes onComplete
 * through so the caller continues when the animation ends; the back button is ignored.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions.Bonus
{
    public class BonusSolveMomentView : View
    {
        [SerializeField]
        SingleAnimation _solveMomentAnim;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        public override void PlayIntroAnimations(Action onComplete)
        {
            _solveMomentAnim.Play(onComplete);
        }
    }
}
