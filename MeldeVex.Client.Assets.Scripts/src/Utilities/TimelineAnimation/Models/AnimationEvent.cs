/*
 * A serializable timeline entry made of a start time and either a legacy animation clip or a
 * particle system, with EventType choosing which one supplies its duration.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models
{
    [Serializable]
    public class AnimationEvent
    {
        // In seconds
        public float StartTime;

        public AnimationEventType EventType;
        
        // Legacy Animation Component
        public AnimationClip AnimationClip;

        // External Particle
        public ParticleSystem ParticleSystem;

        public float GetEventDuration()
        {
            switch (EventType)
            {
                // Reads only the member that EventType selects; any other event type lasts zero
                // seconds.
                case AnimationEventType.LegacyAnimation: return AnimationClip.length;
                case AnimationEventType.ParticleSystem: return ParticleSystem.duration;
                default:
                    return 0.0f;
            }
        }

        public bool IsValid()
        {
            // True when either member is set, whatever EventType says.
            return AnimationClip != null || ParticleSystem != null;
        }
    }
}
