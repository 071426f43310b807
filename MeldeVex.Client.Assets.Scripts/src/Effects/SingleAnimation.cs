using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    /// <summary>
    /// Plays one clip on the object's Animation component.
    /// </summary>
    public class SingleAnimation : BaseAnimation
    {
        [SerializeField]
        private AnimationClip _clip;

        public AnimationClip Clip
        {
            get { return _clip; }
        }

        public void Play()
        {
            Play(null);
        }

        public void Play(Action onComplete)
        {
            PlayAnimation(_clip, onComplete);
        }

        public void JumpToEnd()
        {
            JumpToEnd(_clip);
        }

        /// <summary>
        /// Shows the clip's last frame at once; a pending completion still runs.
        /// </summary>
        public void JumpToEnd(AnimationClip clip)
        {
            CompleteAtEnd(clip);
        }
    }
}
