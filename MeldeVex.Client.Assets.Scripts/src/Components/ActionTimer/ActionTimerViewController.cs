/*
 * Owns a countdown timer model and keeps the action timer view in step with it. Each tick redraws
 * the view and records the displayed whole seconds. The about-to-run-out and running-out signals
 * are re-raised as this controller's events, and running out also plays an audience countdown clip
 * picked by that second count. Expiry draws the final value, stops the bar effects, plays the
 * out-of-time sound and raises ActionTimerExpiredEvent. The model is created and subscribed in
 * ViewDidLoad, so the other methods need the view to have loaded first.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionTimer
{
    public class ActionTimerViewController : ViewController
    {
        public event EventHandler CountDownTimerAboutToRunOut;
        public event EventHandler CountDownTimerIsRunningOut;
        
        private CountDownTimerModel TimerModel { get; set; }
        /// <summary>
        /// Whole seconds last shown on the view, as returned by SetTime; used to choose the
        /// countdown clip.
        /// </summary>
        private int CurrentTime { get; set; }

        protected override void ViewDidLoad()
        {
            this.TimerModel = new CountDownTimerModel();
            this.TimerModel.TickHandler += this.TickHandler;
            this.TimerModel.CountDownTimerExpired += CountDownTimerExpiredHandler;
            this.TimerModel.CountDownTimerAboutToRunOut += CountDownTimerAboutToRunOutHandler;
            this.TimerModel.CountDownTimerIsRunningOut += CountDownTimerIsRunningOutHandler;
        }

        protected override void OnDispose()
        {
            this.TimerModel.TickHandler -= this.TickHandler;
            this.TimerModel.CountDownTimerExpired -= CountDownTimerExpiredHandler;
            this.TimerModel.CountDownTimerAboutToRunOut -= CountDownTimerAboutToRunOutHandler;
            this.TimerModel.CountDownTimerIsRunningOut -= CountDownTimerIsRunningOutHandler;
            StopTimer();
        }

        public void StartTimer(float timeRemaining, float alertThreshold = 0f, bool forceReset = false)
        {
            // A paused timer is resumed even when this call does not restart it.
            if (TimerModel.IsPaused)
            {
                TimerModel.UnpauseTimer();
            }

            // A running timer keeps its time unless forceReset is set, so repeated calls with new
            // values only unpause. A restart sets the red threshold, resets the effects and draws
            // a full bar before the model starts.
            if (!this.TimerModel.IsStarted || forceReset)
            {
                var view = this.GetView<ActionTimerView>();
                view.TimeToGoRed = alertThreshold;
                view.ResetTimerEffects();
                view.SetTime(timeRemaining, timeRemaining);
                this.TimerModel.Start(timeRemaining, alertThreshold);
            }
        }
        

        public void StopTimer()
        {
            if (this.TimerModel.IsStarted)
            {
                this.TimerModel.Stop();
            }
        }

        public void PauseTimer()
        {
            TimerModel.PauseTimer();
        }

        public void UnpauseTimer()
        {
            TimerModel.UnpauseTimer();
        }

        private void TickHandler(object sender, EventArgs args)
        {
            this.UpdateDisplay();
        }

        private void CountDownTimerAboutToRunOutHandler(object sender, EventArgs args)
        {
            this.CountDownTimerAboutToRunOut.InvokeIfNotNull(this);
        }

        private void CountDownTimerIsRunningOutHandler(object sender, EventArgs args)
        {
            this.CountDownTimerIsRunningOut.InvokeIfNotNull(this);
            var clip = GetNextCountdownClip();
            if (clip != null)
                Singleton<AudioManager>.Instance.PlaySound(clip);
        }

        private AudioClipReference GetNextCountdownClip()
        {
            var possibleClips = AudioClipName.Effects.AudienceCountdown;

            // Only seconds from 1 up to the clip count have a clip. For example, CurrentTime 3
            // plays the third clip (index 2), while 0 or more seconds than there are clips plays
            // nothing.
            if (CurrentTime > possibleClips.Length || CurrentTime <= 0)
                return null;

            return AudioClipName.Effects.AudienceCountdown[CurrentTime - 1];
        }

        private void CountDownTimerExpiredHandler(object sender, EventArgs args)
        {
            var view = this.GetView<ActionTimerView>();
            if (view != null)
            {
                // Redraws once more so the final value is on screen before the bar effects stop.
                this.UpdateDisplay();
                view.StopBarFX();
            }

            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.StandardOutOfTimeAlert);
            DomainEvents.Raise<ActionTimerExpiredEvent>(new ActionTimerExpiredEvent());
        }

        private void UpdateDisplay()
        {
            var view = this.GetView<ActionTimerView>();
            if (view != null)
            {
                // While the model is started, its remaining time is drawn. Otherwise 0 is drawn,
                // which shows 0 and empties the bar.
                if (this.TimerModel.IsStarted)
                {
                    CurrentTime = view.SetTime(this.TimerModel.Time, this.TimerModel.TimeTotal);
                }
                else
                {
                    CurrentTime = view.SetTime(0, this.TimerModel.TimeTotal);
                }
            }
        }
    }
}
