/*
 * Tracks every timer reported through TimerCreated and TimerDisposed with weak references, so the
 * list never keeps a timer alive, and freezes or unfreezes all live timers together. The frozen
 * flag persists, so a timer registered while frozen is frozen immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer
{
    public class CountingTimerManager : Singleton<CountingTimerManager>
    {
        /// <summary>
        /// The error-level Obsolete attribute blocks direct construction in code, so callers go
        /// through the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public CountingTimerManager()
        {
            Timers = new List<WeakReference>();
        }

        private bool TimersFrozen
        {
            get;
            set;
        }

        private List<WeakReference> Timers
        {
            get;
            set;
        }
        
        public void FreezeTimers()
        {
            SetTimersFrozen(true);
        }

        public void UnfreezeTimers()
        {
            SetTimersFrozen(false);
        }

        public void SetTimersFrozen(bool frozen)
        {
            TimersFrozen = frozen;
            PropagateTimerStates();
        }
        
        private void PropagateTimerStates()
        {
            // Dead references are skipped, not removed.
            for (int i = 0; i < Timers.Count; i++)
            {
                if (Timers[i].IsAlive)
                {
                    var timer = Timers[i].Target as CountingTimerModel;
                    WoFDebug.Assert(timer != null, "!!!!!!!!!!!!!!!!!!!!!!!!!! null timer? There must be something wrong here.");
                    if (TimersFrozen)
                    {
                        WoFDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!! freezing timer " + timer);
                        timer.FreezeTimer();
                    }
                    else
                    {
                        WoFDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!! unfreezing timer " + timer);
                        timer.UnfreezeTimer();
                    }
                }
            }
        }

        internal void TimerCreated(CountingTimerModel timer)
        {
            // Asserts that no live reference already points to this timer.
            Timers.ForEach(timerRef => WoFDebug.Assert(!timerRef.IsAlive || !timerRef.Target.Equals(timer), "trying to add a timer that's already on the list. Are you trying to call this directly?"));
            WoFDebug.Log("Timer added: " + timer);
            Timers.Add(new WeakReference(timer));
            if (TimersFrozen)
            {
                timer.FreezeTimer();
            }
        }

        internal void TimerDisposed(CountingTimerModel timer)
        {
            for (int i = 0; i < Timers.Count; i++)
            {
                // Removes only the first live match and returns; if no match is found, the
                // assertion below trips.
                if (Timers[i].IsAlive && Timers[i].Target.Equals(timer))
                {
                    WoFDebug.Log("Timer removed: " + timer);
                    Timers.RemoveAt(i);
                    return;
                }
            }
            WoFDebug.Assert(false, "trying to remove a timer that's not on the list. Are you trying to call this directly?");
        }
    }
}
