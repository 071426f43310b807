/*
 * Reward view for pack purchases: it exposes its animatic collection as the skippable intro and
 * outro, can move its background onto a given panel depth, and launches every transfer particle
 * from one fixed spawn point.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using Cymetec = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using UISettings = MeldeVex.Client.Assets.Scripts.Constants.UISettings;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class PackPurchaseRewardView : RewardView
    {
        #region Inspector Properties
        
        [UnityEngine.SerializeField] AnimaticCollection _animaticCollection;
        
        [UnityEngine.SerializeField] UnityEngine.Transform _prizesSpawnPoint;
        [UnityEngine.SerializeField] UIWidget _background;
        #endregion
        #region Public Properties

        // Skippables
        public override ISkippableIntroOutro IntroOutroAnimation 
        { 
            get 
            {
                return _animaticCollection;
            } 
        }
        
        #endregion
        #region Internal Methods

        internal void Init(int? backgroundPanelDepth = null)
        {
            // Nothing changes when no depth is given or no background is assigned.
            if (backgroundPanelDepth.HasValue && _background != null) {
                _background.InsertParentPanel(backgroundPanelDepth.Value);
            }
        }
        
        #endregion
        #region Internal Methods (RewardView)

        internal override void ShootParticle(WheelCommodity item, int rewardIndex, UnityEngine.Vector3 target, Action onTransferParticleFinished)
        {
            // rewardIndex does not affect the start position, so all particles leave from the same
            // point.
            ParticleStartPosition = _prizesSpawnPoint.transform.position;
            
            // cached item position used as SpawnPoint while transfering
            base.ShootParticle(item, rewardIndex, target, onTransferParticleFinished);
        }
        
        #endregion
    }
}
