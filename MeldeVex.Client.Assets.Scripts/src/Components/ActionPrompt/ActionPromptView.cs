/*
 * Shows a single prompt message with at most one of two prize icons. Init hides the whole object
 * and both icons, and SetMessage and SetPrizeIconVisible fill in the content. The intro animation
 * settles into the idle loop before the caller's callback runs. The hardware back button is
 * ignored while the prompt is shown.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.ActionPrompt
{
    using Extensions;
    using Extensions.CymetecExtensions;

    using UnityEngine;

    public class ActionPromptView : View
    {
        [SerializeField]
        private UIAnimation _anim;

        [SerializeField]
        private UILabel _promptMessage;

        [SerializeField]
        private UISprite _commonPrizeIcon;

        [SerializeField]
        private UISprite _buffPrizeIcon;

        [SerializeField]
        private TypewriterEffect _typewriterEffect;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        protected override void OnAwake()
        {
            // Depth is fixed on awake so the prompt sorts at its configured layer before any
            // content is set.
            this.BaseDepth = UISettings.BaseDepths.ShowDepths.ActionPromptDepth;
        }

        public void Init()
        {
            // Starts fully hidden; the controller drives visibility from then on.
            this.gameObject.Deactivate();
            this._commonPrizeIcon.SafeDeactivate();
            this._buffPrizeIcon.SafeDeactivate();
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return this._anim;
            }
        }

        public override void PlayIntroAnimations(Action onComplete)
        {
            // The idle loop starts only once the intro finishes, and onComplete is handed to
            // SafeCall after that.
            this._anim.PlayIntro(() =>
                {
                    this._anim.PlayIdle();
                    onComplete.SafeCall();
                });
        }

        public void SetMessage(string promptMessage = "")
        {
            this._promptMessage.text = promptMessage;
        }

        public void SetPrizeIconVisible(Enums.Round.RoundPrizeType prizeType)
        {
            // Each icon is active only for its matching prize type, so None or any other type
            // hides both and at most one ever shows.
            this._commonPrizeIcon.SafeSetActive(prizeType == Enums.Round.RoundPrizeType.Common);
            this._buffPrizeIcon.SafeSetActive(prizeType == Enums.Round.RoundPrizeType.Buff);
        }
    }
}
