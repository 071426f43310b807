/*
 * Shows the countdown at the start of a toss-up. Awake hides the digit and start objects. The
 * intro plays the countdown animation and then the start text. After that, a configurable delay
 * passes before AnimationsComplete is raised, which the controller uses to remove this view.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TossUpCountDown
{
    using System;

    using Client.Assets.Scripts.Effects;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class TossUpCountDownView : View
    {
        [SerializeField] private UIAnimation _countDown;
        [SerializeField] private UIAnimation _startTextAnim;

        #region Internal Properties
        
        [SerializeField] private GameObject _three;
        [SerializeField] private GameObject _two;
        [SerializeField] private GameObject _one;
        [SerializeField] private GameObject _start;

        /// <summary>
        /// The delay passed to WaitAndCallback once the start text has finished, before
        /// AnimationsComplete is raised.
        /// </summary>
        [SerializeField] private float _countDownOverDelay = 0.8f;

        internal event EventHandler AnimationsComplete;

        #endregion Internal Properties
        
        protected override void OnAwake()
        {
            GameObjectExtensions.Deactivate(this._three, this._two, this._one, this._start);
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            this._countDown.PlayIntro(() =>
            {
                this._startTextAnim.PlayIntro(() =>
                {
                    // The intro's own callback runs before the delay starts, so callers hear that
                    // the intro is done before AnimationsComplete is raised.
                    onComplete.SafeCall();
                    this.CountDownComplete();
                });
            });
        }

        private void CountDownComplete()
        {
            this.WaitAndCallback(this._countDownOverDelay, () =>
            {
                this.AnimationsComplete.InvokeIfNotNull(this);
            });
        }
    }
}
