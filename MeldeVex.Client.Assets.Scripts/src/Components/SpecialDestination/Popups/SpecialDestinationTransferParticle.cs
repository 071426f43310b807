/*
 * Exposes the inherited AnimateIcon animation as a public method, forwarding the optional start
 * point, the target and the completion callback unchanged.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationTransferParticle : GenericTransferParticle
    {
        public void AnimateParticle(UnityEngine.Vector3? from, UnityEngine.Vector3 to, Action onFinished = null)
        {
            AnimateIcon(from, to, onFinished);
        }
    }
}
