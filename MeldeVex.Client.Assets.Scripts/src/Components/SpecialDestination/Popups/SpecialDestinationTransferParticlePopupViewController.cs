/*
 * Shows the transfer particle popup for a target given to Init, and hands the stored OnDismiss
 * callback to the particle so that it runs when the flight finishes.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationTransferParticlePopupViewController : ViewController
    {
        #region properties
        private Transform Target
        {
            get;
            set;
        }

        private Action OnDismiss
        {
            get;
            set;
        }

        #endregion

        #region logic
        /// <summary>
        /// Must be called before the view appears; otherwise Target is still null and the popup
        /// only calls OnDismiss.
        /// </summary>
        public void Init(Transform target, Action onDismiss)
        {
            Target = target;
            OnDismiss = onDismiss;
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(901);
        }

        protected override void ViewDidAppear()
        {
            if (Target != null)
            {
                SpecialDestinationTransferParticlePopupView view = GetView<SpecialDestinationTransferParticlePopupView>();
                view.ShootParticle(Target, OnDismiss);
            }
            else
            {
                // Without a target there is nothing to fly toward, so OnDismiss runs immediately
                // and the caller's flow still continues.
                OnDismiss.SafeCall();
            }
        }
        #endregion
    }
}
