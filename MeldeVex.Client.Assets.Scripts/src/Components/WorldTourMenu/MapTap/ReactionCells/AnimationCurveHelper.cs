using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Ready-made animation curves over a normalized time from 0 to 1.
    /// </summary>
    public static class AnimationCurveHelper
    {
        /// <summary>
        /// Starts flat and speeds up: the value follows t squared, from 0 at t = 0 to 1 at t = 1.
        /// </summary>
        public static AnimationCurve EaseInCurve()
        {
            return new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 0f));
        }
    }
}
