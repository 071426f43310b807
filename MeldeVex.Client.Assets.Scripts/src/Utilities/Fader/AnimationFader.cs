/*
 * Poses the object from one AnimationClip at a normalised time set through FaderBase, sampling the
 * clip instead of playing it.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    [RequireComponent(typeof(Animation))]
    public class AnimationFader : FaderBase
    {
        #region Unity Event Handlers

        private Animation Animation { get; set; }

        private AnimationState AnimationState { get; set; }

        private void OnEnable()
        {
            Animation = Animation ?? gameObject.GetComponent<Animation>();
            // The clip's state is looked up each time the component is enabled; until then, Value
            // ignores writes.
            AnimationState = Animation.GetLoadedState(_clip);
        }
        #endregion
        #region Overridden Methods
        protected override float Value
        {
            set
            {
                if (Animation != null && AnimationState != null)
                {
                    AnimationState.normalizedTime = value;
                    // The state is enabled at full weight only for Sample and then disabled again,
                    // so the Animation component does not advance or blend it on its own.
                    AnimationState.enabled = true;
                    AnimationState.weight = 1f;
                    Animation.Sample();
                    AnimationState.enabled = false;
                }
            }
        }
        #endregion

        #region Fields
        [SerializeField]
        private AnimationClip _clip;
        #endregion
    }
}
