/*
 * A view whose intro plays through UIAnimation and then loops an idle animation. SetDepth shifts
 * every child widget's depth, inactive ones included, so the animation draws relative to a parent
 * widget. The hardware back button is ignored.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation
{
    /// <summary>
    /// Unity adds a UIAnimation to the object whenever this component is added.
    /// </summary>
    [RequireComponent(typeof(UIAnimation))]
    public class LoadingAnimationView : View
    {
        
		#region Members

        // Ui animation
        [SerializeField]
        private UIAnimation _uiAnimation;
        #endregion
		#region Properties

        // Hardware Back Button Response
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }
        #endregion
        #region Animations
        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return this._uiAnimation; }
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            // onComplete is passed on to UIAnimation unchanged.
            this._uiAnimation.PlayIntroAndLoopIdle(onComplete);
        }
        #endregion
        #region Functions
        internal void SetDepth(int depth)
        {
            // Passing true includes inactive child widgets.
            var widgets = GetComponentsInChildren<UIWidget>(true);
            // The offset is added, not assigned, so it accumulates. For example, a widget at depth
            // 2 with depth 10 becomes 12, and a second call makes it 22.
            foreach (var widget in widgets)
            {
                // offset depth by the right amount so that our widgets draw below the UI but are still OUR widgets
                widget.depth += depth;
            }
        }
        #endregion
    }
}
