/*
 * Drives a count-up timer from the show state and shows its time on the toss-up timer view. Solve
 * states pause the timer, other states except None start or resume it and show the view, and None
 * hides the view and stops the timer. Each tick updates the label only while the timer is started
 * and not paused.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TossUpTimer
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Enums;
    using MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class TossUpTimerViewController : ViewController
    {
        internal float TimerModelTime { get { return this.TimerModel.Time; } }
        private CountUpTimerModel TimerModel { get; set; }

        protected override void ViewDidLoad()
        {
            // The model is created at load time, so it exists before ViewWillAppear subscribes to
            // its ticks.
            this.TimerModel = new CountUpTimerModel();
        }

        protected override void ViewWillAppear()
        {
            this.TimerModel.TickHandler += this.TickHandler;
        }

        protected override void ViewWillDisappear()
        {
            this.TimerModel.TickHandler -= this.TickHandler;
        }

        private void TickHandler(object sender, EventArgs args)
        {
            // While paused, ticks are ignored, so the label keeps the last time it showed.
            if (this.TimerModel.IsPaused)
            {
                return;
            }

            float elapsedSeconds = this.TimerModel.Time;
            if (this.TimerModel.IsStarted)
            {
                this.GetView<TossUpTimerView>().SetTime(elapsedSeconds);
            }
        }

        /// <summary>
        /// A solve state only pauses the timer and does not stop it. Any later non-None state
        /// resumes it; Start is skipped once started.
        /// </summary>
        public void StateChanged(ShowState state)
        {
            if (state == ShowState.Solve || state == ShowState.BotSolving)
            {
                // A solve state before the timer has started leaves IsPaused unchanged.
                if (this.TimerModel.IsStarted)
                {
                    this.TimerModel.IsPaused = true;
                }
            }
            else if (state != ShowState.None)
            {
                this.TimerModel.IsPaused = false;
                if (!this.TimerModel.IsStarted)
                {
                    this.TimerModel.Start();
                    this.SetViewIsVisible(true);
                }
            }
            else
            {
                this.SetViewIsVisible(false);
                this.TimerModel.Stop();
            }
        }
    }
}
