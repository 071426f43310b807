/*
 * Plays a level-up animation by handing the completion callback straight to one serialized
 * SingleAnimation.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class LevelUpEffect : MonoBehaviour
    {
        #region Serialized public fields

        [SerializeField]
        private SingleAnimation _singleAnimation;

        #endregion

        public void AnimateLevelUp(Action onComplete)
        {
            _singleAnimation.Play(onComplete);
        }
    }
}
