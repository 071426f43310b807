using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    /// <summary>
    /// Idle is the zero value, so new fields of this type start as Idle.
    /// </summary>
    public enum AnimationState
    {
        Idle,
        Started,
        Finished
    }

    public enum UIAnimationMode
    {
        Intro,
        Idle,
        Outro
    }

    /// <summary>
    /// Handle of a coroutine started with SkippableCoroutineHelper.StartSkippableCoroutine. Its
    /// runner steps into the IEnumerators the routine yields, turns WaitForSeconds into
    /// SkippableWaitForSeconds, and hands every other yield to Unity. Skip cuts short the
    /// skippable steps it is waiting on now and every skippable step it reaches afterwards, so the
    /// routine runs through to its end. Yielding the handle waits until the routine has finished.
    /// </summary>
    public class SkippableCoroutine : ISkippableCoroutineEnumerator
    {
        public SkippableCoroutine(IEnumerator routine, Action onComplete = null)
        {
            Routines = new Stack<IEnumerator>();
            Routines.Push(routine);
            OnComplete = onComplete;
        }

        private Stack<IEnumerator> Routines { get; set; }
        private Action OnComplete { get; set; }
        public AnimationState State { get; private set; }
        public bool Skipped { get; private set; }

        public bool Finished
        {
            get { return State == AnimationState.Finished; }
        }

        /// <summary>
        /// The body that the host MonoBehaviour runs as its Unity coroutine.
        /// </summary>
        internal IEnumerator Run()
        {
            State = AnimationState.Started;
            while (Routines.Count > 0)
            {
                IEnumerator routine = Routines.Peek();
                if (!routine.MoveNext())
                {
                    Routines.Pop();
                    continue;
                }

                IEnumerator step = AsStep(routine.Current);
                if (step == null)
                {
                    yield return routine.Current;
                    continue;
                }

                if (Skipped)
                {
                    SkipStep(step);
                }
                Routines.Push(step);
            }
            State = AnimationState.Finished;
            OnComplete.SafeCall();
        }

        private static IEnumerator AsStep(object yielded)
        {
            var waitForSeconds = yielded as WaitForSeconds;
            if (waitForSeconds != null)
            {
                return new SkippableWaitForSeconds(waitForSeconds);
            }
            return yielded as IEnumerator;
        }

        private static void SkipStep(IEnumerator step)
        {
            var skippable = step as ISkippableCoroutineEnumerator;
            if (skippable != null)
            {
                skippable.Skip();
            }
        }

        #region ISkippableCoroutineEnumerator Implementation
        public bool MoveNext()
        {
            return !Finished;
        }

        /// <summary>
        /// A started routine cannot be rewound, so this does nothing.
        /// </summary>
        public void Reset()
        {
        }

        public object Current
        {
            get { return 0; }
        }

        public bool Skip()
        {
            if (Finished)
            {
                return false;
            }

            Skipped = true;
            foreach (IEnumerator step in Routines)
            {
                SkipStep(step);
            }
            return true;
        }

        public string GetDebugState()
        {
            var step = Routines.Count > 0 ? Routines.Peek() as ISkippableCoroutineEnumerator : null;
            return string.Format("{0}({1}, {2}{3})", GetType().ShortenedName(), State, Skipped,
                step != null ? ", " + step.GetDebugState() : string.Empty);
        }
        #endregion
    }
}
