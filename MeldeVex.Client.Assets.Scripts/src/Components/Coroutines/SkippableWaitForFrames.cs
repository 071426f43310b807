/*
 * A frame-count wait that can be cut short. Skip sets the counter to the target, so the next base
 * MoveNext finds CurrentFrame < Frames false and ends. GetDebugState reports the current frame and
 * the target frame.
 */
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableWaitForFrames : UnskippableWaitForFrames, IEnumerator, ISkippableCoroutineEnumerator
    {
        #region Constructors
        public SkippableWaitForFrames(int frames)
            : base(frames) {}
        #endregion

        #region ISkippableCoroutineEnumerator Implementation
        public bool Skip()
        {
            CurrentFrame = Frames;
            return false;
        }

        public string GetDebugState()
        {
            return string.Format("{0}({1}, {2})", GetType().ShortenedName(), CurrentFrame, Frames);
        }
        #endregion
    }
}
