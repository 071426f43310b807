/*
 * Extension helpers that drive groups of UI animations and adjust Unity Animation clips and tween
 * segment data. The PlayAll methods turn each UIAnimation into an Action<Action> through the
 * matching Get*Actions projection, materialize that list and hand it, with the caller's callback,
 * to CoEx.SingularCallback. The Safe helpers and PlayIfNotNull accept a missing animation and
 * still run the completion callback through SafeCall. The TweenAnimatic helpers read or rewrite
 * the first or last segment of FullTween.Segments, asserting and then returning early when there
 * are no segments.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class AnimationExtensions
    {
        public static void PlayAllIntros(this IEnumerable<UIAnimation> animations, Action callBack)
        {
            // ToList runs the lazy Select projection once, so each animation is turned into a
            // delegate exactly one time before the list is passed on.
            List<Action<Action>> actions = animations.GetPlayIntroActions().ToList();
            CoEx.SingularCallback(callBack, actions);
        }

        public static void PlayAllIntrosAndLoopIdles(this IEnumerable<UIAnimation> animations, Action callBack)
        {
            List<Action<Action>> actions = animations.GetPlayIntroAndLoopIdleActions().ToList();
            CoEx.SingularCallback(callBack, actions);
        }

        public static void PlayAllIdles(this IEnumerable<UIAnimation> animations, Action callBack)
        {
            List<Action<Action>> actions = animations.GetPlayIdleActions().ToList();
            CoEx.SingularCallback(callBack, actions);
        }

        /// <summary>
        /// Starts the idle on every animation right away, one after another, with null as each
        /// completion callback, so nothing is notified when they end.
        /// </summary>
        public static void PlayAllIdlesLoop(this IEnumerable<UIAnimation> animations)
        {
            IEnumerable<Action<Action>> playActions = animations.GetPlayIdleActions();
            foreach (Action<Action> playAction in playActions)
            {
                playAction(null);
            }
        }

        public static void PlayAllOutros(this IEnumerable<UIAnimation> animations, Action callBack)
        {
            List<Action<Action>> actions = animations.GetPlayOutroActions().ToList();
            CoEx.SingularCallback(callBack, actions);
        }

        public static void StopAll(this IEnumerable<BaseAnimation> animations)
        {
            foreach (BaseAnimation animation in animations)
            {
                animation.Stop();
            }
        }

        /// <summary>
        /// The projection is lazy: the method-group cast only binds PlayIntro, and nothing plays
        /// until a returned delegate is invoked with a callback.
        /// </summary>
        public static IEnumerable<Action<Action>> GetPlayIntroActions(this IEnumerable<UIAnimation> animations)
        {
            return animations.Select(a => (Action<Action>) a.PlayIntro);
        }

        public static IEnumerable<Action<Action>> GetPlayIntroAndLoopIdleActions(this IEnumerable<UIAnimation> animations)
        {
            return animations.Select(a => (Action<Action>) a.PlayIntroAndLoopIdle);
        }

        public static IEnumerable<Action<Action>> GetPlayIdleActions(this IEnumerable<UIAnimation> animations)
        {
            return animations.Select(a => (Action<Action>) a.PlayIdle);
        }

        public static IEnumerable<Action<Action>> GetPlayOutroActions(
            this IEnumerable<UIAnimation> animations)
        {
            return animations.Select(a => (Action<Action>) a.PlayOutro);
        }

        /// <summary>
        /// Returns the clip registered on this Animation under clip.name, first registering the
        /// given clip under that name if none is there, so later lookups by name succeed.
        /// </summary>
        public static AnimationClip GetLoadedClip(this Animation animation, AnimationClip clip)
        {
            AnimationClip retrievedClip = animation.GetClip(clip.name);
            if (retrievedClip == null)
            {
                animation.AddClip(clip, clip.name);
                retrievedClip = clip;
            }
            return retrievedClip;
        }

        /// <summary>
        /// Makes sure the clip is registered, then returns the AnimationState the Animation's name
        /// indexer holds for it.
        /// </summary>
        public static AnimationState GetLoadedState(this Animation animation, AnimationClip clip)
        {
            AnimationClip retrievedClip = animation.GetLoadedClip(clip);
            return animation[clip.name];
        }

        /// <summary>
        /// A null animation skips playback but still runs onComplete through SafeCall, so callers
        /// chained on completion are not left waiting.
        /// </summary>
        public static void PlayIfNotNull(this SingleAnimation animation, Action onComplete = null)
        {
            if (animation == null)
            {
                onComplete.SafeCall();
            }
            else
            {
                animation.Play(onComplete);
            }
        }

        public static void SafePlayIntro(this UIAnimation animation, Action onComplete = null)
        {
            if (animation != null)
            {
                animation.PlayIntro(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public static void SafePlayOutro(this UIAnimation animation, Action onComplete = null)
        {
            if (animation != null)
            {
                animation.PlayOutro(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public static void SafePlay(this SingleAnimation animation, Action onComplete = null)
        {
            if (animation != null)
            {
                animation.Play(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Rescales every segment's StartTime so the final segment starts at time, treating that
        /// last start as the tween's length; starts 0, 1 and 2 with time 4 give ratio 2 and become
        /// 0, 2 and 4.
        /// </summary>
        public static void SetTime(this TweenAnimatic animatic, float time)
        {
            var finalSegment = animatic.FullTween.Segments.LastOrDefault();
            WoFDebug.Assert(finalSegment != null, "SetTime: there should be at least one segment set up in TweenAnimatic!");

            // A final start of about zero would make the ratio a division by zero, so the segments
            // are left unchanged.
            if (finalSegment == null || Mathf.Approximately(finalSegment.StartTime, 0))
            {
                return;
            }

            var ratio = time / finalSegment.StartTime;

            foreach (var segment in animatic.FullTween.Segments)
            {
                segment.StartTime = segment.StartTime * ratio;
            }
        }

        public static void SetStartLocalPosition(this TweenAnimatic animatic, Vector3 position)
        {
            var firstSegment = animatic.FullTween.Segments.FirstOrDefault();
            WoFDebug.Assert(firstSegment != null, "SetStartPosition: there should be at least one segment set up in TweenAnimatic!");

            if (firstSegment == null)
            {
                return;
            }
            
            firstSegment.TweenFrame.Position = position;
        }

        public static void SetEndLocalPosition(this TweenAnimatic animatic, Vector3 position)
        {
            var lastSegment = animatic.FullTween.Segments.LastOrDefault();
            WoFDebug.Assert(lastSegment != null, "SetEndPosition: there should be at least one segment set up in TweenAnimatic!");

            if (lastSegment == null)
            {
                return;
            }

            lastSegment.TweenFrame.Position = position;
        }

        public static Vector3 GetEndLocalPosition(this TweenAnimatic animatic)
        {
            var lastSegment = animatic.FullTween.Segments.LastOrDefault();
            WoFDebug.Assert(lastSegment != null, "GetEndPosition: there should be at least one segment set up in TweenAnimatic!");

            // With no segments, Vector3.zero is returned after the assert, which callers cannot
            // tell apart from a real end at the origin.
            return lastSegment != null ? lastSegment.TweenFrame.Position : Vector3.zero;
        }
    }
}
