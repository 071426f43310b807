namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Audio;
    using MeldeVex.Client.Assets.Scripts.Effects;

    /// <summary>
    /// A Component that, when attached to an Animation object, will play certain sounds when certain
    /// named animation clips plays, or is played. Generally used in situages where NGUI would otherwise
    /// play the sound without regards to the actual animation clip in question.
    /// Ultimately, this component looks for a pair named AnimationClip names, and with UnityEvent names
    /// (keyed off of the Animation) and one-off AudioClip names.
    /// </summary>
    [RequireComponent(typeof(Animation))]
    public class PlayAnimationSound : MonoBehaviour
    {
#region Unity Inspector Serialized Fields

        /// <summary>
        /// This is all the animation names that we desire to hear sound for.
        /// </summary>
        [SerializeField, HideInInspector]
        public List<string> AnimationNames;

        /// <summary>
        /// This is the UnityEvent names that's called to play the AudioClip at index x, and plays the sound at that index.
        /// </summary>
        [HideInInspector][SerializeField]
        public List<string> AnimationEventNames;

        /// <summary>
        /// The sounds we desire.
        /// </summary>
        [SerializeField, HideInInspector]
        public List<AudioClipReference> AudioClipReferences;

#endregion

        /// <summary>
        /// Cached so the handlers stay attached for this component's lifetime.
        /// </summary>
        BaseAnimation[] _baseAnimations;

        void Awake()
        {
            _baseAnimations = GetComponents<BaseAnimation>();
            foreach (var baseAnimation in _baseAnimations)
            {
                baseAnimation.AnimationStarted += OnAnimationStarted;
            }
        }

        public void OnAnimationStarted(AnimationClip clip)
        {
            // Lookup is by exact clip name; the first match wins when names repeat.
            var matchingClipIndex = AnimationNames.FindIndex(name => name == clip.name);

            // The same index selects the sound, so AnimationNames and AudioClipReferences must
            // stay aligned; indexes past the end of the sound list play nothing.
            if (matchingClipIndex >= 0 && matchingClipIndex < AudioClipReferences.Count)
            {
                AudioManager.Instance.PlaySound(AudioClipReferences[matchingClipIndex]);
            }
        }

        /// <summary>
        /// Called by name from animation events; AnimationEventNames shares the indexes of
        /// AudioClipReferences.
        /// </summary>
        public void OnAnimationEvent(string eventName)
        {
            var matchingEventIndex = AnimationEventNames.FindIndex(name => name == eventName);

            if (matchingEventIndex >= 0 && matchingEventIndex < AudioClipReferences.Count)
            {
                AudioManager.Instance.PlaySound(AudioClipReferences[matchingEventIndex]);
            }
        }
    }
}
