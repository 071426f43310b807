/*
 * Renders the countdown as a whole-second label and a fill bar scaled to the remaining fraction of
 * the total. SetTime updates both on each tick. The first time the time reaches TimeToGoRed, it
 * tints the bar and text red and starts the optional urgent animation. That state latches until
 * ResetTimerEffects restores the normal tint and label scale and stops the animation.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionTimer
{
    using UnityEngine;
    
    public class ActionTimerView : View
    {
        /// <summary>
        /// Full fill amount for the bar sprite; fill values are scaled against it.
        /// </summary>
        private const int MaxTimerSize = 1;

        [SerializeField]
        private UILabel _timeLabel;

        [SerializeField] 
        private UISprite _timerSprite;
        
        [SerializeField] 
        private UIAnimation _urgentAnimation;
        
        [SerializeField]
        private Color RedTint = Color.red;
        
        [SerializeField]
        private Color NormalTint = new Color(0, 1, 0.17f);
        
        private UIAnimation Animation
        {
            get
            {
                return GetComponent<UIAnimation>();
            }
        }

        /// <summary>
        /// Fill amount recorded on awake as the full-bar reference for SetTime.
        /// </summary>
        private float MaxScaledTimerSpriteWidth { get; set; }

        public float TimeToGoRed { get; set; }
        /// <summary>
        /// Latch that keeps the red switch and urgent animation from retriggering on every later
        /// tick.
        /// </summary>
        private bool GoneRed { get; set; }
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        protected override void OnAwake()
        {
            this._timerSprite.fillAmount = MaxTimerSize;
            this.MaxScaledTimerSpriteWidth = this._timerSprite.fillAmount;
            this.BaseDepth = UISettings.BaseDepths.ShowDepths.ActionTimerDepth;
            this.ResetTimerEffects();
        }

        internal void StopBarFX()
        {
            this.StopUrgentAnimation();
        }

        internal void ResetTimerEffects()
        {
            this.GoneRed = false;
            this._timeLabel.transform.localScale = Vector3.one;
            this.ConfigureColors(this.NormalTint, Color.white);
            this.StopUrgentAnimation();
        }

        private void StopUrgentAnimation()
        {
            if (this._urgentAnimation != null && this._urgentAnimation.IsPlaying)
            {
                this._urgentAnimation.Stop();
                // Scale is restored only when the animation was actually playing and got stopped.
                this._urgentAnimation.transform.localScale = Vector3.one;
            }
        }

        public int SetTime(float time, float timeTotal)
        {
            // Example: time 2.3 shows "3" and returns 3; time -0.5 is clamped and shows "0".
            var clampedTime = Mathf.Clamp(time, 0, float.MaxValue);
            var timeToDisplay = Math.Ceiling(clampedTime);
            this._timeLabel.text = timeToDisplay.ToString();
            var barFillRatio = 0.0f;
            // A zero or negative total leaves the bar empty rather than dividing by it; for
            // example, time 2.3 of a total of 10 gives a 0.23 fill.
            if (timeTotal > 0f)
            {
                barFillRatio = Mathf.Clamp01(time / timeTotal);
            }
            var barWidth = barFillRatio * this.MaxScaledTimerSpriteWidth;
            this._timerSprite.fillAmount = barWidth;
            // Compares the raw time, not the rounded one. With a threshold of 3 the switch happens
            // at 3.0, while the label already shows 3 for any time above 2.
            if (!this.GoneRed && time <= this.TimeToGoRed)
            {
                this.GoneRed = true;
                this.ConfigureColors(this.RedTint, this.RedTint);
                if (this._urgentAnimation != null)
                {
                    this._urgentAnimation.PlayIntroAndLoopIdle(null);
                }
            }
            return (int)timeToDisplay;
        }

        private void ConfigureColors(Color color, Color textColor)
        {
            this._timerSprite.color = color;
            this._timeLabel.color = textColor;
        }

        public override ISkippableIntroOutro IntroOutroAnimation { get
        {
            return this.Animation;
        }}
    }
}
