/*
 * Plays the prize-box stage of a reward summary using the shared ShowRewardConfig. It picks a
 * location from the config, then from the gift box prizes, then from the local player's current
 * location, and shows the gift box prizes. When collectibles were awarded or a collection is being
 * claimed, it checks whether the collection is complete. For a complete collection it plays the
 * completion animation, shows the claim UI, claims on the server, refreshes inventory and
 * completes the location in the world tour. Inventory snapshots are unfrozen while the
 * collectibles screen is handled and frozen again at the end, and LevelUpInfo may be recomputed
 * for the later stages.
 */
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
using System.Collections;
using MeldeVex.Common.Models;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Snapshots;
using MeldeVex.Common.Models.Game;
using System.Linq;
using MeldeVex.Common.Models.CollectiblePrizes;
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Components;
using MeldeVex.Common.Models.GiftBox;
using MeldeVex.Common.Models.Locations;


namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class ShowRewardOpenBoxSequence : ShowRewardBaseSequence
    {
        /// <summary>
        /// Added to the tutorial target's position after it is converted into the reward view's
        /// local space, which places the arrow relative to the header target.
        /// </summary>
        protected readonly Vector3 _tutorialArrowPositionOffset = new Vector3(-25, -150, 0);

        public ShowRewardOpenBoxSequence(ShowRewardConfig config) : base(config){}

        // Main Method for this Class
        public IEnumerator Co_OpenPrizeBox()
        {
            // Get the players current location and build an info object for it
            var location = Config.LocationJustPlayed;
            // Falls back to a location taken from the gift box prizes only when the config has
            // none and there are prizes to inspect.
            if (location == null && Config.GiftBoxInfo != null && !Config.GiftBoxInfo.Prizes.IsNullOrEmpty())
            {
                location = Config.GetLocationFromPrizes(Config.GiftBoxInfo.Prizes);
            }
            if (location == null)
            {
                var currentLocation = Singleton<PlayerProfileService>.Instance.GetLocationForLocalPlayer();
                location = Singleton<InventoryManager>.Instance.GetLocationInfo(currentLocation.Key);
            }

            // Read before any reward step runs, so the later open-or-close choice depends on
            // whether the collectibles screen was open at the start.
            bool wasCollectiblesScreenOpen = Singleton<RewardService>.Instance.IsCollectiblesScreenActive; 

            WoFDebug.Assert(location != null, "Couldn't get the player's current location");

            // Give players any prizes they've won from a commodity purchase (gift box)
            if (Config.GiftBoxInfo != null) {
                // Waits until the gift box prizes have been shown and awarded before moving on to
                // collectibles.
                yield return (CoroutineExecutor.StartCoroutine(Singleton<RewardService>.Instance.Co_ShowAndRewardGiftBoxPrizes(Config.GiftBoxInfo, location)));
            }

            // Animate the reward of any collectible
            bool haveAwardedCollectibles = Config.GiftBoxInfo != null && !Config.GiftBoxInfo.Prizes.IsNullOrEmpty() && Config.GiftBoxInfo.Prizes.Any(p => p.IsCollectible());
            if (Config.IsClaimCollectionSummary || haveAwardedCollectibles) {
                yield return (CoroutineExecutor.StartCoroutine(Co_CheckAndShowCollectionCompletion(location)));
            }

            // enable snapshots since all the reward prizes would have turned them off
            Singleton<SnapshotManager>.Instance.Unfreeze(Singleton<InventoryService>.Instance);

            // Show Collectibles screen and associated prompt if the Box Trial is on & they haven't encountered it yet
            if (!wasCollectiblesScreenOpen)
            {
                // Opens the collectibles screen only when collectibles were won and a world tour
                // exists. LevelUpInfo is then recomputed from the config's prizes, because the end
                // of Co_AnimateRewards reads it.
                if (haveAwardedCollectibles && Config.WorldTourManager != null)
                {
                    yield return CoroutineExecutor.StartCoroutine(Co_OpenCollectiblesScreenAndWait(location));

                    Config.LevelUpInfo = Singleton<AchievementService>.Instance.GetLevelUpInfo(Config.Prizes, Config.IsClaimCollectionSummary);
                }
                else
                {
                    // Otherwise it waits for the collectibles screen to close.
                    yield return CoroutineExecutor.YieldForCallback(Singleton<RewardService>.Instance.CloseCollectiblesScreen);
                }
            }

            // if we have earned any achievements, we don't want to wipe those out through this reload
            if (!Config.IsNestedRewardSummary)
            {
                // Only a top-level summary that awarded collectibles or claimed a collection
                // caches achievement progress, so nested summaries leave it alone.
                if (Config.IsClaimCollectionSummary || haveAwardedCollectibles)
                {
                    Singleton<AchievementService>.Instance.CacheLevelAchievementsProgressMade(0);
                }
            }

            // re-freeze snapshots
            Singleton<SnapshotManager>.Instance.Freeze(Singleton<InventoryService>.Instance);
            
        }

        /// <summary>
        /// Hides the reward view while the collectibles screen is up, waits for the screen's
        /// completion callback, then shows the view again and refreshes navigation.
        /// </summary>
        private IEnumerator Co_OpenCollectiblesScreenAndWait(LocationInfo location)
        {
            Config.RewardViewController.RewardView.IsVisible = false;

            // Checked before opening: if the screen is already active, opening it again needs a
            // navigation refresh.
            bool navigationRefreshRequired = Singleton<RewardService>.Instance.IsCollectiblesScreenActive;

            // The collector supplies the callback passed to OpenCollectiblesScreen; the yield on
            // SetReady below waits for that callback.
            var collector = new CoEx.CallbackCollector();
            {
                Singleton<RewardService>.Instance.OpenCollectiblesScreen(location, true, null, collector.AddCallback());
            }
            if (navigationRefreshRequired)
            {
                // force rounds down to re-wire proper inputs
                Singleton<UIService>.Instance.NavigationRefreshRequired();
            }

            // Add arrow if onboarding
            if (Singleton<OTOService>.Instance.IsBoxTrialEnabled && !Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.ReturnFromCollectiblesScreen))
            {
                Transform target = Singleton<UIService>.Instance.GetPlayerHeaderTutorialTarget(TutorialPrompt.ReturnFromCollectiblesScreen);
                // For example, a target that maps to (100, 300, 0) in reward view space places the
                // arrow at (75, 150, 0).
                Vector3 arrowPosition = Config.RewardViewController.RewardView.transform.InverseTransformPoint(target.position) + _tutorialArrowPositionOffset;
                Singleton<TutorialService>.Instance.ShowPromptWithTarget("Tut_ReturnFromCollectiblesScreen", target, arrowPosition);
            }

            // The prompt is marked completed whether or not the arrow was shown, so later visits
            // skip the arrow branch.
            Singleton<TutorialService>.Instance.CompletePrompt (TutorialPrompt.ReturnFromCollectiblesScreen);
            Singleton<RewardService>.Instance.OpenCollectiblesScreenCurrentCollectionPage (); // reset back to normal page settings
            yield return CoroutineExecutor.YieldForCallback(collector.SetReady);
            
            Singleton<TutorialService>.Instance.HidePrompt();
            Config.RewardViewController.RewardView.IsVisible = true;

            Singleton<UIService>.Instance.NavigationRefreshRequired();
        }

        private IEnumerator Co_CheckAndShowCollectionCompletion(LocationInfo location)
        {
            CollectibleCollection collection = Singleton<InventoryManager>.Instance.GetCollectibleCollection(location.Location.Key);
            if (collection.IsComplete)
            {
                WoFDebug.Log("***** souvenir collection complete! playing reward animation!");
                // Read before the claim, so 0 marks the player's first completion of this
                // collection.
                int numCompletions = Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(location.Location.Key);

                // Show animation giving collection completion reward
                yield return CoroutineExecutor.YieldForCallback<int>(Singleton<RewardService>.Instance.AnimateCollectionRewardCompletion, numCompletions);
                WoFDebug.Log("***** souvenir collection complete! Firing alert");

                // Display the collection completion notification UI
                // Handle the collection claim process
                // Handle the Location completion and travel.
                yield return CoroutineExecutor.StartCoroutine(Co_ShowCompletedCollection(collection, location));

                // Show alert if the player did not unlock a new level gate
                // Only show this on the first completion since we show our own reminders otherwise
                bool firstTime = numCompletions == 0;

                // Dereferences Config.LevelUpInfo, so it must be set on this path. The alert
                // appears only on a first completion with a world tour, when no level gate
                // unlocks.
                if (!Config.LevelUpInfo.ShouldUnlockLevelGate && firstTime && Config.WorldTourManager != null)
                {
                    // Stays null until the alert's callback sets it, and the loop polls it once
                    // per frame; only its arrival matters, not its value.
                    bool? requirementResponse = null;

                    Singleton<RewardService>.Instance.ShowPassportOrLevelRequiredAlert(Config.RewardSouvenirs, Config.OldLocation, Config.NewLocation, Config.LevelUpInfo.NewLevel, response => {
                        requirementResponse = response;
                    });

                    while (requirementResponse == null) {
                        yield return null;
                    }
                }
            }
            else
            {
                WoFDebug.Log("***** souvenir collection incomplete");
            }
        }

        // Coroutine that shows the collection completion rewards, waits for the claim to finish, and completes the location.
        private IEnumerator Co_ShowCompletedCollection(CollectibleCollection collection, LocationInfo location)
        {
            var rewardCollection = Singleton<InventoryService>.Instance.GetRewardCollectionForLocation(location.Location.Key);
            bool claimCollectionDone = false;

            // The UI gets two callbacks: one that marks the claim flow done, and a claim callback.
            // The claim callback suppresses header inventory listeners during the server claim and
            // inventory refresh, then lets the UI continue with a success flag.
            Singleton<UIService>.Instance.ShowCollectionCompleteRewards(rewardCollection, location.Location.Key, () => { claimCollectionDone = true; }, true, (Action<bool> continueRewardsCallback) =>
            {
                Singleton<UIService>.Instance.SuppressPlayerHeaderInventoryUpdateListeners = true;
                ClaimCollection(collection, (error) => {
                    Singleton<UIService>.Instance.SuppressPlayerHeaderInventoryUpdateListeners = false;
                    continueRewardsCallback(error == null);
                });
            });
            
            // Polls once per frame until the claim UI reports that it is finished.
            while (!claimCollectionDone)
            {
                yield return 0;
            }

            // NewCollectionPrompt is completed only while WhereToEarnVouchersPrompt is still
            // incomplete.
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.WhereToEarnVouchersPrompt))
            {
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.NewCollectionPrompt);
            }

            if (Config.WorldTourManager != null)
            {
                // NOTE: this animation is fixed, so it should not be replaced by skippable deferrals
                yield return CoroutineExecutor.StartCoroutine(Co_CompleteLocation(collection, location));
            }
        }
        
        /// <summary>
        /// Claims on the server, then refreshes inventory only if the claim succeeded. onComplete
        /// receives either the inventory update's result or the server error, and is called once
        /// either way.
        /// </summary>
        private void ClaimCollection(CollectibleCollection collection, Action<Error> onComplete)
        {
            ClaimCollectionOnServer(collection, error => {
                // On success, update inventory immediately
                if (error == null) {
                    Singleton<InventoryService>.Instance.UpdateInventory(onComplete);
                }
                else {
                    CoEx.SafeCall(onComplete, error);
                }
            });
        }

        private void ClaimCollectionOnServer(CollectibleCollection collection, Action<Error> onComplete)
        {
            Singleton<InventoryService>.Instance.ClaimCollectibleCollection(collection, onComplete);
        }

        // Tells the world tour to complete the location
        private IEnumerator Co_CompleteLocation(CollectibleCollection collection, LocationInfo location)
        {
            WoFDebug.Assert(Config.WorldTourManager != null, "Should be impossible to get here without WorldTourManager!");
            WoFDebug.Log("***** Completing location (collection complete)");

            // Waits for the world tour's CompleteLocation to call back before this stage ends.
            yield return CoroutineExecutor.YieldForCallback(Config.WorldTourManager.CompleteLocation, location, collection);
            WoFDebug.Log("****** Collection completion finished");
        }
    }
}
