/*
 * Shows a star transition by moving its container under a camera while shown and back under this
 * view when hidden. Init must run first: it stores the camera and deactivates the container. The
 * intro shows the container at once and then reports completion. The outro plays the serialized
 * animation first and hides the container only inside that animation's callback.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera
{
    public class BonusTransitionStarView : View
    {
        #region [Editor Exposed Fields]

        [SerializeField]
        private Transform _container;

        [SerializeField]
        private float _distanceFromCamera;

        [SerializeField]
        private SingleAnimation _animation;

        #endregion

        #region [Properties]

        public bool IsActive
        {
            get
            {
                return _container.gameObject.activeSelf;
            }
        }

        private Camera Camera { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Absorb; }
        }

        #endregion

        #region [Interface]

        public void Init(Camera c)
        {
            Camera = c;
            _container.gameObject.SetActive(false);
        }

        public void ShowTransition(bool show)
        {
            _container.gameObject.SetActive(show);

            // While shown, the container follows the camera; when hidden it goes back under this
            // view's own transform. Showing needs Init to have set Camera.
            _container.parent = show ? Camera.transform : transform;
            
            // Places the container _distanceFromCamera units along its forward direction, read
            // before the next line resets its rotation. For example, distance 5 with forward
            // (0,0,1) gives local position (0,0,5).
            _container.transform.localPosition = _distanceFromCamera * _container.forward;
            _container.transform.localRotation = Quaternion.identity;
            _container.transform.localScale = Vector3.one;
        }

        #endregion

        #region [View Overrides]

        public override void PlayIntroAnimations(System.Action onComplete)
        {
            ShowTransition(true);

            CoEx.SafeCall(onComplete);
        }

        public override void PlayOutroAnimations(System.Action onComplete)
        {
            _animation.Play(() =>
            {
                ShowTransition(false);

                CoEx.SafeCall(onComplete);
            });
        }

        #endregion
    }
}
