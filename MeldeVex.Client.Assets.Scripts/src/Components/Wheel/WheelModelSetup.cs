/*
 * Holds inspector-wired parts of a wheel model. It toggles the whole model, or just its pegs and
 * base collider, and forwards an animation to the wheel's animation component.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class WheelModelSetup : MonoBehaviour
    {
        [SerializeField]
        private Transform    _pegsParentTransform;
        public Transform     BaseTransform;
        public WheelAnimation WheelAnimation;
        public bool          PlayShimmerEffect;
        public SingleAnimation[] SpinAnimations;

        public Transform RootTransform
        {
            get { return transform; }
        }

        public Transform PegsParentTransform
        {
            get { return _pegsParentTransform; }
        }

        /// <summary>
        /// RootTransform is this component's own transform, so disabling the model also deactivates
        /// this GameObject.
        /// </summary>
        public void SetModelEnabled(bool isEnabled)
        {
            RootTransform.gameObject.SetActive(isEnabled);
        }

        /// <summary>
        /// Pegs are optional. BaseTransform must be assigned, though its Collider may be absent.
        /// </summary>
        public void SetCollisionEnabled(bool isEnabled)
        {
            if (PegsParentTransform != null)
            {
                PegsParentTransform.gameObject.SetActive(isEnabled);
            }
            if (BaseTransform.GetComponent<Collider>() != null)
            {
                BaseTransform.GetComponent<Collider>().enabled = isEnabled;
            }
        }

        /// <summary>
        /// Write-only; the value is ignored when no WheelAnimation is assigned.
        /// </summary>
        public Animation TargetAnimation
        {
            set { if (WheelAnimation != null) { WheelAnimation.TargetAnimation = value; } }
        }
    }
}
