using System;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    /// <summary>
    /// One animation, started at construction, as a step of a skippable coroutine: it waits until
    /// the animation calls back. Skip jumps the animation to its end. onComplete runs once either
    /// way.
    /// </summary>
    public class SkippableSingleAnimation : ISkippableCoroutineEnumerator
    {
        public SkippableSingleAnimation(Action<Action> play, Action jumpToEnd, Action onComplete = null)
        {
            JumpToEnd = jumpToEnd;
            OnComplete = onComplete;
            play(Finish);
        }

        private Action JumpToEnd { get; set; }
        private Action OnComplete { get; set; }
        public bool Finished { get; private set; }

        private void Finish()
        {
            if (Finished)
            {
                return;
            }
            Finished = true;
            OnComplete.SafeCall();
        }

        #region ISkippableCoroutineEnumerator Implementation
        public bool MoveNext()
        {
            return !Finished;
        }

        public void Reset()
        {
        }

        public object Current
        {
            get { return 0; }
        }

        public bool Skip()
        {
            if (!Finished)
            {
                JumpToEnd.SafeCall();
                Finish();
            }
            return false;
        }

        public string GetDebugState()
        {
            return string.Format("{0}({1})", GetType().ShortenedName(), Finished);
        }
        #endregion
    }
}
