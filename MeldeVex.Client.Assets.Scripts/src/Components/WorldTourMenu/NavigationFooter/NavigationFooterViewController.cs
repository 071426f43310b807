/*
 * Connects the footer view to game services and turns the view's button events into actions. It
 * pushes location data, stored-box counts, banner text and gift-button eligibility into the view.
 * The lifecycle hooks come in pairs: domain event handlers are registered in ViewWillAppear and
 * removed in ViewDidDisappear, and button handlers are attached in ViewDidAppear and detached in
 * ViewWillDisappear. Inventory, stats, store-closed and popup-closed events refresh the
 * collectibles label, the stored-box badge, the collection tiers or the forced location tutorial
 * prompt. Most methods read the single stored LocationInfo.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NavigationFooter
{
    using System;
    using Assets.Scripts.Components.SocialSuite;
    using Assets.Scripts.Components.Store;
    using Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
    using Assets.Scripts.Components.WorldTourMenu.Locations;
    using Assets.Scripts.Components.WorldTourMenu.NewMenu;
    using Assets.Scripts.Configuration;
    using Assets.Scripts.Extensions;
    using Assets.Scripts.Extensions.CymetecExtensions;
    using Assets.Scripts.Managers;
    using Assets.Scripts.Services.Achievements;
    using Assets.Scripts.Services.Analytics;
    using Assets.Scripts.Services.Inventory;
    using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
    using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
    using Assets.Scripts.Services.Rewards;
    using Assets.Scripts.Services.Social;
    using Assets.Scripts.Services.Tutorial;
    using Assets.Scripts.Services.UI;
    using Assets.Scripts.Utilities;
    using Assets.Scripts.ViewManagement;
    using UnityEngine;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.Tutorial;
    using TorneVik.Client.Services;
    using TorneVik.Common;

    public class NavigationFooterViewController : ViewController,
        IDomainEventHandler<EntireInventoryUpdatedEvent>,
        IDomainEventHandler<InventoryItemUpdatedEvent>,
        IDomainEventHandler<StoreClosedEvent>,
        IDomainEventHandler<OutOfTicketPopupClosedEvent>,
        IDomainEventHandler<Assets.Scripts.Services.Stats.StatsUpdatedEvent>
    {
        /// <summary>
        /// Shared location state that the property setter, label, tiers, gift and play paths all
        /// read.
        /// </summary>
        private LocationInfo _locationInfo;

        internal event EventHandler NavigationFooterDidBecomeVisible;

        /// <summary>
        /// The view is refreshed on every set but a null one, which it keeps as it is; the
        /// collection tiers and the gift button are rebuilt only when a different LocationInfo
        /// instance is assigned.
        /// </summary>
        public LocationInfo LocationInfo
        {
            get
            {
                return _locationInfo;
            }
            set
            {
                // This is a reference comparison. Assigning the same instance again still
                // refreshes the view, but skips the tier and gift-button rebuild.
                var locationIsSame = _locationInfo == value;

                _locationInfo = value;

                // When no view is available, only the label and gift-button calls below run, and
                // both of those check for a missing view themselves.
                var navigationFooterView = GetView<NavigationFooterView>();
                if (navigationFooterView != null && value != null)
                {
                    // Completing the AllowOpenPlay prompt is what lets the view show spin and the
                    // location name and enable collectibles.
                    var tutorialsComplete = Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.AllowOpenPlay);

                    navigationFooterView.SetLocationInfo(value, value.Location.IsPlayable(), tutorialsComplete);

                    if (!locationIsSame)
                    {
                        UpdateCollectionTiers();
                    }
                }

                // Runs even for a null value; UpdateCollectiblesLabel skips the write in that
                // case.
                UpdateCollectiblesLabel();

                if (!locationIsSame)
                {
                    ConfigureRequestGiftButton();
                }
            }
        }

        /// <summary>
        /// Writes are dropped when no view is available.
        /// </summary>
        private int StoredBoxesCountBadge
        {
            set
            {
                var navigationFooterView = GetView<NavigationFooterView>();
                if (navigationFooterView == null)
                {
                    return;
                }

                navigationFooterView.StoredBoxesCountBadge = value;
            }
        }


        private string CollectiblesBannerText
        {
            set
            {
                var navigationFooterView = GetView<NavigationFooterView>();
                if (navigationFooterView != null)
                {
                    navigationFooterView.CollectiblesBannerText = value;
                }
            }
        }


        public float LocationFadePosition
        {
            set
            {
                var navigationFooterView = GetView<NavigationFooterView>();
                if (navigationFooterView != null)
                {
                    // No location or a tutorial location pins the fader at 0; otherwise the given
                    // position passes through.
                    navigationFooterView.LocationFadePosition = (LocationInfo == null || LocationInfo.Location.IsTutorial()) ? 0f : value;
                }
            }
        }

        public void Init(LocationInfo locationInfo, bool fromShowEnd)
        {
            // Only assigns the location, and the setter does all the refreshing.
            LocationInfo = locationInfo;
        }

        /// <summary>
        /// Badge, gift button and banner text are set before the view shows. Each goes through a
        /// setter that tolerates a missing view.
        /// </summary>
        protected override void ViewWillBecomeVisible()
        {
            StoredBoxesCountBadge = Singleton<InventoryService>.Instance.GetAllGiftBoxesCount();

            ConfigureRequestGiftButton();

            CollectiblesBannerText = GameConfigurations.WorldTour.SouvenirButtonBannerText;
        }

        protected override void ViewDidBecomeVisible()
        {
            CheckForceIntoLocationTutorialPrompt();
            NavigationFooterDidBecomeVisible.InvokeIfNotNull(this);
            var view = GetView<NavigationFooterView>();
            // Runs the animation choice again now that the flags set in ViewWillBecomeVisible are
            // in place.
            view.UpdateCollectibleBadgeAndBannerAnimations();
        }

        protected override void ViewWillAppear()
        {
            // Paired with the unregister in ViewDidDisappear, so the handlers stay live through
            // both appear and disappear transitions.
            DomainEvents.RegisterDomainEventHandler(this);
            UpdateCollectiblesLabel();
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<NavigationFooterView>();
            view.NavigationFooterButtonPressed += NavigationFooterButtonPressedHandler;
            view.PlayButtonPressed += PlayButtonPressedHandler;
            view.CollectiblesButtonPressed += CollectiblesButtonPressedHandler;
            view.RequestGiftButtonPressed += RequestGiftButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            // Destroy Collectibles screen
            DestroyCollectiblesScreen();

            // Each -= mirrors a += in ViewDidAppear. Removing a handler that is not attached does
            // nothing in C#, so the play handler being already detached after a successful press
            // is harmless here.
            var view = GetView<NavigationFooterView>();
            view.NavigationFooterButtonPressed -= NavigationFooterButtonPressedHandler;
            view.PlayButtonPressed -= PlayButtonPressedHandler;
            view.CollectiblesButtonPressed -= CollectiblesButtonPressedHandler;
            view.RequestGiftButtonPressed -= RequestGiftButtonPressedHandler;

            // Any tutorial prompt shown over the footer is dismissed as it leaves.
            Singleton<TutorialService>.Instance.HidePrompt();
        }

        protected override void ViewDidDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        /// <summary>
        /// Refreshes the label and the stored-box badge together from the inventory.
        /// </summary>
        private void UpdateInventoryBasedElements()
        {
            UpdateCollectiblesLabel();

            StoredBoxesCountBadge = Singleton<InventoryService>.Instance.GetAllGiftBoxesCount();
        }

        public void Handle(InventoryItemUpdatedEvent evt)
        {
            // Item events flagged as part of a whole-inventory update are skipped; the
            // EntireInventoryUpdatedEvent handler does the refresh for those.
            if (!evt.EntireInventoryUpdated)
            {
                UpdateInventoryBasedElements();
            }
        }

        public void Handle(EntireInventoryUpdatedEvent evt)
        {
            UpdateInventoryBasedElements();
        }

        public void Handle(StoreClosedEvent evt)
        {
            var view = GetView<NavigationFooterView>();
            // These events can arrive while the footer is hidden or destroyed, so the prompt is
            // checked only while the view is alive and visible.
            if (!view.IsInvalidOrDestroyed() && view.IsVisible)
            {
                CheckForceIntoLocationTutorialPrompt();
            }
        }

        public void Handle(OutOfTicketPopupClosedEvent evt)
        {        
            var view = GetView<NavigationFooterView>();
            if (!view.IsInvalidOrDestroyed() && view.IsVisible)
            {
                CheckForceIntoLocationTutorialPrompt();
            }
        }

        public void Handle(Assets.Scripts.Services.Stats.StatsUpdatedEvent evt)
        {
            // Every stats change rebuilds the tiers for the current location.
            UpdateCollectionTiers();
        }
        
        private void UpdateCollectionTiers()
        {
            var view = GetView<NavigationFooterView>();
            if (!view.IsInvalidOrDestroyed())
            {
                int numberCompletions = Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(LocationInfo.Location.Key);
                // Both tier arguments receive the completion count, so 3 completions calls
                // UpdateTiers(3, 3).
                view.UpdateCollectionTiers(numberCompletions, numberCompletions);   
            }
        }

        private void CheckForceIntoLocationTutorialPrompt()
        {
            // All five conditions must hold. The LocationTutorialHackNoticeAllIn prompt must not
            // yet be completed, and AbTestAtLocationNoticed must be completed. No destination
            // activity may be forcing, and neither the store nor the out-of-ticket popup may be
            // open.
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.LocationTutorialHackNoticeAllIn) &&
                Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.AbTestAtLocationNoticed) &&
                !Singleton<TutorialService>.Instance.ForcingDestinationActivity &&
                !Singleton<UIService>.Instance.IsStoreOpen &&
                !Singleton<UIService>.Instance.IsOutOfTicketPopupVisible)
            {
                Singleton<TutorialService>.Instance.ShowForceIntoLocationPrompt();
            }
        }

        private void NavigationFooterButtonPressedHandler(object sender, EventArgs args)
        {
            // Raised once per press of play, collectibles or spin.
            DomainEvents.Raise(new UserClaimedWorldTourMenuControlEvent());
        }

        private void PlayButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            var view = GetView<NavigationFooterView>();
            // Unsubscribing before the asynchronous attempt stops repeated taps from starting
            // another show. On failure the callback re-subscribes and rechecks the prompt. On
            // success the handler stays off until the next ViewDidAppear attaches it again.
            view.PlayButtonPressed -= PlayButtonPressedHandler;

            GameManager.Instance.TryCreateWorldTourShow(LocationInfo.Location, success => {
                if (!success)
                {
                    view.PlayButtonPressed += PlayButtonPressedHandler;
                    CheckForceIntoLocationTutorialPrompt();
                }
            });
        }

        private void CollectiblesButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            OpenCollectiblesScreen();
        }

        public void OpenCollectiblesScreen(Action transitionCompleteCallback = null, LocationInfo overrideLocation = null)
        {
            // The prompt is hidden first, even when the screen is already open.
            Singleton<TutorialService>.Instance.HidePrompt();

            // Check to see if we're already in CS
            if (Singleton<RewardService>.Instance.IsCollectiblesScreenActive)
            {
                // When the screen is already open, only the callback runs and the gift button is
                // left as is.
                transitionCompleteCallback.SafeCall();
                return;
            }

            // Use provided location and fall back on LocationInfo
            var loc = overrideLocation ?? LocationInfo;

            Singleton<RewardService>.Instance.OpenCollectiblesScreen(loc, true, transitionCompleteCallback);

            // Hides the gift button after opening, whatever its eligibility was.
            DisableRequestGiftButton();
        }

        public void CloseCollectiblesScreen(Action transitionCompleteCallback = null)
        {
            // Check to see if we're already NOT in CS
            if (!Singleton<RewardService>.Instance.IsCollectiblesScreenActive)
            {
                // When the screen is already closed, the callback fires immediately, so callers
                // can rely on it being invoked.
                transitionCompleteCallback.SafeCall();
                return;
            }

            Singleton<RewardService>.Instance.CloseCollectiblesScreen(transitionCompleteCallback);
        } 

        private void UpdateCollectiblesLabel()
        {
            var view = GetView<NavigationFooterView>();
            if (view != null && LocationInfo != null)
            {
                view.CollectiblesOwnedText = LocationInfo.GetCollectionProgressText();
            }
        }

        /// <summary>
        /// Unlike CloseCollectiblesScreen, onComplete is not invoked when the screen is already
        /// closed.
        /// </summary>
        private void DestroyCollectiblesScreen(Action onComplete = null)
        {
            if (Singleton<RewardService>.Instance.IsCollectiblesScreenActive)
            {
                Singleton<RewardService>.Instance.CloseCollectiblesScreen(onComplete);
            }
        }

        private void RequestGiftButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            // Records the location, or null when none is set, before the popup opens.
            Singleton<AnalyticsService>.Instance.LastGiftRequestLocation = LocationInfo != null ? LocationInfo.Location : null;
            Singleton<SocialSuiteHelper>.Instance.OpenGiftBoxesRequestPopup();
        }

        private bool IsAtLevelGateInPreviousLocationWithoutPassport(LocationInfo location)
        {
            // Returns true only when three things hold. The location holding level currentLevel +
            // 1 has the same Id as the argument, and its LevelRangeEnd is above currentLevel. The
            // achievement service must also report a cap without passport. For example, at level 9
            // with level 10 in location X ending at 20, checking X passes both tests and returns
            // AtLevelCapWithoutPassport(9).
            int currentLevel = Singleton<AchievementService>.Instance.AchievementData.Level;
            LocationInfo nextLocation = Singleton<InventoryManager>.Instance.GetLocationForLevel(currentLevel + 1);

            if (nextLocation == null || nextLocation.Location.Id != location.Location.Id || nextLocation.Location.LevelRangeEnd <= currentLevel)
            {
                return false;
            }

            return Singleton<AchievementService>.Instance.AtLevelCapWithoutPassport(currentLevel);
        }

        private void ConfigureRequestGiftButton()
        {
            var view = GetView<NavigationFooterView>();

            // The && chain short-circuits left to right. A null LocationInfo stops evaluation
            // before its members are read and before
            // IsAtLevelGateInPreviousLocationWithoutPassport dereferences it.
            bool eligibleForGifts =
                Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.AllowOpenPlay) &&
                LocationInfo != null && !LocationInfo.Location.IsTutorial() &&
                GameConfigurations.SocialSuiteGifting.GiftingEnabled && IsAtLevelGateInPreviousLocationWithoutPassport(LocationInfo);
            if (view != null)
            {
                view.IsGiftRequestEnabled = eligibleForGifts;
            }
        }

        private void DisableRequestGiftButton()
        {
            // Stays hidden until ConfigureRequestGiftButton runs again, either from
            // ViewWillBecomeVisible or when a different location is assigned.
            GetView<NavigationFooterView>().IsGiftRequestEnabled = false;
        }
    }
}
