/*
 * Popup view that ignores the hardware back button and flies one transfer particle, given no
 * explicit start point, to a target's position, calling the supplied callback when the flight
 * ends.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationTransferParticlePopupView : View
    {
        [SerializeField]
        private SpecialDestinationTransferParticle _transferParticlePrefab;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        internal virtual void ShootParticle(Transform target, Action onTransferParticleFinished)
        {
            // With no prefab assigned, the callback runs at once, so whatever waits on the
            // transfer is still notified.
            if (_transferParticlePrefab == null)
            {
                onTransferParticleFinished.SafeCall();
                return;
            }
            SpecialDestinationTransferParticle transferParticle = _transferParticlePrefab.InstantiateThis<SpecialDestinationTransferParticle>();
            // Parents the new particle under this popup's transform.
            transferParticle.gameObject.InitTransform(base.transform);

            transferParticle.AnimateParticle(from: null, to: target.position, onFinished: onTransferParticleFinished);
        }
    }
}
