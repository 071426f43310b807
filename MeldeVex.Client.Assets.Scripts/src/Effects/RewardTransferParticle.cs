/*
 * A transfer particle that, on Awake, sets its required UIPanel to the fixed reward particle
 * depth.
 */
using UnityEngine;
using MeldeVex.Common;

namespace  MeldeVex.Client.Assets.Scripts.Effects
{
    public class RewardTransferParticle : GenericTransferParticle
    {
        protected virtual void Awake()
        {
            UIPanel p = GetComponent<UIPanel>();
            WoFDebug.Assert(p != null, "UIPanel not found");
            p.depth = Constants.UISettings.BaseDepths.RewardSummaryDepths.RewardParticlePanelDepth;
        }
    }
}
