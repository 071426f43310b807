/*
 * Reward view for quick rewards that ignores the hardware back button and takes the point its
 * transfer particles fly from.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class QuickRewardView : RewardView
    {
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return View.HardwareBackButtonSupport.Ignore; }
        }

        internal void Init(Vector3 particleStartPosition)
        {
            ParticleStartPosition = particleStartPosition;
        }
    }
}
