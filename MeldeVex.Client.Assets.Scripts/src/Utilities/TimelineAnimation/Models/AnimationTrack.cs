using System;
using System.Collections.Generic;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models
{
    [Serializable]
    public class AnimationTrack
    {
        // Name of the track to be checked when played from other classes
        public string TrackName;

        // Game object which refID will be checked
        public GameObject Owner;

        // Animation component 
        public Animation Animation;

        /// <summary>
        /// Null entries are skipped when played.
        /// </summary>
        public List<AnimationEvent> AnimationEvents;
    }
}
