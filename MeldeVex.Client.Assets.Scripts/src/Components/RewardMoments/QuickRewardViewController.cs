/*
 * Plays a reward animation from a given point and then removes itself. AnimateRewards sorts the
 * prizes, hands the start point to the already loaded QuickRewardView and runs the base animation.
 * When that finishes it asks ViewManager to remove this controller, passing the caller's callback
 * along.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class QuickRewardViewController : RewardViewController
    {
        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(Components.PlayerHeader.HeaderConfig.CollapsedAll());
        }

        public override bool ShowTransferParticles
        {
            get // It is always true cause the point on show this is to animate
            {
                return true;
            }
            set
            {
                // Assignments only log an error; the getter keeps returning true, so the particle
                // phase of the animation always runs.
                WoFDebug.LogError("Don't set this! Quick rewarding's whole purpose is showing transfer particles", null);
            }
        }

        /// <summary>
        /// Overloads the base AnimateRewards; the inner call with a lambda and a bool resolves to
        /// the base method, not back to this one.
        /// </summary>
        public void AnimateRewards(List<Prize> prizes, Vector3 rewardStartPosition, Action onComplete, bool suppressAdjustInventoryLocally = false, bool reduceAnimationDelay = false)
        {
            Init(prizes);
            SuppressAdjustInventoryLocally = suppressAdjustInventoryLocally;
            var view = GetView<QuickRewardView>();
            WoFDebug.Assert(view != null, "Why are you here if the view hasn't been loaded yet?");
            view.Init(rewardStartPosition);
            AnimateRewards(() =>
            {
                ViewManager.Instance.RemoveViewController(this, onComplete);
            }, reduceAnimationDelay);
        }

    }
}
