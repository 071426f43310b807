/*
 * Base view for reward animations, holding the inspector-set particle prefab and the delay values
 * the controller reads. Subclasses set ParticleStartPosition, and ShootParticle then spawns one
 * prefab copy per reward, flies it toward the target and calls back when it lands.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public abstract class RewardView : View
    {
        [SerializeField]
        protected RewardCommodityTransferParticle _transferParticlePrefab;
        /// <summary>
        /// Pause after each particle when positive; RewardViewController skips the wait entirely
        /// when this is zero or negative.
        /// </summary>
        [SerializeField]
        protected float _delayBetweenItemAnimations;
        [SerializeField]
        protected float _delayForMissingTransferParticle;
        /// <summary>
        /// Lower bound for the shortened delay used when the controller reduces delays; even then
        /// the first particle still waits the full delay.
        /// </summary>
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

        internal float MinimumDelayBetweenItemAnimations
        {
            get { return _minimumDelayBetweenAnimations; }
        }

        /// <summary>
        /// Flies the reward's icon from ParticleStartPosition, which the subclass sets first, to
        /// target. Without a prefab nothing flies, and the callback runs after the delay kept for
        /// that case, so the reward sequence keeps its pace.
        /// </summary>
        internal virtual void ShootParticle(WheelCommodity item, int rewardIndex, Vector3 target, Action onTransferParticleFinished)
        {
            if (_transferParticlePrefab == null)
            {
                this.WaitAndCallback(_delayForMissingTransferParticle, onTransferParticleFinished);
                return;
            }

            // Every call creates a new particle instance and sets it up against this view's
            // transform before it animates.
            var transferParticle = _transferParticlePrefab.InstantiateThis();
            transferParticle.gameObject.InitTransform(transform);
            transferParticle.AnimateIcon(item, ParticleStartPosition, target, 0f, onTransferParticleFinished);
        }
    }
}
