/*
 * Runs the special destination feature: it holds the current special location, opens and closes
 * its menu and background views, forwards collection and orientation calls to the open menu, and
 * picks which one-time popup to show when the World Tour menu asks for prompts. ShowPrompt first
 * reconciles the persisted popup trigger model with the current location. It then tries the expire
 * popup, then the intro popup, then the timer popup, and reports through its completion callback.
 * Flags on the trigger model record which popups were seen and are written to the disk cache after
 * each popup closes. Achievement updates fetch the special location when none is held yet.
 */
using UnityEngine;
using System;
using TorneVik.Common;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu;
using MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Models;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    /// <summary>
    /// Acts as a World Tour menu prompt provider and as a handler for achievement-updated domain
    /// events, and registers for those events in its constructor.
    /// </summary>
    public class SpecialDestinationManager : TorneVik.Common.Singleton<SpecialDestinationManager>,
                                             TorneVik.Common.IDomainEventHandler,
                                             IWorldTourMenuPromptProvider,
                                             TorneVik.Common.IDomainEventHandler<AchievementsUpdatedEvent>
    {
        //---------------------------------------------------------------------

        [System.Obsolete("Use instance property to access singleton", true)]
        public SpecialDestinationManager()
        {
            // Restores the model that SavePopupTriggerModel stored, so popup flags carry across
            // sessions; it can come back null, since null is also saved, and
            // UpdatePopupTriggerModel copes with that.
            PopupTriggerModel = TorneVik.Client.Services.DiskBasedCache.Get<SpecialDestinationPopupTriggerModel>(WheelCacheKeys.SpecialDestinationPopupTriggerModel);
            // Used as a count of minutes before the location's end date; TriggerTimerPopup
            // subtracts it from EndDate.
            TimeBeforeLocationExpiredToShowTimerPopup = GameConfigurations.SpecialLocation.TimeBeforeLocationExpiredToShowTimerPopup;

            // Get Special Location
            UpdateSpecialLocationIfNeeded();

            // Subscribe to domain events
            TorneVik.Client.Services.DomainEvents.RegisterDomainEventHandler<AchievementsUpdatedEvent>(this);
        }

        //---------------------------------------------------------------------

        public SpecialLocation SpecialLocation { get; private set; }

        /// <summary>
        /// Each controller reference is set when its view is created and cleared as soon as its
        /// removal is requested; the Open and Show methods check it so a second instance is not
        /// created.
        /// </summary>
        SpecialDestinationBackgroundViewController BackgroundVC { get; set; }
        SpecialDestinationMenuViewController MenuVC { get; set; }
        SpecialDestinationIntroPopupViewController IntroPopupVC { get; set; }
        SpecialDestinationTimerPopupViewController TimerPopupVC { get; set; }
        SpecialDestinationBasePopupViewController ExpirePopupVC { get; set; }
        /// <summary>
        /// Records which popups were seen and for which location key; when it is null, ShowPrompt
        /// shows nothing.
        /// </summary>
        SpecialDestinationPopupTriggerModel PopupTriggerModel { get; set; }
        int TimeBeforeLocationExpiredToShowTimerPopup { get; set; }

        //---------------------------------------------------------------------

        #region IWorldTourMenuPromptProvider methods

        public WorldTourMenuPromptProviderPriority Priority
        {
            get
            {
                return WorldTourMenuPromptProviderPriority.Critical;
            }
        }

        #endregion

        //---------------------------------------------------------------------

        #region Buying Special Destinations

        internal void GotoSpecialDestinationShow(SpecialLocation specialLocation)
        {
            var cost = new Client.Assets.Scripts.Models.Store.Cost("Energy", specialLocation.EnergyCost);
            var info = new Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo(cost,
                                                                                               Components.Store.ConfirmPurchase.PurchaseInfo.CurrencyAdjustmentType.Skip,
                                                                                               Components.Store.ConfirmPurchase.PurchaseInfo.StoreTriggerSource.ShowStart_SpecialDestination);
            // Only a non-null price option creates the show; with null, nothing further happens.
            Singleton<UIService>.Instance.ConfirmPurchase(info, (Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo.PriceOption priceOption) =>
            {
                if (priceOption != null)
                {
                    GameManager.Instance.CreateSpecialDestinationShow(specialLocation);            
                }
            });
        }

        #endregion

        //---------------------------------------------------------------------

        #region Popups

        void UpdateSpecialLocationIfNeeded()
        {
            // Fetches only into an empty slot: in this class SpecialLocation is never replaced or
            // cleared once set, so later calls from prompts and achievement events only fill a
            // missing value.
            if (SpecialLocation == null)
            {
                SpecialLocation = Singleton<LocationService>.Instance.GetSpecialLocation();
            }
        }

        /// <summary>
        /// Reconciles the trigger model with the current location; the changes stay in memory until
        /// a popup callback runs SavePopupTriggerModel.
        /// </summary>
        void UpdatePopupTriggerModel()
        {
            // Get Special Location
            UpdateSpecialLocationIfNeeded();

            // Make sure we have some data for Popup Trigger Model and Special Location
            // before we start any actions
            if (PopupTriggerModel == null && SpecialLocation == null)
            {
                return;
            }

            // Popup trigger model was created but user lost access to location
            // so nullify the trigger model to prevent access to burning context,
            // but keep it if we haven't show expire popup yet
            if (SpecialLocation == null && !PopupTriggerModel.IsShownExpirePopup)
            {
                // The model is non-null here because of the early return above. If its own
                // location no longer resolves, the model is dropped; if it still resolves, it is
                // kept for a later expire popup.
                var specialLocation = Singleton<LocationService>.Instance.GetSpecialLocation(PopupTriggerModel.LocationKey);
                if (specialLocation == null)
                {
                    PopupTriggerModel = null;
                }
            }

            // Popup trigger model was created and user has access to Special Location
            if (SpecialLocation != null)
            {
                // Create new popup model if we don't have it
                // or it's tied to another location
                // but only if we showed expire popup in previous event
                if (PopupTriggerModel == null ||
                    (PopupTriggerModel.LocationKey != SpecialLocation.Key && PopupTriggerModel.IsShownExpirePopup))
                {
                    // Example: a model for location A whose expire popup was already shown, with
                    // current location B, is replaced by a fresh model for B. If A's expire popup
                    // hasn't been shown, the A model is kept, and TriggerExpirePopup can still
                    // show it because its key differs from B.
                    PopupTriggerModel = new SpecialDestinationPopupTriggerModel(SpecialLocation);
                }
            }
        }

        bool TriggerIntroPopup(Action<bool> onDidDisappear = null)
        {
            // Callers must run UpdatePopupTriggerModel first and call this only while a model
            // exists; ShowPrompt checks both before calling.
            WoFDebug.Assert(PopupTriggerModel != null, "Special Destinations: can't trigger a popup without PopupTriggerModel");

            if (PopupTriggerModel.IsShownIntroPopup)
            {
                return false;
            }

            ShowIntroPopup((bool wasShown) =>
            {
                // The flag is set whether or not the popup was actually shown, so a call that
                // found an intro popup already open (reported as false) still marks it seen.
                PopupTriggerModel.IsShownIntroPopup = true;
                SavePopupTriggerModel();

                // Chain next callback after saving popup model
                onDidDisappear.SafeCall(wasShown);
            });

            // True means the popup path has started and onDidDisappear will report the outcome
            // later.
            return true;
        }

        /// <summary>
        /// Reads SpecialLocation without a null check, so it must be set; ShowPrompt checks it
        /// before calling.
        /// </summary>
        bool TriggerTimerPopup(Action<bool> onDidDisappear = null)
        {
            WoFDebug.Assert(PopupTriggerModel != null, "Special Destinations: can't trigger a popup without PopupTriggerModel");

            // Don't show timer popup if:
            // 1) Already shown
            // 2) Location will expire in more than a n minutes
            if (PopupTriggerModel.IsShownTimerPopup ||
                DateTime.UtcNow < SpecialLocation.EndDate.AddMinutes(-TimeBeforeLocationExpiredToShowTimerPopup))
            {
                // Example: with 30 minutes configured and an end date of 18:00 UTC, the popup is
                // eligible from 17:30 UTC onward, including after the end date.
                return false;
            }

            ShowTimerPopup((bool wasShown) =>
            {
                // As with the intro flag, this is set regardless of wasShown.
                PopupTriggerModel.IsShownTimerPopup = true;
                SavePopupTriggerModel();

                // Chain next callback after saving popup model
                onDidDisappear.SafeCall(wasShown);
            });

            return true;
        }

        bool TriggerExpirePopup(Action<bool> onDidDisappear = null)
        {
            WoFDebug.Assert(PopupTriggerModel != null, "Special Destinations: can't trigger a popup without PopupTriggerModel");

            // Don't show expire popup if:
            // 1) Already shown
            // 2) Location is still available for the current user
            if (PopupTriggerModel.IsShownExpirePopup ||
                (SpecialLocation != null && !SpecialLocation.IsExpired && PopupTriggerModel.LocationKey == SpecialLocation.Key))
            {
                // The popup goes ahead when the location is gone, expired, or different from the
                // model's key; returning false lets ShowPrompt try the intro popup.
                return false;
            }

            ShowExpirePopup((bool wasShown) =>
            {
                // Unlike the intro and timer flags, this follows wasShown, so a call that found an
                // expire popup already open leaves the flag unset and it can be triggered again
                // later.
                PopupTriggerModel.IsShownExpirePopup = wasShown;
                SavePopupTriggerModel();

                // Chain next callback after saving popup model
                onDidDisappear.SafeCall(wasShown);
            });

            return true;
        }

        /// <summary>
        /// Uses the same cache key the constructor reads from, so flags and a dropped model both
        /// carry over to the next session.
        /// </summary>
        void SavePopupTriggerModel()
        {
            // Save popup trigger model to the local cache (even if it's null)
            TorneVik.Client.Services.DiskBasedCache.Set(WheelCacheKeys.SpecialDestinationPopupTriggerModel, PopupTriggerModel);
        }

        #endregion

        //---------------------------------------------------------------------

        #region View Controllers

        /// <summary>
        /// Special Destinations: Begin
        /// </summary>
        void OpenSpecialDestinationBackground()
        {
            // Keeps the background a single instance whichever menu-opening path adds it.
            if (BackgroundVC == null)
            {
                BackgroundVC = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationBackgroundViewController>(null, true);
                Singleton<ViewManager>.Instance.AddViewController(BackgroundVC);
            }
        }

        /// <summary>
        /// Special Destinations: End
        /// </summary>
        void CloseSpecialDestinationBackground()
        {
            if (BackgroundVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(BackgroundVC);
                BackgroundVC = null;
            }
        }

        /// <summary>
        /// Forwards souvenir progress only while the menu is open; otherwise the value is dropped.
        /// </summary>
        public void BoxOpeningFinished(int souvenirsProgress)
        {
            // Update collection progress in menu
            if (MenuVC != null)
            {
                MenuVC.CollectibleCollectionProgressUpdated(souvenirsProgress);
            }
        }

        public void AnimateCollectionRewardCompletion(int completionIndex, Action onComplete = null)
        {
            // With no menu open, onComplete still runs right away, so callers' animation chains
            // continue; the next two methods use the same fallback.
            if (MenuVC != null)
            {
                MenuVC.AnimateCollectionRewardCompletion(completionIndex, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void OpenCurrentCollectionPage(Action onComplete = null)
        {
            if (MenuVC != null)
            {
                MenuVC.OpenCurrentCollectionPage(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void ShowCollectibleButtons(bool animated = true, Action onComplete = null)
        {
            if (MenuVC != null)
            {
                MenuVC.ShowCollectibleButtons(animated, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void HideCollectibleButtons()
        {
            if (MenuVC != null)
            {
                MenuVC.HideCollectibleButtons();
            }
        }

        public void ClaimCollectionReward(SpecialLocation location)
        {
            // Works on the given location rather than the held SpecialLocation; an incomplete
            // collection does nothing.
            var collection = InventoryManager.Instance.GetCollectibleCollection(location.Key);
            var locationInfo = InventoryManager.Instance.GetLocationInfo(location.Key);

            if (collection.IsComplete)
            {
                GameManager.Instance.ShowClaimCollectionRewardScreen(locationInfo, null);
            }
        }

        public void GetSpecialLocationIcon(Action<Texture> onComplete)
        {
            // Answers with a null texture instead of skipping the callback, so callers still get a
            // response when there is no location.
            if (SpecialLocation == null)
            {
                onComplete.SafeCall((Texture)null);
                return;
            }

            // The helper also passes back the location; only the asset is forwarded.
            LocationAssetHelper.Instance.GetSpecialLocationIcon(SpecialLocation, (asset, specialLocation) => { onComplete.SafeCall(asset); });
        }

        public void GetSpecialLocationFx(Action<GameObject> onComplete)
        {
            if (SpecialLocation == null)
            {
                onComplete.SafeCall((GameObject)null);
                return;
            }

            LocationAssetHelper.Instance.GetSpecialLocationFx(SpecialLocation, (asset, specialLocation) => { onComplete.SafeCall(asset); });
        }

        /// <summary>
        /// Does nothing when the menu already exists.
        /// </summary>
        internal void OpenSpecialDestinationMenu(bool bigTransition)
        {
            if (MenuVC == null)
            {
                MenuVC = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationMenuViewController>(null, true);

                if (bigTransition)
                {
                    // With a big transition the background is added only once the menu becomes
                    // visible; otherwise both are added right away, menu first.
                    Singleton<ViewManager>.Instance.TransitionToViewController(
                        MenuVC,
                        onVisible: delegate { OpenSpecialDestinationBackground(); });
                }
                else
                {
                    Singleton<ViewManager>.Instance.AddViewController(MenuVC);
                    OpenSpecialDestinationBackground();
                }
            }
        }

        internal void CloseSpecialDestinationMenu()
        {
            // Swaps views at the transition midpoint: the menu and background are removed without
            // waiting for a post-transition and the World Tour menu begins.
            Singleton<ViewManager>.Instance.ManualTransition(
                onTransitionMiddle: () =>
                {
                    RemoveSpecialDestinationMenu(false);
                    GameManager.Instance.BeginWorldTourMenu(true, null, false);
                },
                transitionCategory: ViewTransitionCategory.Default);
        }

        internal void RemoveSpecialDestinationMenu(bool bigTransition)
        {
            if (MenuVC != null)
            {
                if (bigTransition)
                {
                    // The background is removed only after the menu has disappeared following the
                    // transition.
                    Singleton<ViewManager>.Instance.RemoveViewControllerPostTransition(MenuVC, onDisappeared: delegate { CloseSpecialDestinationBackground(); });
                }
                else
                {
                    Singleton<ViewManager>.Instance.RemoveViewController(MenuVC);
                    CloseSpecialDestinationBackground();
                }

                // Cleared at once, before any delayed removal finishes, so a new
                // OpenSpecialDestinationMenu call can create a fresh menu immediately.
                MenuVC = null;
            }
        }

        public OrientationInfo GetCurrentCollectionRewardOrientation()
        {
            if (MenuVC != null)
            {
                // These orientation getters return null while the menu is closed, so callers must
                // handle null.
                return MenuVC.GetRewardOrientation();
            }

            return null;
        }

        public OrientationInfo GetSouvenirOrientation(string commodityKey)
        {
            if (MenuVC != null)
            {
                return MenuVC.GetSouvenirOrientation(commodityKey);
            }

            return null;
        }

        #endregion

        //---------------------------------------------------------------------

        #region Data

        public Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CollectibleCollection CollectibleCollection
        {
            get
            {
                // Requires SpecialLocation to be set, because its key is read directly.
                return InventoryManager.Instance.GetCollectibleCollection(SpecialLocation.Key);
            }
        }

        public OrientationInfo GetOverallProgressBarOrientation()
        {
            if (MenuVC != null)
            {
                return MenuVC.GetOverallProgressBarOrientation();
            }

            return null;
        }

        #endregion

        //---------------------------------------------------------------------

        #region Show Popups

        public void ShowIntroPopup(Action<bool> onDidDisappear = null)
        {
            WoFDebug.Assert(SpecialLocation != null, "Special Destinations: can't trigger a popup without SpecialLocation");

            // If an intro popup is already open, no second one is made and the callback gets false
            // right away.
            if (IntroPopupVC == null)
            {
                IntroPopupVC = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationIntroPopupViewController>(null, true);
                IntroPopupVC.Init(SpecialLocation.Key);
                // Dismissal chain: remove the popup, then play the transfer particle toward the
                // World Tour panel's special destination button, then report the result, which
                // DismissIntroPopup passes as true.
                IntroPopupVC.DismissView = delegate
                {
                    DismissIntroPopup((bool result) =>
                    {
                        ShowTransferParticle(() =>
                        {
                            onDidDisappear.SafeCall(result);
                        });
                    });
                };

                Singleton<ViewManager>.Instance.AddViewController(IntroPopupVC);
            }
            else
            {
                onDidDisappear.SafeCall(false);
            }
        }

        void DismissIntroPopup(Action<bool> onDidDisappear = null)
        {
            if (IntroPopupVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(
                    IntroPopupVC,
                    onDidDisappear: () => onDidDisappear.SafeCall(true));

                // Cleared right after removal is requested, without waiting for the disappear
                // callback.
                IntroPopupVC = null;
            }
            else
            {
                onDidDisappear.SafeCall(true);
            }
        }

        void ShowTransferParticle(Action onDidDisappear = null)
        {
            // A new particle controller is made on each call and not stored; its completion
            // callback drives onDidDisappear.
            SpecialDestinationTransferParticlePopupViewController transferParticleVC = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationTransferParticlePopupViewController>(null, true);
            transferParticleVC.Init(GameManager.Instance.GetWorldTourMenuPanelButtonTransform(WorldTourMenuPanelButtonType.SpecialDestination), () =>
            {
                onDidDisappear.SafeCall();
            });
            Singleton<ViewManager>.Instance.AddViewController(transferParticleVC);
        }

        public void ShowTimerPopup(Action<bool> onDidDisappear = null)
        {
            WoFDebug.Assert(SpecialLocation != null, "Special Destinations: can't trigger a popup without SpecialLocation");

            if (TimerPopupVC == null)
            {
                TimerPopupVC = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationTimerPopupViewController>(null, true);
                // The timer popup is tied to the current SpecialLocation, unlike the expire popup.
                TimerPopupVC.Init(SpecialLocation.Key);
                TimerPopupVC.DismissView = delegate
                {
                    DismissTimerPopup(onDidDisappear);
                };

                Singleton<ViewManager>.Instance.AddViewController(TimerPopupVC);
            }
            else
            {
                onDidDisappear.SafeCall(false);
            }
        }

        void DismissTimerPopup(Action<bool> onDidDisappear = null)
        {
            if (TimerPopupVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(
                    TimerPopupVC,
                    onDidDisappear: () => onDidDisappear.SafeCall(true));

                TimerPopupVC = null;
            }
            else
            {
                onDidDisappear.SafeCall(true);
            }
        }

        public void ShowExpirePopup(Action<bool> onDidDisappear = null)
        {
            WoFDebug.Assert(PopupTriggerModel != null, "Special Destinations: can't trigger a popup without PopupTriggerModel");

            if (ExpirePopupVC == null)
            {
                ExpirePopupVC = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationExpirePopupViewController>(null, true);
                // Uses the model's key rather than SpecialLocation, since the expire popup can be
                // for a location that is no longer available.
                ExpirePopupVC.Init(PopupTriggerModel.LocationKey);
                ExpirePopupVC.DismissView = delegate
                {
                    DismissExpirePopup(onDidDisappear);
                };

                Singleton<ViewManager>.Instance.AddViewController(ExpirePopupVC);
            }
            else
            {
                onDidDisappear.SafeCall(false);
            }
        }

        void DismissExpirePopup(Action<bool> onDidDisappear = null)
        {
            if (ExpirePopupVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(
                    ExpirePopupVC,
                    onDidDisappear: () => onDidDisappear.SafeCall(true));

                ExpirePopupVC = null;
            }
            else
            {
                onDidDisappear.SafeCall(true);
            }
        }

        #endregion

        //---------------------------------------------------------------------

        #region IWorldTourMenuPromptProvider Methods

        /// <summary>
        /// Brings the popup trigger model up to date with the current special location, which
        /// ShowPrompt then reads.
        /// </summary>
        public void GetPromptsReady(Action onComplete)
        {
            UpdatePopupTriggerModel();
            onComplete.SafeCall();
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            // Runs the same update as GetPromptsReady, so ShowPrompt works even if that wasn't
            // called first.
            UpdatePopupTriggerModel();

            // Cancel if we don't have trigger model
            if (PopupTriggerModel == null ||
                // or assets aren't downloaded
                !IsSpecialDestinationAssetDownloaded(PopupTriggerModel.LocationKey))
            {
                onComplete.SafeCall(new WorldTourMenuPromptProviderResults(false, true, false));
                return;
            }

            // Trigger Expire popup
            // if we failed to do that, trigger Intro popup
            // if we failed to do that, trigger Timer popup
            // if we failed to do that as well, return WasShown == false

            var wasTriggered = TriggerExpirePopup((bool wasShown) =>
            {
                // The result is reported from the popup callback, not here; the third argument is
                // true only on this expire path.
                onComplete.SafeCall(new WorldTourMenuPromptProviderResults(wasShown, true, true));
            });

            if (!wasTriggered)
            {
                // Shared by the intro and timer paths; whichever popup starts reports through it.
                var onDidDisappear = new Action<bool>((bool wasShown) =>
                {
                    onComplete.SafeCall(new WorldTourMenuPromptProviderResults(wasShown, true, false));
                });

                // Cancel if we don't have Special Location
                if (SpecialLocation == null ||
                    // or popped the Intro popup
                    (!TriggerIntroPopup(onDidDisappear) &&
                    // or popped the Timer popup
                    !TriggerTimerPopup(onDidDisappear)))
                {
                    // Reached when there is no location or neither popup starts, so the caller is
                    // answered at once; TriggerTimerPopup runs only when the intro popup returned
                    // false.
                    onComplete.SafeCall(new WorldTourMenuPromptProviderResults(false, true, false));
                }
            }
        }

        bool IsSpecialDestinationAssetDownloaded(LocationKey locationKey)
        {
            // A null key counts as not downloaded, which cancels ShowPrompt.
            if (locationKey == null)
            {
                return false;
            }

            var specialLocation = Singleton<LocationService>.Instance.GetSpecialLocation(locationKey);
            // Requires the key to still resolve to a special location and that location's asset
            // bundle to be available.
            return specialLocation != null && LocationAssetHelper.Instance.IsBundleForLocationAvailable(specialLocation);
        }

        #endregion

        //---------------------------------------------------------------------

        #region IDomainEventHandler<AchievementsUpdatedEvent> methods

        public void Handle(AchievementsUpdatedEvent evt)
        {
            // Only fills in a missing location; a location already held is not refreshed by
            // achievement updates.
            UpdateSpecialLocationIfNeeded();
        }

        #endregion

        //---------------------------------------------------------------------
    }
}
