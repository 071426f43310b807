/*
 * Plays one animation as the solve-failed moment's intro and hands it the caller's completion
 * callback. The hardware back button response is set to Ignore.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SolveFailedMoment
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SolveFailedMomentView : View
    {
        [SerializeField]
        private SingleAnimation _singleAnimation;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        #region Framework functions

        public override void PlayIntroAnimations(Action onComplete)
        {
            _singleAnimation.Play(onComplete);
        }

        #endregion
    }
}
