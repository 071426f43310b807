using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    /// <summary>
    /// Holds the serialized timing values for reward particle animations. The back button is
    /// ignored during them.
    /// </summary>
    public abstract class RewardView : View
    {
        [SerializeField]
        protected RewardCommodityTransferParticle _transferParticlePrefab;
        [SerializeField]
        protected float _delayBetweenItemAnimations;
        [SerializeField]
        protected float _delayForMissingTransferParticle;
        [SerializeField]
        protected float _minimumDelayBetweenAnimations;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        protected Vector3 ParticleStartPosition { get; set; }

        internal float DelayBetweenItemAnimations
        {
            get { return _delayBetweenItemAnimations; }
        }

        /// <summary>
        /// Lower bound that the reduced delay moves towards. It should not exceed
        /// DelayBetweenItemAnimations.
        /// </summary>
        internal float MinimumDelayBetweenItemAnimations
        {
            get { return _minimumDelayBetweenAnimations; }
        }
    }
}
