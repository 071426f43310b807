/*
 * Counts Time down from the length given to Start, and once it drops below zero stops and raises
 * the expired event. Below AlertThreshold it raises the about-to-run-out event once per Start and
 * the running-out event at most once per second of timer time.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer
{
    public sealed class CountDownTimerModel : CountingTimerModel
    {
        private const float TimerIsRunningOutEventInterval = 1;

        internal event EventHandler CountDownTimerExpired;
        internal event EventHandler CountDownTimerAboutToRunOut;
        internal event EventHandler CountDownTimerIsRunningOut;

        public float TimeTotal
        {
            get;
            set;
        }

        public float AlertThreshold
        {
            get;
            set;
        }

        private bool AlreadyAlerted
        {
            get;
            set;
        }

        private float LastAlertTime
        {
            get;
            set;
        }

        public CountDownTimerModel()
        {
            Stop();
        }

        public void Start(float length, float alertThreshold = 0)
        {
            // TimeTotal keeps the starting length, and LastAlertTime starts at that length too.
            Time = length;
            TimeTotal = length;
            AlertThreshold = alertThreshold;
            AlreadyAlerted = false;
            LastAlertTime = Time;
            Start();
        }

        protected override void UpdateTimer(float deltaTime)
        {
            Time -= deltaTime;
            if (Time < 0)
            {
                Stop();
                CountDownTimerExpired.InvokeIfNotNull(this);
            }
            else
            {
                UpdateHandler();
            }
            // This check also runs on the expiring tick, so with the default threshold 0 the
            // about-to-run-out event fires right after expiry.
            if (Time < AlertThreshold)
            {
                if (!AlreadyAlerted)
                {
                    AlreadyAlerted = true;
                    CountDownTimerAboutToRunOut.InvokeIfNotNull(this);
                }
                // With length 10 and threshold 5, LastAlertTime starts at 10, so the first tick
                // below 5 raises this event too; it fires next once Time is a full second lower.
                if (LastAlertTime - Time >= TimerIsRunningOutEventInterval)
                {
                    LastAlertTime = Time;
                    CountDownTimerIsRunningOut.InvokeIfNotNull(this);
                }
            }
        }
    }
}
