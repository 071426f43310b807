/*
 * Shows the solve moment animation, which also serves as the view's skippable intro and outro. It
 * can place the animation container at either of two anchor transforms. SetAnimationPosition
 * copies the chosen anchor's current world position, so the anchor must already be placed when it
 * is called.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SolveMoment
{
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SolveMomentView : View
    {
        [SerializeField]
        private UIAnimation _uiAnimation;

        [SerializeField]
        private Transform _animationContainerTransform;

        [SerializeField]
        private Transform _topTransform;

        [SerializeField]
        private Transform _bottomTransform;

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _uiAnimation; }
        }

        internal void SetAnimationPosition(bool isBottom)
        {
            _animationContainerTransform.position = isBottom ? _bottomTransform.position : _topTransform.position;
        }
    }
}
