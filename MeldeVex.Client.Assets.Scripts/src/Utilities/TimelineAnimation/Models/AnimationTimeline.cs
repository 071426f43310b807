using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models
{
    [Serializable]
    public class AnimationTimeline : MonoBehaviour
    {
        public List<AnimationTrack> Tracks;

        /// <summary>
        ///   <para> Play all animation event placed on animaiton tracks.</para>
        /// </summary>
        /// <param name="callBack">
        ///   <para> Parameter called after all animation events was played. </para>
        /// </param>
        [EditorButton]
        public void PlayAllAnimations(Action callBack = null)
        {
            if (Tracks == null)
            {
                return;
            }

            foreach (AnimationTrack track in Tracks)
            {
                // No Animation Component found on the track
                if (track.AnimationEvents == null || track.Owner == null)
                {
                    continue;
                }

                PlayAnimationOnTrack(track);
            }

            // Called paramter callBack after complete all animation events
            if (callBack != null)
            {
                // The callback waits for the latest end among all tracks, including tracks skipped
                // above for lacking an owner.
                WaitAndCallback(GetAnimationEndTime(), callBack);
            }
        }

        /// <summary>
        ///   <para> Play certain track's animation events by given track name </para>
        /// </summary>
        /// <param name="trackName">
        ///   <para> Track name written on the track(named in gameplay tab of AnimationTimine). </para>
        /// </param>
        /// <param name="callBack">
        ///   <para> Parameter called after all animation events was played. </para>
        /// </param>
        public void PlayAllAnimationsByTrackName(string trackName, Action callBack = null)
        {
            if (Tracks == null)
            {
                return;
            }

            // Picks the first track whose name matches exactly; later duplicates are ignored.
            AnimationTrack track = Tracks.Find((AnimationTrack item) => (item.TrackName == trackName));

            // No Animation Component found on the track
            if (track == null || track.AnimationEvents == null || track.Owner == null)
            {
                return;
            }

            PlayAnimationOnTrack(track);

            if (callBack != null)
            {
                WaitAndCallback(GetAnimationEndTimeOfTrack(track), callBack);
            }
        }

        private void PlayAnimationOnTrack(AnimationTrack track)
        {
            foreach (AnimationEvent animationEvent in track.AnimationEvents)
            {
                if (animationEvent == null)
                {
                    continue;
                }

                PlayAnimationEvent(track.Animation, animationEvent);
            }
        }

        private void PlayAnimationEvent(Animation anim, AnimationEvent animationEvent)
        {
            switch (animationEvent.EventType)
            {
                case AnimationEventType.LegacyAnimation:
                    // Each event starts StartTime seconds after this call, on a separate
                    // coroutine.
                    PlayAnimationWithDelay(anim, animationEvent, animationEvent.StartTime);
                    break;
                case AnimationEventType.ParticleSystem:
                    PlayParticleWithDelay(animationEvent, animationEvent.StartTime);
                    break;
            }
        }

        private void PlayAnimationWithDelay(Animation anim, AnimationEvent animationEvent, float delay)
        {
            // The clip is looked up now, while its name is read only when the delay ends.
            AnimationClip clip = anim.GetLoadedClip(animationEvent.AnimationClip);
            WaitAndCallback(delay, () =>
            {
                anim.Play(clip.name);
            });
        }

        private void PlayParticleWithDelay(AnimationEvent animationEvent, float delay)
        {
            WaitAndCallback(delay, () =>
            {
                animationEvent.ParticleSystem.Play();
            });
        }

        private float GetAnimationEndTime()
        {
            float animationEndTime = 0.0f;

            if (Tracks == null)
            {
                return animationEndTime;
            }            

            foreach (AnimationTrack track in Tracks)
            {
                animationEndTime = Math.Max(animationEndTime, GetAnimationEndTimeOfTrack(track));
            }

            return animationEndTime;
        }

        private float GetAnimationEndTimeOfTrack(AnimationTrack track)
        {
            float animationEndTime = 0.0f;

            if (track == null || track.AnimationEvents == null)
            {
                return animationEndTime;
            }

            foreach (AnimationEvent animationEvent in track.AnimationEvents)
            {
                // End time is start plus duration. Example: a 1.5 s clip at 0.5 s ends at 2.0 s.
                // Null events are skipped here.
                if (animationEvent == null)
                {
                    continue;
                }

                animationEndTime = Math.Max(animationEndTime, animationEvent.StartTime + animationEvent.GetEventDuration());
            }

            return animationEndTime;
        }

        /// <summary>
        /// The coroutines run on this component, so they stop if it is disabled or destroyed.
        /// </summary>
        public void WaitAndCallback(float waitTime, Action callBack)
        {
            StartCoroutine(Co_WaitForSeconds(waitTime, callBack));
        }

        public IEnumerator Co_WaitForSeconds(float time, Action onComplete)
        {
            yield return new WaitForSeconds(time);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
