/*
 * Counts Time up from zero after each Start. Start and Stop change pause state through the
 * IsPaused setter, which hides the base property and calls PauseTimer or UnpauseTimer.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer
{
    public sealed class CountUpTimerModel : CountingTimerModel
    {
        public new bool IsPaused
        {
            get { return base.IsPaused; }
            set
            {
                if (value)
                {
                    PauseTimer();
                }
                else
                {
                    UnpauseTimer();
                }
            }
        }

        public CountUpTimerModel()
        {
            Stop();
        }


        public override void Start()
        {
            Time = 0;
            IsPaused = false;
            base.Start();
        }

        public override void Stop()
        {
            // Pauses before the base Stop, mirroring Start, which zeroes Time and unpauses before
            // the base Start.
            IsPaused = true;
            base.Stop();
        }

        protected override void UpdateTimer(float deltaTime)
        {
            Time += deltaTime;
            UpdateHandler();
        }
    }
}
