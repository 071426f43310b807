/*
 * Shows a loading message with an animated trailing ellipsis and can cover input with a blocking
 * object. Init must run first: it parents the view under the given panel, sets its depth and
 * chooses between the fast intro clip and the normal intro. The intro then starts a coroutine that
 * keeps cycling the ellipsis for as long as the object runs.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.ActivityIndicator
{
    using System.Collections;

    using UnityEngine;

    public class ActivityIndicatorView : View
    {
        [SerializeField]
        private UILabel _messageLabel;

        [SerializeField]
        private UILabel _ellipsisLabel;

        [SerializeField]
        private GameObject _blockInputObject;

        [SerializeField]
        private Transform _loadingParent;

        [SerializeField]
        private UIAnimation _normalIntro;

        [SerializeField]
        private AnimationClip _fastIntro;

        private string _message;

        private bool ShowImmediately { get; set; }

        internal Transform LoadingParent
        {
            get
            {
                return this._loadingParent;
            }
        }

        public void Init(UIPanel basePanel, bool showImmediately = false)
        {
            this.transform.parent = basePanel.transform;
            this.BaseDepth = UISettings.BaseDepths.ActivityIndicatorDepth;
            this.ShowImmediately = showImmediately;
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Absorb;
            }
        }

        internal string Message
        {
            set
            {
                // Literal backslash-n pairs in the text become real line breaks, so a message
                // typed as Saving\nData shows on two lines.
                this._message = value.Replace("\\n", "\n");
                this._messageLabel.text = this._message;
            }
        }

        internal void BlockInput(bool block)
        {
            this._blockInputObject.SetActive(block);
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            // The fast path plays the fast clip through the normal intro's animation component and
            // then idles; without a fast clip the intro is skipped entirely.
            if (ShowImmediately)
            {
                if (_fastIntro != null)
                {
                    _normalIntro.PlayAnimation(_fastIntro, () =>
                    {
                        _normalIntro.PlayIdle();
                        onComplete.Invoke();
                    });
                }
                else
                {
                    onComplete.Invoke();
                }
            }
            else if (this._normalIntro != null)
            {
                this._normalIntro.PlayIntroAndLoopIdle(onComplete);
            }
            else
            {
                onComplete.Invoke();
            }

            // Started after whichever intro branch ran, including the ones that skip the intro.
            StartCoroutine(this.Co_AnimateEllipsis());
        }

        private IEnumerator Co_AnimateEllipsis()
        {
            float timer = 0;
            while (true)
            {
                string msgStr = ".";
                const float step = 1f / 3;
                float checkStep = step;
                // Adds one dot per third of a second elapsed: timer 0 gives one dot, 0.4 gives two
                // and 0.7 gives three.
                while (checkStep <= timer)
                {
                    msgStr = msgStr + ".";
                    checkStep = checkStep + step;
                }
                this._ellipsisLabel.text = msgStr;
                timer = timer + Time.deltaTime;
                // Wrapping at one second keeps the count between one and three dots.
                if (timer >= 1)
                {
                    timer = 0;
                }
                yield return null;
            }
        }
    }
}
