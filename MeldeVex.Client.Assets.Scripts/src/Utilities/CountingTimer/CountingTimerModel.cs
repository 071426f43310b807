/*
 * Base for timers driven by the game loop's update event. Subclasses implement UpdateTimer, which
 * receives each frame's delta time while the timer is started and neither frozen nor paused. Start
 * registers the instance with DomainEvents, and Stop or Dispose unregisters it.
 * CountingTimerManager is told of the timer in the constructor and again in Dispose. Subclasses
 * raise TickHandler through UpdateHandler.
 */
using System;

using GameLoopDispatcher = MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher;

using TorneVik.Client.Services;
using TorneVik.Common;


namespace MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer
{
    public abstract class CountingTimerModel : IDisposable, IDomainEventHandler,
        IDomainEventHandler<GameLoopDispatcher.UpdateEvent>
    {
        #region Virtuals

        /// <summary>
        /// Called once per update event with that frame's delta time; the subclass decides how Time
        /// changes.
        /// </summary>
        protected abstract void UpdateTimer(float deltaTime);

        #endregion

        #region Constructors

        protected CountingTimerModel()
        {
            // Runs before the subclass constructor body, so the manager receives the instance
            // before the subclass has set up its own state.
            Singleton<CountingTimerManager>.Instance.TimerCreated(this);
        }

        #endregion

        #region Events

        internal event EventHandler TickHandler;

        #endregion

        #region Properties

        public bool IsStarted { get; set; }

        /// <summary>
        /// Freezing and pausing both make Handle skip updates, but Start clears only the pause
        /// flag, so a frozen timer stays frozen after Start.
        /// </summary>
        protected bool IsFrozen { get; set; }

        public bool IsPaused { get; private set; }

        public float Time { get; set; }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (IsStarted)
            {
                IsStarted = false;
                DomainEvents.UnregisterDomainEventHandler(this);
            }

            // Reported whether or not the timer was started, so every Dispose call reaches the
            // manager.
            Singleton<CountingTimerManager>.Instance.TimerDisposed(this);
        }

        #endregion

        #region Basic Timer Methods

        /// <summary>
        ///   Starts the CountingTimer.
        /// </summary>
        public virtual void Start()
        {
            // A paused timer is unpaused first, so Start resumes it even when it is already
            // registered and the early return below is taken.
            if (IsPaused)
            {
                UnpauseTimer();
            }

            if (IsStarted)
            {
                return;
            }
            IsStarted = true;

            DomainEvents.RegisterDomainEventHandler(this);
        }

        /// <summary>
        ///   Stops the CountingTimer.
        /// </summary>
        public virtual void Stop()
        {
            if (!IsStarted)
            {
                return;
            }

            // Stop clears the accumulated Time, unlike pausing, which keeps it.
            Time = 0;
            IsStarted = false;

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        #endregion

        #region IDomainEventHandler

        public void Handle(GameLoopDispatcher.UpdateEvent evt)
        {
            // Registration stays in place while frozen or paused; those frames are skipped, so no
            // delta time accumulates for them.
            if (!IsStarted || IsFrozen || IsPaused)
            {
                return;
            }

            UpdateTimer(evt.DeltaTime);
        }

        protected void UpdateHandler()
        {
            if (TickHandler != null)
            {
                TickHandler(this, null);
            }
        }

        #endregion

        #region Freeze/Unfreeze and Pause/Unpause

        internal void FreezeTimer()
        {
            IsFrozen = true;
        }

        internal void UnfreezeTimer()
        {
            IsFrozen = false;
        }

        internal void PauseTimer()
        {
            IsPaused = true;
        }

        internal void UnpauseTimer()
        {
            IsPaused = false;
        }

        #endregion
    }
}
