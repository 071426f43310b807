/*
 * Plays a popup's intro and blocks its button clicks until the intro ends. PlayIntroAnimations
 * turns input off, plays the intro, then the idle animation, and then turns input on and calls the
 * completion callback. Buttons set up through SafeSetButtonCallback send their clicks through
 * OnButtonClick, which checks that flag and whether the popup is visible.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Popup
{
    using System;
    using Effects;
    using Extensions.NGUIExtensions;
    using ViewManagement;

    public class PopupScreenView : View
    {
        [UnityEngine.SerializeField]
        private MultiAnimation _multiAnimation;

        public PopupScreenView()
            : base()
        {
        }

        protected bool AllowButtonInput { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse 
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// Button input is blocked until the intro finishes. With no animation set, it is allowed
        /// at once.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete)
        {
            // Input is turned off first, so clicks that arrive while the intro plays are dropped
            // by OnButtonClick.
            AllowButtonInput = false;

            if (_multiAnimation != null)
            {
                _multiAnimation.PlayIntro(() =>
                {
                    // Idle starts before input is turned on and before onComplete runs, so the
                    // callback sees a popup that is idling and taking input.
                    _multiAnimation.PlayIdle();
                    AllowButtonInput = true;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            }
            else
            {
                AllowButtonInput = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        protected void SetDepth(int depth)
        {
            BasePanelDepth = depth;
        }

        public virtual void SafeSetButtonCallback(UIButton button, Action onClick)
        {
            // The callback is wrapped rather than registered directly, so each click passes the
            // checks in OnButtonClick.
            button.RegisterOnClickDelegateIfButtonNotNull(() => OnButtonClick(onClick));
        }

        /// <summary>
        /// Clicks are dropped while hidden, during the intro, or when the callback is null.
        /// </summary>
        protected virtual void OnButtonClick(Action onClick)
        {
            if (IsVisible && AllowButtonInput && onClick != null)
            {
                onClick();
            }
        }
    }
}
