/*
 * A yield instruction that waits until every callback handed out by AddCallback has been invoked,
 * or until Skip is called. All callbacks must be requested before the first MoveNext. That first
 * call locks the set and registers a ready action with the CoEx.CallbackCollector; the action sets
 * CallbacksFinished, which ends the wait.
 */
using System;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableWaitForCallbacks : IEnumerator, ISkippableCoroutineEnumerator
    {
        #region Constructors
        public SkippableWaitForCallbacks()
        {
            CallbackCollector = new CoEx.CallbackCollector();
        }
        #endregion

        #region Properties
        private CoEx.CallbackCollector CallbackCollector { get; set; }

        private bool Skipped { get; set; }
        private bool CallbacksLocked { get; set; }
        private bool CallbacksFinished { get; set; }
        #endregion

        #region Public Methods
        public Action AddCallback()
        {
            // After the first MoveNext the ready action is already registered, so a callback added
            // later would not be part of the wait; the assert flags that.
            WoFDebug.Assert(!CallbacksLocked, "Trying to add more callbacks after already yielding");

            return CallbackCollector.AddCallback();
        }
        #endregion

        #region IEnumerator Implementation
        public bool MoveNext()
        {
            // The lock flag makes SetReady run exactly once, on the first MoveNext.
            if (!CallbacksLocked)
            {
                CallbacksLocked = true;
                CallbackCollector.SetReady(() => { CallbacksFinished = true; });
            }
            // Either Skip or completion ends the wait; skipping does not invoke outstanding
            // callbacks.
            return !Skipped && !CallbacksFinished;
        }
        #endregion

        #region InstructionEnumerator Implementation
        public void Reset()
        {
            // do nothing
        }

        public Object Current { get { return 0; } }

        public bool Skip()
        {
            Skipped = true;
            // Returns false, unlike the collection classes' Skip, which returns true.
            return false;
        }

        public string GetDebugState()
        {
            return string.Format("{0} ({1}, {2})", GetType().ShortenedName(), Skipped, CallbacksFinished);
        }
        #endregion

    }
}
