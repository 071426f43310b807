/*
 * A singleton that owns crafting views which outlive a single prize plan card: the ingredients
 * collection screen and the reward sequence that follows a redeem. PlayRewardAnimation adds an
 * input blocker, runs the caller's letter animation, then a reward moment, and then removes the
 * blocker and calls onComplete. The two view controller properties are its only state. Null means
 * that view is not shown, so repeated open, close and blocking calls have no extra effect.
 */
using JetBrains.Annotations;
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanViewManager : Singleton<CraftingPrizePlanViewManager>
    {
        /// <summary>
        /// Non-null exactly while the ingredients collection view has been added through
        /// OpenIngredientsCollectionView.
        /// </summary>
        private IngredientsCollectionViewController IngredientsCollectionVC { get; set; }
        private Transitions.InputBlockerViewController InputBlockerVC { get; set; }

        #region Public Methods

        public void OpenIngredientsCollectionView()
        {
            // A second open while the view is shown does nothing, so analytics records one screen
            // open per actual open.
            if (IngredientsCollectionVC == null)
            {
                IngredientsCollectionVC = ViewControllerExtensions.InstantiateUiViewController<IngredientsCollectionViewController>();
                // The close method is passed in so the view can close itself and clear this
                // property.
                IngredientsCollectionVC.Init(CloseIngredientsCollectionView);
                ViewManager.Instance.AddViewController(IngredientsCollectionVC);
                AnalyticsService.Instance.TrackCraftScreenOpen(Components.Analytics.AnalyticModels.CraftingContext.Inventory, CraftingConstants.CraftingTabCategory.PrizePlans.ToString());
            }
        }

        public void CloseIngredientsCollectionView()
        {
            if (IngredientsCollectionVC != null)
            {
                ViewManager.Instance.RemoveViewController(IngredientsCollectionVC);
                IngredientsCollectionVC = null;
            }
        }

        public void PlayRewardAnimation(PrizePlanDto prizePlan, Action<Action> playLetterAnimations, Action onComplete = null)
        {
            SetInputBlockingEnabled(true);
            // The letter animation must invoke the callback it receives. Otherwise the reward
            // moment never starts and the input blocker is never removed.
            playLetterAnimations(() =>
            {
                PlayRewardMoment(prizePlan, () =>
                {
                    SetInputBlockingEnabled(false);
                    CoEx.SafeCall(onComplete);
                });
            });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the quick frame summary only when all three hold: the plan is a VanityFrame, the
        /// recipe has a vanity-frame reward adjustment, and the inventory resolves that key to a
        /// VanityFrame. Any failure falls through to the full reward moment.
        /// </summary>
        private void PlayRewardMoment([NotNull]PrizePlanDto prizePlan, Action onComplete = null)
        {
            // If the Prize plan is a frame, use the quick reward version
            if (prizePlan.Type == PrizePlanType.VanityFrame)
            {
                var frameRewardDto = prizePlan.Recipe.Rewards.Adjustments.FirstOrDefault(item => item.CommodityKey.IsCommodityKeyVanityFrame());
                if (frameRewardDto != null)
                {
                    var frameCommodity = InventoryService.Instance.FindCommodity(frameRewardDto.CommodityKey) as Models.Commodities.VanityFrame;
                    if (frameCommodity != null)
                    {
                        RewardMomentManager.Instance.ShowFrameQuickRewardSummary(frameCommodity);
                        // The quick summary completes at once here; it is not awaited.
                        CoEx.SafeCall(onComplete);
                        return;
                    }
                }
            }

            // Otherwise, use the regular reward moment version
            var rewardMomentViewController = ViewControllerExtensions.InstantiateUiViewController<CraftingRewardMomentViewController>();
            rewardMomentViewController.Init(prizePlan);

            // The reward moment controller is removed when its completion callback fires, and only
            // then does onComplete run.
            ViewManager.Instance.AddViewController(rewardMomentViewController, () =>
            {
                ViewManager.Instance.RemoveViewController(rewardMomentViewController);
                CoEx.SafeCall(onComplete);
            });
        }

        private void SetInputBlockingEnabled(bool isBlocked)
        {
            // Each branch only changes state, so repeated calls with the same value leave the
            // single blocker alone.
            if(isBlocked && InputBlockerVC == null)
            {
                InputBlockerVC = ViewControllerExtensions.InstantiateUiViewController<Transitions.InputBlockerViewController>();
                ViewManager.Instance.AddViewController(InputBlockerVC);
            }
            else if(!isBlocked && InputBlockerVC != null)
            {
                ViewManager.Instance.RemoveViewController(InputBlockerVC);
                InputBlockerVC = null;
            }
        }

        #endregion
    }
}
