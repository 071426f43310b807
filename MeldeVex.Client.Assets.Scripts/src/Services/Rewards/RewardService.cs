/*
 * Runs the souvenirs (collectibles) screen and the reward moments played over it, as one part of a
 * singleton service. The CollectibleScrollVC reference is the only record of whether that screen
 * is open. Most button, page and orientation calls go to SpecialDestinationManager while the game
 * is in a special destination, and otherwise to that controller. Co_ShowAndRewardGiftBoxPrizes is
 * the main path: it opens the screen if needed, builds BoxPrizeInfo entries, runs AnimateGiftBox,
 * credits the prizes and may then show a first-box tutorial. The box and collection-completion
 * moments read the opened collection, so the screen must be open or a special destination active
 * before they start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Services.Rewards
{
    public partial class RewardService : Singleton<RewardService>
    {
        #region CollectibleScroll

        /// <summary>
        /// Raised by CloseCollectiblesScreen when it removes an open screen. OpenCollectiblesScreen
        /// attaches one-shot handlers to it, so each caller's onViewDismissed is tied to the next
        /// close only.
        /// </summary>
        private event System.EventHandler CollectibleScrollViewDismissed;

        /// <summary>
        /// Non-null exactly while the screen is open; it is set when the controller is created and
        /// cleared by CloseCollectiblesScreen before the removal starts, and every routing check
        /// and IsCollectiblesScreenActive read it.
        /// </summary>
        private CollectibleScrollViewController CollectibleScrollVC { get; set; }

        private bool IsInSpecialDestination
        {
            get
            {
                // Read from GameManager on every access rather than cached, so a change of
                // destination takes effect on the next call.
                return GameManager.Instance.IsInSpecialDestination;
            }
        }

        /// <summary>
        /// Opens the souvenirs screen on a location's collection. transitionCompleteCallback runs
        /// once the screen is up, at once when it already is (then only its gift-box buttons are
        /// updated); onViewDismissed runs once when the screen is next closed.
        /// </summary>
        public void OpenCollectiblesScreen(LocationInfo location, bool includeGiftBoxPurchaseButtons = true, System.Action transitionCompleteCallback = null, System.Action onViewDismissed = null)
        {
            if (onViewDismissed != null)
            {
                // Declared as null first so the lambda below can refer to itself and unsubscribe.
                System.EventHandler dismissedHandler = null;
                dismissedHandler = (sender, args) =>
                {
                    // Detaching before the call means a handler fires at most once, even if the
                    // screen is later opened and closed again.
                    this.CollectibleScrollViewDismissed -= dismissedHandler;
                    onViewDismissed();
                };
                // Registered before the already-open check, so a caller who finds the screen open
                // is still notified when it next closes.
                this.CollectibleScrollViewDismissed += dismissedHandler;
            }

            // Screen already open: only its gift-box buttons are updated, so no second controller
            // is created.
            if (this.CollectibleScrollVC != null)
            {
                UpdateCollectiblesScreenButtons(includeGiftBoxPurchaseButtons);
                CoEx.SafeCall(transitionCompleteCallback);
                return;
            }

            this.CollectibleScrollVC = ViewControllerExtensions.InstantiateUiViewController<CollectibleScrollViewController>();
            // The view's own close action goes through CloseCollectiblesScreen, which keeps the
            // field and the dismissed event in step whichever way the screen is closed.
            this.CollectibleScrollVC.Init(location, includeGiftBoxPurchaseButtons, () => CloseCollectiblesScreen());
            ViewManager.Instance.TransitionToViewController(this.CollectibleScrollVC, transitionCompleteCallback);
        }

        public void CloseCollectiblesScreen(System.Action transitionCompleteCallback = null)
        {
            // Nothing open: the callback runs at once and the dismissed event is not raised.
            if (this.CollectibleScrollVC == null)
            {
                CoEx.SafeCall(transitionCompleteCallback);
            }
            else
            {
                UIService.Instance.DismissCollectibleDescriptionView();

                var vc = this.CollectibleScrollVC;
                // Cleared before removal so IsCollectiblesScreenActive is already false during the
                // removal transition, and a second Close call takes the branch above.
                this.CollectibleScrollVC = null;

                ViewManager.Instance.RemoveViewController(vc, transitionCompleteCallback);

                // Raised after the removal is requested, which runs and detaches the handlers
                // added by OpenCollectiblesScreen.
                this.CollectibleScrollViewDismissed.InvokeIfNotNull(this);
            }
        }

        public bool IsCollectiblesScreenActive
        {
            get
            {
                return this.CollectibleScrollVC != null;
            }
        }

        /// <summary>
        /// A special destination takes precedence over an open screen. When neither applies nothing
        /// happens and onComplete is never called, so callers must not wait on it in that state.
        /// </summary>
        public void ShowCollectiblesScreenButtons(bool animated = true, System.Action onComplete = null, bool forceCreate = false)
        {
            if (this.IsInSpecialDestination)
            {
                SpecialDestinationManager.Instance.ShowCollectibleButtons(animated, onComplete);
            }
            else if (this.CollectibleScrollVC != null)
            {
                this.CollectibleScrollVC.ShowCollectibleButtons(animated, onComplete, forceCreate);
            }
        }

        public void HideCollectiblesScreenButtons()
        {
            if (this.IsInSpecialDestination)
            {
                SpecialDestinationManager.Instance.HideCollectibleButtons();
            }
            else if (this.CollectibleScrollVC != null)
            {
                this.CollectibleScrollVC.HideCollectibleButtons();
            }
        }

        /// <summary>
        /// Same routing as the button methods; with no special destination and no open screen,
        /// onComplete is never invoked.
        /// </summary>
        public void OpenCollectiblesScreenCurrentCollectionPage(System.Action onComplete = null)
        {
            if (this.IsInSpecialDestination)
            {
                SpecialDestinationManager.Instance.OpenCurrentCollectionPage(onComplete);
            }
            else if (this.CollectibleScrollVC != null)
            {
                this.CollectibleScrollVC.OpenCurrentCollectionPage(onComplete);
            }
        }

        /// <summary>
        /// Precondition: a special destination or an open screen. Outside a special destination the
        /// assertion below flags the closed-screen case before CollectibleScrollVC is used.
        /// </summary>
        public OrientationInfo GetSouvenirOrientation(Collectible souvenir)
        {
            if (this.IsInSpecialDestination)
            {
                return SpecialDestinationManager.Instance.GetSouvenirOrientation(souvenir.Key);
            }

            WoFDebug.Assert(this.IsCollectiblesScreenActive, "Trying to get souvenir orientation but the CollectiblesScreen is not open");
            return this.CollectibleScrollVC.GetSouvenirOrientation(souvenir.Key);
        }

        public OrientationInfo GetCommodityOrientation(Reward reward)
        {
            // Non-collectible rewards are aimed at the player header widget for the commodity's
            // key, so this works whether or not the screen is open.
            return UIService.Instance.GetPlayerHeaderWidgetOrientationForCommodityKey(reward.Commodity.Key, true);
        }

        public OrientationInfo GetSouvenirProgressBarOrientation()
        {
            if (this.IsInSpecialDestination)
            {
                return SpecialDestinationManager.Instance.GetOverallProgressBarOrientation();
            }

            WoFDebug.Assert(this.IsCollectiblesScreenActive, "Trying to get souvenirs progress bar info but the CollectiblesScreen is not open");
            return this.CollectibleScrollVC.GetOverallProgressBarOrientation();
        }

        public OrientationInfo GetCurrentCollectionRewardOrientation()
        {
            if (this.IsInSpecialDestination)
            {
                return SpecialDestinationManager.Instance.GetCurrentCollectionRewardOrientation();
            }

            WoFDebug.Assert(this.IsCollectiblesScreenActive, "Trying to get collection reward info but the CollectiblesScreen is not open");
            return this.CollectibleScrollVC.GetCurrentCollectionRewardOrientation();
        }

        /// <summary>
        /// Returns null when neither a special destination nor an open screen applies; both moments
        /// below read counts from the result without a check, so they need one of those states.
        /// </summary>
        private CollectibleCollection GetOpenedCollectibleCollection()
        {
            if (this.IsInSpecialDestination)
            {
                return SpecialDestinationManager.Instance.CollectibleCollection;
            }

            return this.IsCollectiblesScreenActive ? this.CollectibleScrollVC.CollectibleCollection : null;
        }

        /// <summary>
        /// The full-screen completion moment plays first; only after it reports completion does the
        /// collection's own reward animation run, and onComplete is passed on to that second step.
        /// </summary>
        public void AnimateCollectionRewardCompletion(int completionIndex, System.Action onComplete = null)
        {
            AnimateCollectionCompletionMoment(() =>
            {
                if (this.IsInSpecialDestination)
                {
                    SpecialDestinationManager.Instance.AnimateCollectionRewardCompletion(completionIndex, onComplete);
                }
                else
                {
                    CollectibleScrollVC.AnimateCollectionCompletion(completionIndex, onComplete);
                }
            });
        }

        /// <summary>
        /// Co-Routine to show Gift Box prizes by opening the Souvenirs Screen (if needed) and
        /// show the Jar Fill UI that animates the prize moment
        /// </summary>
        /// <param name="giftBoxInfo">The Gift Box Info.</param>
        /// <param name="location">Used to Open the Collectibles Screen to the correct collectible collection</param>
        public IEnumerator Co_ShowAndRewardGiftBoxPrizes(GiftBoxRewardsInfo giftBoxInfo, LocationInfo location)
        {
            var prizes = giftBoxInfo.Prizes;
            // An empty or null prize list ends the coroutine before any screen is opened.
            if (prizes.IsNullOrEmpty())
                yield break;

            WoFDebug.Log("***** starting souvenirs sequence");
            var cc = new CoEx.CallbackCollector();

            // Special locations show souvenirs through SpecialDestinationManager, so the
            // collectibles screen is opened only for ordinary locations.
            bool isInSpecialLocation = location != null && location.Location.IsSpecialLocation();

            // Open the Collectibles Screen so we can animate the souvenirs into them
            if (location != null && !isInSpecialLocation)
            {
                // Passing false hides the gift-box purchase buttons while the box moment plays.
                OpenCollectiblesScreen(location, false, cc.AddCallback());
            }

            // Waits for the callbacks collected above, here the screen transition when one was
            // started.
            yield return CoEx.YieldForCallback(CoEx.Instance, cc.SetReady);

            List<BoxPrizeInfo> boxPrizeInfos = new List<BoxPrizeInfo>();
            int numToTransferOnBoxOpened = 0;
            // Counts how many copies will actually advance collection progress. Example: quantity
            // 3, maximum 5, owned 4 gives min(3, 5 - 4) = 1; a souvenir already at its maximum
            // adds nothing. GetBoxPrizeInfo raises a quantity of 0 to 1 before it is read here.
            for (int i = 0; i < prizes.Count; i++)
            {
                BoxPrizeInfo boxPrizeInfo = GetBoxPrizeInfo(prizes[i], isInSpecialLocation);
                // A collectible prize whose commodity is not a Collectible comes back null and is
                // left out of the animation.
                if (boxPrizeInfo != null)
                {
                    boxPrizeInfos.Add(boxPrizeInfo);
                    if (boxPrizeInfo.IsCollectible && boxPrizeInfo.NumberOwned < boxPrizeInfo.MaxNumber)
                    {
                        var numOwnedBefore = Mathf.Min(prizes[i].Quantity, boxPrizeInfo.MaxNumber - boxPrizeInfo.NumberOwned);
                        numToTransferOnBoxOpened += numOwnedBefore;
                    }
                }
            }

            var cbcAwardGiftBoxStampSouvenir = new CoEx.CallbackCollector();
            AnimateGiftBox(giftBoxInfo.BoxCommodityKey,
                boxPrizeInfos,
                cbcAwardGiftBoxStampSouvenir.AddCallback(),
                () =>
                {
                    // Loops over the raw prize list, so every collectible prize, including one
                    // dropped from boxPrizeInfos, is added to local inventory.
                    foreach (var p in prizes)
                    {
                        if(p.IsCollectible())
                        {
                            InventoryService.Instance.AdjustInventoryLocally(p.CommodityKey, p.Quantity);
                        }
                    }

                    //update the collectibles only after the box is hidden
                    if (CollectibleScrollVC != null)
                    {
                        // Advances the progress bar by the count computed above, which can be
                        // smaller than the summed prize quantities.
                        CollectibleScrollVC.UpdateCollectiblesProgressBar(numToTransferOnBoxOpened, true);
                    }
                },
                (reward) =>
                {
                    // Diamonds, tickets and hints are credited as each one is stamped (other
                    // commodities by the reward summary); collectibles are skipped here because
                    // the hide-box callback above already adds them. Going through the reward
                    // credits it once, so the end of the box moment does not credit it again.
                    if (!(reward.Commodity is Collectible))
                    {
                        reward.HandleOnAfterReward(gameAwardContext: "Souvenir Box Open");
                    }
                },
                isInSpecialLocation);

            // Waits for AnimateGiftBox's completion callback. In a special location the manager is
            // then told how many copies counted toward progress, before the coroutine continues.
            yield return CoEx.YieldForCallback(CoEx.Instance, (callback) =>
            {
                cbcAwardGiftBoxStampSouvenir.SetReady(() =>
                {
                    if (isInSpecialLocation)
                    {
                        SpecialDestinationManager.Instance.BoxOpeningFinished(numToTransferOnBoxOpened);
                    }

                    CoEx.SafeCall(callback);
                });
            });

            //wait 1 second before showing the new header moments
            yield return new WaitForSeconds(1);

            // The first-box tutorial is checked only outside special locations.
            if (!isInSpecialLocation)
            {
                //start the first souvenir box tutorial if needed
                yield return CoEx.Instance.StartCoroutine(Co_ShowFirstSouvenirBoxTutorial());
            }
        }

        private IEnumerator Co_ShowFirstSouvenirBoxTutorial()
        {
            // The prompt appears only when the box trial is enabled and the prompt has not been
            // completed. Input is allowed only while it is up.
            if (OTOService.Instance.IsBoxTrialEnabled && !TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FirstSouvenirBox))
            {
                var cc = new CoEx.CallbackCollector();
                TutorialService.Instance.AllowInput = true;
                TutorialService.Instance.ShowPrompt("Tut_FirstSouvenirBox", cc.AddCallback());
                yield return CoEx.YieldForCallback(CoEx.Instance, cc.SetReady);
                TutorialService.Instance.AllowInput = false;
            }
            // Runs in every case, so the prompt is also marked complete when it was not shown, for
            // example with the trial disabled.
            TutorialService.Instance.CompletePrompt(TutorialPrompt.FirstSouvenirBox, true, false);
        }

        /// <summary>
        /// This moment can only be started from the Collection Screen
        /// </summary>
        public void AnimateGiftBox(string boxCommodityKey, List<BoxPrizeInfo> boxPrizeInfos, System.Action onComplete, System.Action onHideBox = null, System.Action<Reward> onPrizeStamped = null, bool specialLocation = false)
        {
            // The box view is added first; the opened collection and progress bar position are
            // read only once the add transition completes.
            var boxVC = ViewControllerExtensions.InstantiateUiViewController<BoxOpenMomentViewController>(null, true);
            ViewManager.Instance.AddViewController(boxVC,
                () =>
                {
                    var collection = GetOpenedCollectibleCollection();

                    // Progress starts from the collection's owned count toward progress out of its
                    // total quantity. Each prize then flies to the target returned by its
                    // BoxPrizeInfo orientation function.
                    boxVC.StartBoxOpenAnimation(boxCommodityKey,
                        GetSouvenirProgressBarOrientation(),
                        !specialLocation,
                        collection.GetOwnedCountTowardsProgress(),
                        collection.GetTotalQuantityCount(),
                        boxPrizeInfos,
                        () =>
                        {
                            // Sequence after the box hides: onHideBox, then EndBoxOpenMoment, then
                            // crediting and currency animation, then onComplete.
                            CoEx.SafeCall(onHideBox);
                            boxVC.EndBoxOpenMoment(() =>
                            {
                                // Currency state is captured before and after handling each prize
                                // info, so StateManager animates only the change those calls made.
                                var currentState = GameManager.Instance.FullStateTracker.FullStateInfo.CurrencyStateInfo;
                                foreach (var p in boxPrizeInfos)
                                {
                                    p.Reward.HandleOnAfterReward(gameAwardContext: "Souvenir Box Open");
                                }
                                var newState = GameManager.Instance.FullStateTracker.FullStateInfo.CurrencyStateInfo;
                                StateManager.AnimateCurrencyStateChanges(currentState, newState);

                                // When a box is opened, allow the UI to update any badge info that would change.
                                if (CollectibleScrollVC != null)
                                {
                                    CollectibleScrollVC.HandleBoxOpenDisplayUpdate();
                                }

                                // Enable the EasyTouchController again
                                EasyTouch.EasyTouchController.Instance.IsEnabled = true;
                                CoEx.SafeCall(onComplete);
                            });
                        },
                        onPrizeStamped);
                });
        }
        
        public void AnimateCollectionCompletionMoment(System.Action onComplete = null)
        {
            // The completion view is added first and initialised only once its add transition has
            // finished.
            var collectionCompleteRewardMomentViewController = ViewControllerExtensions.InstantiateUiViewController<CollectionCompleteRewardMomentViewController>(null, true);
            ViewManager.Instance.AddViewController(collectionCompleteRewardMomentViewController,
                () =>
                {
                    var collection = GetOpenedCollectibleCollection();
                    // A list copy of the opened collection is handed to the view.
                    var updatedSouvenirs = collection.ToList();

                    collectionCompleteRewardMomentViewController.Init(updatedSouvenirs);
                    // StartAnimation takes two callbacks: the first forwards onComplete, the
                    // second removes this controller from the ViewManager.
                    collectionCompleteRewardMomentViewController.StartAnimation(
                        () =>
                        {
                            CoEx.SafeCall(onComplete);
                        },
                        () =>
                        {
                            ViewManager.Instance.RemoveViewController(collectionCompleteRewardMomentViewController);
                        });

                });
        }

        private void UpdateCollectiblesScreenButtons(bool includeGiftBoxPurchaseButtons)
        {
            if (includeGiftBoxPurchaseButtons)
            {
                // When shown, the buttons are force-created on the open screen, which may not have
                // built them yet.
                ShowCollectiblesScreenButtons(true, null, true);
            }
            else
            {
                HideCollectiblesScreenButtons();
            }
        }

        private BoxPrizeInfo GetBoxPrizeInfo(Prize prize, bool specialLocation = false)
        {
            if (prize.IsCollectible())
            {
                // Changes the caller's prize in place, so a quantity of zero or below becomes 1
                // for every later reader of the same prize object.
                prize.Quantity = Mathf.Max(1, prize.Quantity);
                var reward = prize.ToReward();

                Collectible souvenir = reward.Commodity as Collectible;
                if (souvenir == null)
                {
                    WoFDebug.LogError("WheelCommodity not found for souvenir " + prize.CommodityKey);
                    return null;
                }

                // Current inventory count is taken before the new copies are added, which is the
                // owned number the animation starts from.
                var collectInfo = InventoryService.Instance.FindInventoryItem(prize.CommodityKey);

                // Passed as a method, so each souvenir's position is looked up when the animation
                // asks for it; the screen or special destination must still be active then.
                System.Func<Collectible, OrientationInfo> getSouvenirOrientation = GetSouvenirOrientation;
                // The collection's required quantity caps how many copies the animation counts
                // toward progress.
                int maxNumber = souvenir.GetQuantityNeededForCollection();

                return new BoxPrizeInfo(reward, collectInfo.SafeGetCount(), maxNumber, getSouvenirOrientation);
            }
            else
            {
                // Non-collectible prizes take their target from the player header.
                return new BoxPrizeInfo(prize.ToReward(), GetCommodityOrientation);
            }
        }

        #endregion

        #region RewardMoments
        public IEnumerator Co_AnimateCommodities(List<Prize> prizes, Transform parentTransform, bool showTransferParticles, float delayBeforeEnd, string customRewardViewName = null, string additionalText = null)
        {
            // The prizes appear in a general reward view placed under parentTransform, optionally
            // with a custom view name.
            var commodityRewardVC = ViewControllerExtensions.InstantiateViewController<GeneralRewardViewController>(parentTransform, customRewardViewName, true);
            WoFDebug.Log("************* starting commodity reward");
            bool rewardsViewIsReady = false;
            commodityRewardVC.Init(GeneralRewardView.HeaderType.ShowRewards, prizes, () => {
                WoFDebug.Log("************* view done");
                rewardsViewIsReady = true;
            }, true, true, false, null, additionalText);
            ViewManager.Instance.AddViewController(commodityRewardVC);

            commodityRewardVC.ShowTransferParticles = showTransferParticles;


            WoFDebug.Log("************* view added");

            // Wait for the rewards view to be on screen and ready to go
            while (!rewardsViewIsReady)
            {
                yield return null;
            }
            // Delay some amount of seconds before we remove the views
            yield return new WaitForSeconds(delayBeforeEnd);
            // Remove the commodity rewards view
            ViewManager.Instance.RemoveViewController(commodityRewardVC);

        }
        #endregion RewardMoments

        #region Alerts
        public void ShowPassportOrLevelRequiredAlert(List<Reward> rewardSouvenirs, LocationInfo oldLocation, LocationInfo newLocation, int newLevel, System.Action<bool> onComplete)
        {
            //Only show ALert once
            DiskBasedCache.GetAsync<bool>(WheelCacheKeys.PassportOrLevelRequiredAlertShowed,
                (showed) =>
                {
                    if (showed)
                    {
                        CoEx.SafeCall(onComplete, false);
                    }
                    else
                    {
                        // Must be at max passports if we're trying to show this alert :)
                        bool atMaxPassports = newLocation == null || newLocation.Location.Id == oldLocation.Location.Id;

                        AudioManager.Instance.PlaySound(AudioClipName.Effects.PassportOrLevelAcquired);

                        // Counts only rewards that newly unlock collectibles for the old location;
                        // oldLocation is read here and above, so it must not be null.
                        int numCollectiblesEarned = InventoryService.Instance.GetNewlyUnlockedCollectibles(rewardSouvenirs, oldLocation.Location.Key).Count;

                        var vc = ViewControllerExtensions.InstantiateUiViewController<PassportOrLevelRequiredViewController>();
                        // onComplete goes to the view, which reports the result when the alert
                        // finishes.
                        vc.Init(true, oldLocation, newLocation, newLevel, atMaxPassports, numCollectiblesEarned, onComplete);
                        ViewManager.Instance.AddViewController(vc);
                    }
                });
        }

        public void ShowRedeemPassportAlert(LocationInfo nextLocation, System.Action onComplete)
        {
            // Until the tutorial has passed its second show, the alert is skipped and onComplete
            // runs at once.
            if (!TutorialService.Instance.AfterSecondShow)
            {
                CoEx.SafeCall(onComplete);
                return;
            }
            AlertService.Instance.AlertUser(
                new RedeemPassportAlertModel(nextLocation),
                response =>
                {
                    CoEx.SafeCall(onComplete);
                });
        }
        #endregion
    }
}
