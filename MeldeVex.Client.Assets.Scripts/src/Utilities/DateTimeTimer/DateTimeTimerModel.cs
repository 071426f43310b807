/*
 * Counts down to an absolute UTC end time, recomputing the remaining time from the clock on each
 * game-loop update instead of adding up frame deltas. Start sets EndTime and TimeRemaining and
 * registers with DomainEvents only when time is left. Each update then raises TimerTick, and also
 * TimerSecondsChangedTick when the seconds digit changes. On reaching zero the timer resets,
 * raises TimerExpired and calls the TimerRanOut override. FormattedTimeRemaining renders the time
 * from HighestTimeUnitToDisplay down to seconds, after an optional prefix from subclasses.
 */
global using DateTimeTimer = MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using System;
using UnityEngine;
using GameLoopDispatcher = MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher;
using MeldeVex.Client.Assets.Scripts.Extensions;
using TorneVik.Client.Services;
using TorneVik.Common;


namespace MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer
{
    public class DateTimeTimerModel : IDomainEventHandler,
        IDomainEventHandler<GameLoopDispatcher.UpdateEvent>
    {
        #region Constructors

        /// <summary>
        /// This constructor leaves HighestTimeUnitToDisplay at the enum's default value.
        /// </summary>
        public DateTimeTimerModel(string deliminator = " : ")
        {
            Deliminator = deliminator;
        }

        public DateTimeTimerModel(TimeUnit highestTimeUnitToDisplay, string deliminator = " : ")
        {
            HighestTimeUnitToDisplay = highestTimeUnitToDisplay;
            Deliminator = deliminator;
        }
        #endregion

        #region Events

        internal event EventHandler TimerTick;
        internal event EventHandler TimerSecondsChangedTick;
        internal event EventHandler TimerExpired;
        #endregion

        #region Properties

        protected TimeSpan TimeRemaining { get; private set; }
        protected DateTime EndTime { get; private set; }
        /// <summary>
        /// Seconds component seen at the last seconds-changed event; it is null until the first
        /// running update, which therefore always raises that event.
        /// </summary>
        private int? LastCachedSeconds { get; set; }
        protected string Deliminator { get; set; }
        protected TimeUnit HighestTimeUnitToDisplay { get; set; }

        /// <summary>
        /// Text to prepend to the FormattedTimeRemaining (Like "Starts In:" etc)
        /// </summary>
        public virtual string FormattedTimePrefix
        {
            get { return string.Empty; }
        }
        #endregion

        #region Public API - Start

        /// <summary>
        ///   Starts the timer.
        /// </summary>
        public void Start(DateTime endTime)
        {
            PreStart();

            EndTime = endTime;
            // An end time already past gives a zero or negative TimeRemaining, so IsRunning is
            // false and PostStart does not register.
            TimeRemaining = EndTime - DateTime.UtcNow;

            PostStart();
        }

        public void Start(TimeSpan timeRemaining)
        {
            PreStart();

            TimeRemaining = timeRemaining;
            EndTime = DateTime.UtcNow + TimeRemaining;

            PostStart();
        }

        private void PreStart()
        {
            // Unregisters a running timer before the new end time is set.
            if (IsRunning)
            {
                Reset();
            }
        }

        private void PostStart()
        {
            // Only a timer with time left listens for updates; a stopped one needs another Start.
            if (IsRunning)
            {
                DomainEvents.RegisterDomainEventHandler(this);
            }
        }
        #endregion

        #region Calculated Timing Properties

        /// <summary>
        ///   Is the timer currently running?
        /// </summary>
        public bool IsRunning
        {
            // Zero and negative remaining time both count as stopped, which is why Reset sets
            // TimeRemaining to zero.
            get { return TimeRemaining.TotalSeconds > 0; }
        }

        /// <summary>
        /// The highest unit of time display applicable to the TimeRemaining. Ex: If TimeRemaining is only 10 seconds, this will return Second. If TimeRemaining is only 5 mins, this will return Minute.
        /// </summary>
        protected TimeUnit HighestTimeUnitForTimeRemaining
        {
            get
            {
                // Checks TimeSpan components from the largest down: 1 day 2 hours gives Day, and
                // 0:00:45 gives Second.
                if (TimeRemaining.Days > 0)
                {
                    return TimeUnit.Day;
                }
                if (TimeRemaining.Hours > 0)
                {
                    return TimeUnit.Hour;
                }
                if (TimeRemaining.Minutes > 0)
                {
                    return TimeUnit.Minute;
                }

                return TimeUnit.Second;
            }
        }

        /// <summary>
        ///   A formatted string of the timeRemaining in the following format: 00 : 00
        /// </summary>
        public virtual string FormattedTimeRemaining()
        {
            // Each format shows only the components from the chosen unit down, padded to two
            // digits; for example, 3725 seconds left with Deliminator " : " and Hour gives "01 :
            // 02 : 05".
            switch (HighestTimeUnitToDisplay)
            {
                case TimeUnit.Second:
                    return string.Format("{0}{1:00}",
                        FormattedTimePrefix, TimeRemaining.Seconds);
                case TimeUnit.Minute:
                    return string.Format("{0}{2:00}{1}{3:00}",
                        FormattedTimePrefix, Deliminator, TimeRemaining.Minutes, TimeRemaining.Seconds);
                case TimeUnit.Hour:
                    return string.Format("{0}{2:00}{1}{3:00}{1}{4:00}",
                        FormattedTimePrefix, Deliminator, TimeRemaining.Hours, TimeRemaining.Minutes, TimeRemaining.Seconds);
                case TimeUnit.Day:
                    return string.Format("{0}{2:00}{1}{3:00}{1}{4:00}{1}{5:00}",
                        FormattedTimePrefix, Deliminator, TimeRemaining.Days, TimeRemaining.Hours, TimeRemaining.Minutes, TimeRemaining.Seconds);
                default:
                    // Other values are reported through WoFDebug.ThrowException; null is returned
                    // if that call comes back.
                    WoFDebug.ThrowException("TimeUnit " + HighestTimeUnitToDisplay +
                        " not supported in FormattedTimeRemaining. Did you mess with the TimeUnit enum?");
                    return null;
            }
        }
        #endregion

        #region IDomainEventHandler

        public void Handle(GameLoopDispatcher.UpdateEvent evt)
        {
            if (!IsRunning)
            {
                return;
            }
            UpdateTimer();
        }

        #endregion

        #region Internal Update Methods

        private void UpdateTimer()
        {
            if (!IsRunning)
            {
                return;
            }

            // Recomputed from the clock, so a frame hitch does not make the countdown lag behind
            // real time.
            TimeRemaining = EndTime - DateTime.UtcNow;

            if (IsRunning)
            {
                TimerTick.InvokeIfNotNull(this);
                // Compares the seconds component, 0 to 59, so at 125.4 and then 124.9 seconds left
                // it sees 5 and then 4, firing once per whole second.
                if (TimeRemaining.Seconds != LastCachedSeconds || !LastCachedSeconds.HasValue)
                {
                    LastCachedSeconds = TimeRemaining.Seconds;
                    TimerSecondsChangedTick.InvokeIfNotNull(this);
                }
            }
            else
            {
                TimerRanOutInternal();
            }
        }

        private void TimerRanOutInternal()
        {
            // Reset runs before the events, so subscribers and TimerRanOut already see a stopped
            // timer and may call Start again.
            Reset();

            OnTimerExpired();
            TimerRanOut();
        }
        #endregion

        #region Event Helpers

        protected void OnTimerExpired()
        {
            TimerExpired.InvokeIfNotNull(this);
        }
        #endregion

        #region Virtuals

        /// <summary>
        ///   Sub-classes can override this to do something after the timer runs out.
        /// </summary>
        protected virtual void TimerRanOut()
        {
        }

        #endregion

        #region Reset

        /// <summary>
        ///   Stops the timer and resets the time remaining.
        /// </summary>
        internal void Reset()
        {
            // Clears the update registration and zeroes TimeRemaining; IsRunning then stays false
            // until the next Start with time left.
            DomainEvents.UnregisterDomainEventHandler(this);
            TimeRemaining = TimeSpan.Zero;
        }

        #endregion
    }
}
