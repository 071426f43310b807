using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics.Tweening;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Animatics
{
    /// <summary>
    /// Moves this object's local position through the key frames of FullTween. Each segment is a
    /// key frame reached at its StartTime (seconds from the start); the move into a segment eases
    /// with that segment's Transition. The tween ends on the last segment's frame.
    /// </summary>
    public class TweenAnimatic : MonoBehaviour
    {
        [Serializable]
        public class TweenFrame
        {
            public Vector3 Position;
        }

        [Serializable]
        public class TweenSegment
        {
            public float StartTime;
            public TransitionType Transition;
            public TweenFrame TweenFrame = new TweenFrame();
        }

        [Serializable]
        public class Tween
        {
            public List<TweenSegment> Segments = new List<TweenSegment>();
        }

        [SerializeField]
        private Tween _fullTween = new Tween();

        private Coroutine _playing;
        private Action _onComplete;

        public Tween FullTween
        {
            get { return _fullTween; }
        }

        public bool IsPlaying
        {
            get { return _playing != null; }
        }

        /// <summary>
        /// A new Play replaces a running one, whose callback is then dropped. An inactive object
        /// completes at once, on the last frame.
        /// </summary>
        public void Play(Action onComplete = null)
        {
            Stop();
            if (!gameObject.activeInHierarchy)
            {
                JumpToEnd();
                onComplete.SafeCall();
                return;
            }
            _onComplete = onComplete;
            _playing = StartCoroutine(Co_Play());
        }

        public void Stop()
        {
            if (_playing != null)
            {
                StopCoroutine(_playing);
                _playing = null;
            }
            _onComplete = null;
        }

        /// <summary>
        /// Stops a running tween, puts the object on the last frame and runs the pending callback.
        /// </summary>
        public void JumpToEnd()
        {
            Action onComplete = _onComplete;
            Stop();
            if (FullTween.Segments.Count > 0)
            {
                transform.localPosition = FullTween.Segments[FullTween.Segments.Count - 1].TweenFrame.Position;
            }
            onComplete.SafeCall();
        }

        private IEnumerator Co_Play()
        {
            List<TweenSegment> segments = FullTween.Segments;
            if (segments.Count > 0)
            {
                transform.localPosition = segments[0].TweenFrame.Position;
                float time = 0f;
                for (int i = 1; i < segments.Count; i++)
                {
                    TweenSegment from = segments[i - 1];
                    TweenSegment to = segments[i];
                    float duration = to.StartTime - from.StartTime;
                    while (time < to.StartTime)
                    {
                        yield return null;
                        time += Time.deltaTime;
                        float t = duration > 0f ? Mathf.Clamp01((time - from.StartTime) / duration) : 1f;
                        transform.localPosition = Vector3.LerpUnclamped(from.TweenFrame.Position, to.TweenFrame.Position, Evaluate(to.Transition, t));
                    }
                    transform.localPosition = to.TweenFrame.Position;
                }
            }

            Action onComplete = _onComplete;
            _playing = null;
            _onComplete = null;
            onComplete.SafeCall();
        }

        /// <summary>
        /// Eased progress for a linear progress t in [0, 1]; 0 and 1 map to themselves.
        /// </summary>
        public static float Evaluate(TransitionType transition, float t)
        {
            switch (transition)
            {
                case TransitionType.EaseInCubic:
                    return t * t * t;
                case TransitionType.EaseOutCubic:
                    return EasingCurve.CubicEaseOut(t, 0f, 1f, 1f);
                case TransitionType.EaseInOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
                case TransitionType.EaseOutBack:
                    const float overshoot = 1.70158f;
                    return 1f + (overshoot + 1f) * Mathf.Pow(t - 1f, 3f) + overshoot * Mathf.Pow(t - 1f, 2f);
                case TransitionType.EaseInOutElastic:
                    const float period = 2f * Mathf.PI / 4.5f;
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f
                        ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * period)) / 2f
                        : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * period) / 2f + 1f;
                default:
                    return t;
            }
        }
    }
}
