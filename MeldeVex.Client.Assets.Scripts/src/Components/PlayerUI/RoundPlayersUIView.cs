/*
 * A container view for the round's player frames that exposes their animation parent transforms.
 * On the first intro after Init or Reset, it runs the base intro animations and then raises
 * ShouldDoBigIntroEvent. The caller's onComplete is handed to the event handler, which then owns
 * calling it. Later intros call onComplete directly.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerUI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Constants;

    /// <summary>
    /// Carries the completion action a handler must call when its intro is finished.
    /// </summary>
    public class ShouldAppearEventArgs : EventArgs
    {
        public ShouldAppearEventArgs(Action completionHandler)
        {
            CompletionHandler = completionHandler;
        }

        public Action CompletionHandler { get; private set; }
    }

    public class RoundPlayersUIView : View
    {
        [SerializeField]
        private List<Transform> _animationParents;

        internal event EventHandler<ShouldAppearEventArgs> ShouldDoBigIntroEvent;

        private bool DidBigIntro { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        internal void Init()
        {
            BaseDepth = UISettings.BaseDepths.ShowDepths.PlayUiDepth;
            DidBigIntro = false;
        }

        internal List<Transform> GetAnimationParentTransforms()
        {
            return _animationParents;
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            base.PlayIntroAnimations(() =>
            {
                if (!DidBigIntro)
                {
                    // The completion is passed on instead of called here, so the subscriber
                    // decides when the intro counts as done.
                    this.ShouldDoBigIntroEvent.Invoke(this, new ShouldAppearEventArgs(onComplete));
                    DidBigIntro = true;
                }
                else
                {
                    onComplete.SafeCall();
                }
            });
        }

        /// <summary>
        /// Clears the flag so the next PlayIntroAnimations raises the big intro event again.
        /// </summary>
        internal void Reset()
        {
            DidBigIntro = false;
        }
    }
}
