/*
 * Runs a queue of end times through a single DateTimeTimerModel, one at a time, starting from the
 * earliest. EndTimes is kept sorted latest-first, so the current target is always its last entry.
 * StartTimer starts that entry and drops any that have already passed. When the inner timer
 * expires, the handler removes the entry, raises TimerExpired and moves on to the next. The inner
 * timer's ticks are forwarded as TimerTick, with the inner timer passed in the event args.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using TorneVik.Common;


namespace MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer
{
    public class DateTimeMultitimerModelArgs : EventArgs
    {
        #region Constructors

        public DateTimeMultitimerModelArgs(DateTimeTimerModel actualTimer)
        {
            ActualTimer = actualTimer;
        }

        #endregion

        #region Properties

        public DateTimeTimerModel ActualTimer { get; private set; }

        #endregion
    }

    public class DateTimeMultitimerModel
    {
        #region Constructors

        public DateTimeMultitimerModel()
        {
            EndTimes = new List<DateTime>();
            CurrentTimer = new DateTimeTimerModel();
        }

        #endregion

        #region Events

        public event EventHandler<DateTimeMultitimerModelArgs> TimerTick;
        public event EventHandler<DateTimeMultitimerModelArgs> TimerExpired;

        #endregion

        #region Properties

        private List<DateTime> EndTimes { get; set; }
        private DateTimeTimerModel CurrentTimer { get; set; }

        public bool IsRunning
        {
            get { return EndTimes.Count > 0 && CurrentTimer.IsRunning; }
        }

        #endregion

        #region Public Methods

        public void Start(IEnumerable<DateTime> endTimes)
        {
            // Reset clears earlier end times and detaches from the inner timer, so a new Start
            // replaces the queue rather than merging into it.
            Reset();

            foreach (var endTime in endTimes)
            {
                AddTime(endTime);
            }

            Start();
        }

        public void Start(IEnumerable<TimeSpan> timesRemaining)
        {
            Reset();

            foreach (var timeRemaining in timesRemaining)
            {
                // Each span becomes an absolute UTC end time fixed at the moment of this call.
                var endTime = DateTime.UtcNow + timeRemaining;
                AddTime(endTime);
            }

            Start();
        }

        public void Reset()
        {
            EndTimes.Clear();

            StopTimer();
        }

        #endregion

        #region Private Helpers

        private void StopTimer()
        {
            // Unsubscribing first keeps the handlers from being attached twice when StartTimer
            // subscribes again; removing a handler that is not attached does nothing.
            CurrentTimer.TimerExpired -= TimerExpiredHandler;
            CurrentTimer.TimerTick -= TimerTickHandler;

            if (CurrentTimer.IsRunning)
            {
                CurrentTimer.Reset();
            }

            if (EndTimes.Count > 0)
            {
                // Drops the current target, which is the last entry because of the descending
                // sort.
                EndTimes.RemoveAt(EndTimes.Count - 1);
            }
        }

        private void AddTime(DateTime time)
        {
            // A duplicate end time is stored once, so equal times produce one expiry, not two.
            if (!EndTimes.Contains(time))
            {
                EndTimes.Add(time);
            }
        }

        private void Start()
        {
            // Descending order: 10:05, 10:01 and 10:03 become 10:05, 10:03, 10:01, and Last()
            // gives 10:01 first.
            EndTimes.Sort((x, y) => y.CompareTo(x));

            StartTimer();
        }

        private void StartTimer()
        {
            if (EndTimes.Count <= 0)
            {
                return;
            }
            
            CurrentTimer.Start(EndTimes.Last());

            if (CurrentTimer.IsRunning)
            {
                CurrentTimer.TimerTick += TimerTickHandler;
                CurrentTimer.TimerExpired += TimerExpiredHandler;
            }
            else
            {
                // An end time already in the past leaves the inner timer stopped, so it is
                // discarded here without raising TimerExpired.
                EndTimes.RemoveAt(EndTimes.Count - 1);

                //If the timer is not running, that means that the time has already passed.
                //Call StartTimer again to get the next timer, if there is one.
                StartTimer();
            }
        }

        private void TimerTickHandler(object sender, EventArgs args)
        {
            if (!CurrentTimer.IsRunning)
            {
                return;
            }

            TimerTick.InvokeIfNotNull(this, new DateTimeMultitimerModelArgs(CurrentTimer));
        }

        private void TimerExpiredHandler(object sender, EventArgs args)
        {
            StopTimer();

            TimerExpired.InvokeIfNotNull(this, new DateTimeMultitimerModelArgs(CurrentTimer));

            // The next end time starts only if no TimerExpired subscriber has already restarted
            // the inner timer.
            if (!CurrentTimer.IsRunning)
            {
                StartTimer();
            }
        }

        #endregion
    }
}
