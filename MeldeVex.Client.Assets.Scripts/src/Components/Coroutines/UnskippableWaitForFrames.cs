/*
 * Waits a fixed number of MoveNext calls by counting up to Frames. Current exposes the counter.
 */
using System.Collections;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class UnskippableWaitForFrames : IEnumerator
    {
        #region Constructors
        public UnskippableWaitForFrames(int frames)
        {
            Frames = frames;
        }
        #endregion

        #region Properties
        protected int Frames { get; private set; }
        protected int CurrentFrame { get; set; }
        #endregion

        #region IEnumerator Implementation
        public bool MoveNext()
        {
            // The comparison happens before the increment. For Frames = 2 the calls return true,
            // true, false, leaving CurrentFrame at 3. For Frames = 0 the first call returns false.
            bool moveNext = CurrentFrame < Frames;
            CurrentFrame++;
            return moveNext;
        }

        public void Reset()
        {
            CurrentFrame = 0;
        }

        public object Current
        {
            get { return CurrentFrame; }
        }
        #endregion
    }
}
