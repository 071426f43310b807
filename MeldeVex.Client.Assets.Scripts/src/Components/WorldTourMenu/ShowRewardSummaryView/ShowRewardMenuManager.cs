/*
 * Builds reward summary view controllers for a finished show or a collection claim, and plays
 * their reward animation. The show-end path first splits the bonus prizes and opens at most one
 * gift box on the server. Only after that does it build a ShowRewardConfig and instantiate the
 * controller, linking config and controller to each other. AnimateRewards runs the enabled reward
 * sequences in a fixed order on a temporary host object, with achievement and inventory snapshots
 * frozen. A summary started while the world tour is already showing rewards counts as nested: it
 * runs only the end-update sequence and leaves inventory and world tour state to the outer
 * summary.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Snapshots;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common.Models.GiftBox;


namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class ShowRewardMenuManager : Singleton<ShowRewardMenuManager>
    {
        /// <summary>
        /// An empty MonoBehaviour that exists only to host the Co_AnimateRewards coroutine;
        /// AnimateRewards attaches it to a throwaway GameObject and destroys that object when the
        /// coroutine ends.
        /// </summary>
        private class CoroutineHostBehaviour : MonoBehaviour
        {
        }

        // Create the view controller, but do not actually show anything, calls onCompletedInitializing when finished
        public void CreateView<T>(ShowEndResponseBase showEndResponseBase, WorldTourMenuManager worldTourManager, Action<bool> onViewDismissed,
                                            bool disablePlayerHeaderControl = false, LevelUpInfo levelUpInfo = null, Action<GiftBoxRewardsInfo, T> onCompletedInitializing = null,
                                            bool hasAdsReward = false) 
                                            where T : ViewController, IShowRewardViewController
        {
            // The controller is built inside the GetBonusPrizes callback, so when a gift box has
            // to be opened on the server, CreateView returns before the controller exists; callers
            // must get the controller from onCompletedInitializing.
            GetBonusPrizes(showEndResponseBase, giftBoxInfo => {

                LocationInfo showLocation = Singleton<InventoryManager>.Instance.GetLocationInfo(showEndResponseBase.LocationId);
                // Copies the response's prize list into a new list, and turns a missing list into
                // an empty one so the null assert in the overload below passes.
                List<Prize> prizesWon = new List<Prize>(showEndResponseBase.PrizesWon ?? new List<Prize>());

                var viewCtrlr = CreateView<T>(prizesWon, showLocation, giftBoxInfo, worldTourManager, onViewDismissed, disablePlayerHeaderControl: disablePlayerHeaderControl);

                // LevelUpInfo and the response are set after the controller is created;
                // Co_AnimateRewards reads LevelUpInfo when it decides the ViewDismissed argument,
                // so it must be set before AnimateRewards runs.
                viewCtrlr.Config.LevelUpInfo = levelUpInfo;
                viewCtrlr.Config.ShowEndResponseBase = showEndResponseBase;
                
                CoEx.SafeCall(onCompletedInitializing, giftBoxInfo, viewCtrlr);

            }, hasAdsReward);
        }

        public T CreateView<T>(List<Prize> prizesWon, LocationInfo location, GiftBoxRewardsInfo giftBoxInfo,
                                    WorldTourMenuManager worldTourManager, Action<bool> onViewDismissed, 
                                    bool updateInventoryOnComplete = true, bool disablePlayerHeaderControl = false) where T : ViewController, IShowRewardViewController
        {
            WoFDebug.Assert(prizesWon != null, "prizesWon is null");
            WoFDebug.LogFormatted("****** Init ShowRewardSummary: {0} prizes, updateInventory: {1}, disablePlayerHeaderControl: {2}",
                prizesWon.Count, updateInventoryOnComplete, disablePlayerHeaderControl);

            // Nested means the world tour is already running a reward summary, so this one plays
            // inside it.
            bool isNested = worldTourManager != null && worldTourManager.ShowRewardsActive;

            var config = new ShowRewardConfig()
            {
                WorldTourManager = worldTourManager,
                Prizes = prizesWon,
                LocationJustPlayed = location,
                GiftBoxInfo = giftBoxInfo,
                IsNestedRewardSummary = isNested,
                UpdateInventoryOnComplete = updateInventoryOnComplete && !isNested,
                DisablePlayerHeaderControl = disablePlayerHeaderControl,
                RewardAnimationSequences = isNested ? ShowRewardSequence.EndUpdate : ShowRewardSequence.All
            };

            return CreateViewForConfig<T>(config, onViewDismissed);
        }

        // create a reward view for a Claim Collection Reward Summary
        public T CreateViewForClaimCollection<T>(LocationInfo collectionLocation, WorldTourMenuManager worldTourManager,
                                                                                    Action<bool> onViewDismissed) where T : ViewController, IShowRewardViewController
        {
            bool isNested = worldTourManager != null && worldTourManager.ShowRewardsActive;

            var config = new ShowRewardConfig()
            {
                WorldTourManager = worldTourManager,
                Prizes = new List<Prize>(),
                LocationJustPlayed = collectionLocation,
                IsNestedRewardSummary = isNested,
                UpdateInventoryOnComplete = !isNested,
                DisablePlayerHeaderControl = false,
                IsClaimCollectionSummary = true,
                RewardAnimationSequences = isNested ? ShowRewardSequence.EndUpdate : ShowRewardSequence.All
            };

            return CreateViewForConfig<T>(config, onViewDismissed);
        }

        // Create a T by looking up its prefab in the ViewFactory; don't show yet, but start initializing it
        public T CreateViewForConfig<T>(ShowRewardConfig config, Action<bool> onViewDismissed) where T : ViewController, IShowRewardViewController
        {
            // Instantiates the controller's view but neither shows nor animates it.
            var viewCtrl = ViewControllerExtensions.InstantiateUiViewController<T>(null);

            viewCtrl.ViewDismissed = onViewDismissed;
            viewCtrl.Config = config;
            // The back-reference lets the reward sequences reach the RewardView, and lets
            // Co_AnimateRewards fire the controller's ViewDismissed.
            config.RewardViewController = viewCtrl;

            return viewCtrl;
        }

        /// <summary>
        /// Only the first gift box among the bonus prizes is opened; every other prize, including
        /// any later gift box, goes straight into Prizes. For example, [coins, boxA, boxB] gives
        /// box = boxA and Prizes = [coins, boxB]. onComplete runs exactly once, either right away
        /// or from the server callback.
        /// </summary>
        private void GetBonusPrizes(ShowEndResponseBase showEndResponseBase, Action<GiftBoxRewardsInfo> onComplete, bool hasAdsReward = false)
        {
            // BoxCommodityKey stays null when no gift box is found.
            var giftBoxInfo = new GiftBoxRewardsInfo(null, new List<Prize>());

            var bonusPrizes = showEndResponseBase.BonusPrizesWon;

            if (!bonusPrizes.IsNullOrEmpty())
            {
                Prize box = null;
                foreach (var p in bonusPrizes)
                {
                    if (box == null && p.IsGiftBox())
                    {
                        box = p;
                    }
                    else
                    {
                        giftBoxInfo.Prizes.Add(p);
                    }
                }

                if (box != null)
                {
                    giftBoxInfo.BoxCommodityKey = box.CommodityKey;

                    Singleton<GiftBoxService>.Instance.OpenGiftBox(box.CommodityKey, showEndResponseBase.LocationId, hasAdsReward,
                        (openResponse, error) => {
                            // If the open fails or returns no prizes, completion still fires with
                            // the prizes collected so far.
                            if(openResponse != null && !openResponse.GiftBoxPrizes.IsNullOrEmpty())
                            {
                                giftBoxInfo.Prizes.AddRange(openResponse.GiftBoxPrizes);
                            }
                            
                            CoEx.SafeCall(onComplete, giftBoxInfo);
                        }, NetworkRequestPriority.High);

                    // Returning here skips the immediate completion below, so onComplete is not
                    // called twice.
                    return;
                }
            }

            CoEx.SafeCall(onComplete, giftBoxInfo);
        }

        public void AnimateRewards(ShowRewardConfig config)
        {
            // A fresh host object for each call means several animations can run at once, and each
            // cleans up only its own host.
            var coroutineProvider = new GameObject("RewardMenuManagerHost").AddComponent<CoroutineHostBehaviour>();
            CoEx.StartCoroutine(coroutineProvider, Co_AnimateRewards(config, coroutineProvider), () =>
            {
                GameObject.Destroy(coroutineProvider.gameObject);
                coroutineProvider = null;
            });
        }

        /// <summary>
        /// Every enabled sequence waits for the previous one to finish. Each sequence is disposed
        /// as soon as its coroutine ends, and the snapshot freeze spans the whole run.
        /// </summary>
        protected virtual IEnumerator Co_AnimateRewards(ShowRewardConfig config, MonoBehaviour coroutineHost)
        {
            // Freeze snapshot service while we are doing the show summary operations
            Singleton<SnapshotManager>.Instance.Freeze(Singleton<AchievementService>.Instance, Singleton<InventoryService>.Instance);

            RewardSummaryStarted(config);
            
            WoFDebug.Log("*********** animating rewards");

            yield return new WaitForSeconds(0.5f); // leave the show summary up for a beat before starting rewards

            //purchased prize box animation
            if (config.IsRewardSequenceEnabled(ShowRewardSequence.PrizeBox)) {
                // The using block disposes the sequence after the prize box coroutine has finished
                // yielding.
                using (var rewardSequence = new ShowRewardOpenBoxSequence(config)) {
                    yield return coroutineHost.StartCoroutine(rewardSequence.Co_OpenPrizeBox());
                }
            }

            if (config.IsRewardSequenceEnabled(ShowRewardSequence.CommodityAnimation)) { 
                using (var rewardSequence = new ShowRewardCommodityAnimationSequence(config)) {
                    yield return coroutineHost.StartCoroutine(rewardSequence.Co_AnimateCommodities());
                }
            }
            
            if (config.IsRewardSequenceEnabled(ShowRewardSequence.LevelUp)) {
                using (var rewardSequence = new ShowRewardLevelUpSequence(config)) {
                    yield return coroutineHost.StartCoroutine(rewardSequence.Co_AdditionalSequence());
                }
            }
            
            if (config.IsRewardSequenceEnabled(ShowRewardSequence.EndUpdate)) {
                using (var rewardSequence = new ShowRewardEndUpdateSequence(config)) {
                    yield return coroutineHost.StartCoroutine(rewardSequence.Co_FinishRewardSequence());
                }
            }
            
            // Passes true only for a top-level summary that allows level-up dialogues and whose
            // level gate should unlock. The call comes before RewardSummaryCompleted restores
            // world tour and header state.
            CoEx.SafeCall(config.RewardViewController.ViewDismissed, 
                !config.IsNestedRewardSummary && config.AllowLevelUpDialogues && config.LevelUpInfo.ShouldUnlockLevelGate);
            
            // Returns the collectibles screen to its current collection page, which the open-box
            // sequence may have changed.
            Singleton<RewardService>.Instance.OpenCollectiblesScreenCurrentCollectionPage();
            
            // Complete Reward Summary
            RewardSummaryCompleted(config);

            // The final unfreeze pairs with the freeze at the top; the open-box sequence unfreezes
            // and refreezes inventory on its own in between.
            Singleton<SnapshotManager>.Instance.Unfreeze(Singleton<AchievementService>.Instance, Singleton<InventoryService>.Instance);
        }

        /// <summary>
        /// Only a top-level summary with a world tour tells the world tour it started and
        /// suppresses header inventory updates, so a nested summary cannot clear the outer one's
        /// state early. RewardSummaryCompleted reverses both.
        /// </summary>
        private void RewardSummaryStarted(ShowRewardConfig config)
        {
            if (config.WorldTourManager != null && !config.IsNestedRewardSummary)
            {
                config.WorldTourManager.RewardSummaryStarted();
                Singleton<UIService>.Instance.SuppressPlayerHeaderInventoryUpdateCall = true;
            }

            Singleton<RewardService>.Instance.HideCollectiblesScreenButtons();
        }

        private void RewardSummaryCompleted(ShowRewardConfig config)
        {
            if (config.WorldTourManager != null && !config.IsNestedRewardSummary)
            {
                // Header updates are allowed again before the world tour is told the summary is
                // done.
                Singleton<UIService>.Instance.SuppressPlayerHeaderInventoryUpdateCall = false;
                config.WorldTourManager.RewardSummaryCompleted();
            }

            // The collectibles buttons come back whether or not the summary was nested, matching
            // the unconditional hide in RewardSummaryStarted.
            Singleton<RewardService>.Instance.ShowCollectiblesScreenButtons(true);
        }
    }
}
