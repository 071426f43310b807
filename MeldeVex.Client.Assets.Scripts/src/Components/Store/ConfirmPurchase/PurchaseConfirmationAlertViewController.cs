/*
 * Drives the purchase-success alert. Init stores a dismissal callback and plays the success sound.
 * When the view appears, the controller listens for the dismiss button and plays a second audio
 * clip, then stops listening before the view disappears. A dismissal only calls the stored
 * callback; closing the view is left to that callback.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Utilities;
using AudioClipName = MeldeVex.Client.Assets.Scripts.Constants.AudioClipName;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase
{
    public class PurchaseConfirmationAlertViewController : ViewManagement.ViewController
    {
        private Action ViewDismissed { get; set; }

        /// <summary>
        /// Call before showing the view; otherwise a dismissal has no callback to run.
        /// </summary>
        public void Init(Action onViewDismissed)
        {
            ViewDismissed = onViewDismissed;

            AudioManager.Instance.PlaySound(AudioClipName.Effects.IapSuccess);
        }

        #region ViewController

        protected override void ViewDidLoad()
        {
            // Adds the controller panel when the view loads, before it first appears.
            AddViewControllerPanel(10000, true);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<PurchaseConfirmationAlertView>();
            view.DismissButtonClickedEvent += DismissButtonClickedEventHandler;

            PatAudioManager.Instance.PlayAudio(PatAudioClip.IAP.General);
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PurchaseConfirmationAlertView>();
            view.DismissButtonClickedEvent -= DismissButtonClickedEventHandler;
        }

        #endregion

        private void DismissButtonClickedEventHandler(object sender, EventArgs eventArgs)
        {
            // SafeCall is used because ViewDismissed stays unset if Init was never called.
            ViewDismissed.SafeCall();
        }
    }
}
