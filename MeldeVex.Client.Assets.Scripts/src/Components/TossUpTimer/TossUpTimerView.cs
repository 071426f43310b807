/*
 * Shows the toss-up elapsed time as minutes and seconds. The intro animation is followed by an
 * idle loop, and the outro passes its completion straight through.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TossUpTimer
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Effects;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class TossUpTimerView : View
    {
        [SerializeField] private UILabel _timeLabel;
        [SerializeField] private UISprite _timeBG;
        [SerializeField] private UIAnimation _anim;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        protected override void OnAwake()
        {
            this.BaseDepth = 30;
        }

        public void SetTime(float time)
        {
            // Time is rounded to whole seconds first: 65.6 becomes 66 and shows as "1:06".
            // TimeSpan.Minutes holds only 0 to 59, so 3661 seconds shows as "1:01".
            TimeSpan timeSpan = TimeSpan.FromSeconds(Mathf.RoundToInt(time));
            string formattedTime = string.Format("{0:D1}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
            this._timeLabel.text = formattedTime;
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            this._anim.PlayIntro(() =>
            {
                // The caller is told the intro is done before the idle loop begins.
                onComplete();
                this._anim.PlayIdle();
            });
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            this._anim.PlayOutro(onComplete);
        }
    }
}
