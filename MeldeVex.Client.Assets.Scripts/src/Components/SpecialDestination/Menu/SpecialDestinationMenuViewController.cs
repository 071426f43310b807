/*
 * Drives the special-destination menu screen. On load it reads the active special location and its
 * collectible collection, builds the menu view, and adds child controllers for rewards,
 * collectible management, help and input blocking. While the menu is visible it listens to their
 * events. A countdown timer updates the remaining-time label and turns the buttons off when it
 * runs out. Reward-page changes reported by the rewards child switch the shared
 * SelectedCollectionRewardState, which drives the progress bar, the locked panel and the
 * collectible cells. Claim and get-more presses block input, scroll the rewards to the current
 * collection, and only then hand off to the manager or the gift box store.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu
{
    public partial class SpecialDestinationMenuViewController : ViewController, IDomainEventHandler<CollectibleCollectionUpdatedEvent>
    {
        public SpecialDestinationMenuViewController()
        {
        }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Collapsed());
        }

        /// <summary>
        /// Set once in ViewDidLoad from SpecialDestinationManager; the timer, play, claim and
        /// get-more handlers read it later without reloading it.
        /// </summary>
        SpecialLocation SpecialLocation { get; set; }
        CollectibleCollection CollectibleCollection { get; set; }
        /// <summary>
        /// Declared as DayLeftTimer, but ViewWillAppear stores a new WeekLeftTimer here on each
        /// appearance; no timer is created when the location is already expired.
        /// </summary>
        DayLeftTimer LocationTimer { get; set; }

        SpecialDestinationRewardsViewController RewardsViewController { get; set; }

        CollectibleManagementViewController CollectibleManagementViewController { get; set; }
        HelpButtonViewController HelpButtonVC { get; set; }

        /// <summary>
        /// Which reward page is selected: it starts as Current in ViewDidLoad and is replaced by
        /// RewardsPageChangedHandler; it is used to redraw cells on collection updates and is
        /// passed to the description view.
        /// </summary>
        CollectibleRewardCompletionState SelectedCollectionRewardState { get; set; }

        InputBlockerViewController InputBlockerVC { get; set; }

        /// <summary>
        /// Running souvenir count for the current collection; raised by
        /// CollectibleCollectionProgressUpdated and re-read from the collection whenever the
        /// Current page is selected.
        /// </summary>
        int SouvenirsProgressOnCurrentCollection { get; set; }
        /// <summary>
        /// Total shown on the progress bar, read once in ViewDidLoad.
        /// </summary>
        int TotalSouvenirsCount { get; set; }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(550);

            // SpecialLocation has to be set first, since every following step uses
            // SpecialLocation.Key.
            SpecialLocation = SpecialDestinationManager.Instance.SpecialLocation;
            WoFDebug.Assert(SpecialLocation != null, "SpecialLocation should not be null.");

            CollectibleCollection = InventoryManager.Instance.GetCollectibleCollection(SpecialLocation.Key);

            var numberCompletions = CollectionRewardsHelper.Instance.GetNumberCompletions(SpecialLocation.Key);

            var energyCost = SpecialLocation.EnergyCost;

            // For new collection, collection state should always be current.
            SouvenirsProgressOnCurrentCollection = CollectibleCollection.GetOwnedCountTowardsProgress();
            // TotalSouvenirsCount must be assigned before the UpdateSouvenirsProgressBar call
            // below, which passes it as the bar's total.
            TotalSouvenirsCount = CollectibleCollection.GetTotalQuantityCount();
            SelectedCollectionRewardState = CollectibleRewardCompletionState.Current;

            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();
            specialDestinationMenuView.Init(CollectibleCollection, numberCompletions, energyCost);
            // The initial fill is drawn without animation.
            UpdateSouvenirsProgressBar(SouvenirsProgressOnCurrentCollection, animate: false);

            RewardsViewController = ViewControllerExtensions.InstantiateUiViewController<SpecialDestinationRewardsViewController>();
            RewardsViewController.Init(CollectibleCollection, 3);
            AddChild(RewardsViewController, specialDestinationMenuView.transform);

            CollectibleManagementViewController = ViewControllerExtensions.InstantiateUiViewController<CollectibleManagementViewController>("SpecialDestinationCollectibleManagementView", true);
            CollectibleManagementViewController.Init(1, "GET MORE");
            AddChild(CollectibleManagementViewController, specialDestinationMenuView.ManagementButtonsSpawnContainer);

            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(specialDestinationMenuView.HelpButtonSpawnContainer.transform);
            HelpButtonVC.Setup(HelpShiftSettings.SpecialDestinationsId, specialDestinationMenuView.HelpButtonSpawnContainer);

            InputBlockerVC = this.InstantiateChildUiViewController<InputBlockerViewController>();
            // The blocker starts inactive and is switched on only while the claim or get-more flow
            // opens the current rewards page.
            InputBlockerVC.SafeSetActive(false);
        }

        protected override void ViewWillAppear()
        {
            // Paired with the unregister in ViewWillDisappear, so collection updates are handled
            // only between appearing and disappearing.
            DomainEvents.RegisterDomainEventHandler<CollectibleCollectionUpdatedEvent>(this);

            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            if (SpecialLocation != null && !SpecialLocation.IsExpired)
            {
                // A fresh timer is built on every appearance; its tick and expiry handlers are
                // detached in ViewWillDisappear.
                LocationTimer = new WeekLeftTimer();
                LocationTimer.TimerTick += TimerTickHandler;
                LocationTimer.TimerExpired += TimerExpiredHandler;
                LocationTimer.Start(SpecialLocation.TimeLeft);
            }
            else
            {
                // Already expired: the time label is cleared and the buttons are turned off at
                // once, without animation, instead of waiting for a timer.
                specialDestinationMenuView.TimeRemaining = null;
                SetButtonsActive(false, animate: false);
            }

            if (RewardsViewController != null)
            {
                // Showing the rewards panel is deferred to the end of the current frame through
                // CoEx.
                CoEx.CallbackAtEndOfFrame(this, () => RewardsViewController.SetViewIsVisible(true, animated: true));
            }
        }

        protected override void ViewDidAppear()
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            // Button handlers are attached once the view has appeared and removed in
            // ViewWillDisappear, so each appear/disappear cycle adds and removes one subscription
            // per handler.
            specialDestinationMenuView.BackButtonPressed += BackButtonPressedHandler;
            specialDestinationMenuView.PlayButtonPressed += PlayButtonPressedHandler;
            specialDestinationMenuView.CollectibleButtonPressed += CollectibleButtonPressedHandler;

            if (CollectibleManagementViewController != null)
            {
                CollectibleManagementViewController.ClaimButtonPressed += ClaimButtonPressedHandler;
                CollectibleManagementViewController.MoreCollectiblesButtonPressed += MoreCollectiblesButtonPressedHandler;
            }

            if (RewardsViewController != null)
            {
                RewardsViewController.CollectibleRewardsPageChanged += RewardsPageChangedHandler;
            }
        }

        protected override void ViewWillBecomeVisible()
        {
            ShowCollectibleButtons(animate: true);
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler<CollectibleCollectionUpdatedEvent>(this);

            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            specialDestinationMenuView.BackButtonPressed -= BackButtonPressedHandler;
            specialDestinationMenuView.PlayButtonPressed -= PlayButtonPressedHandler;
            specialDestinationMenuView.CollectibleButtonPressed -= CollectibleButtonPressedHandler;

            if (CollectibleManagementViewController != null)
            {
                CollectibleManagementViewController.ClaimButtonPressed -= ClaimButtonPressedHandler;
                CollectibleManagementViewController.MoreCollectiblesButtonPressed -= MoreCollectiblesButtonPressedHandler;
            }

            if (RewardsViewController != null)
            {
                RewardsViewController.SetViewIsVisible(false, animated: true);
                RewardsViewController.CollectibleRewardsPageChanged -= RewardsPageChangedHandler;
            }

            if (LocationTimer != null)
            {
                LocationTimer.TimerTick -= TimerTickHandler;
                LocationTimer.TimerExpired -= TimerExpiredHandler;
            }

            // Closes any collectible description opened by CollectibleButtonPressedHandler, so it
            // does not stay up after the menu.
            UIService.Instance.DismissCollectibleDescriptionView();
        }

        public OrientationInfo GetSouvenirOrientation(string commodityKey)
        {
            var view = GetView<SpecialDestinationMenuView>();
            // Linear search for the collectible whose key matches; its index is also the cell
            // index, so a key found at position 2 gives the orientation of cell 2.
            for (int i = 0; i < CollectibleCollection.Count; i++)
            {
                if (CollectibleCollection[i].Key == commodityKey)
                {
                    return view.GetCollectibleCellOrientation(i);
                }
            }

            // In case commodityKey is invalid, return the MenuView orientation so we have something to animate to.
            return view.transform.GetOrientationInfo();
        }

        public OrientationInfo GetRewardOrientation()
        {
            // When no rewards controller exists this returns null, so callers have to handle a
            // null orientation.
            if(RewardsViewController != null)
            {
                return RewardsViewController.CurrentRewardOrientation;
            }

            return null;
        }

        public OrientationInfo GetOverallProgressBarOrientation()
        {
            var menuView = GetView<SpecialDestinationMenuView>();

            if (menuView == null)
            {
                return null;
            }

            return menuView.GetProgressBarOrientationInfo;
        }

        public void OpenCurrentCollectionPage(System.Action onComplete = null)
        {
            RewardsViewController.OpenCurrentCollectionPage(onComplete);
        }

        /// <summary>
        /// Counterpart of HideCollectibleButtons: shows the claim button when the collection is
        /// complete (get-more otherwise) and the play button; onComplete runs once both are shown.
        /// </summary>
        public void ShowCollectibleButtons(bool animate = true, System.Action onComplete = null)
        {
            var callbackCollector = new CallbackCollector();

            if (CollectibleManagementViewController != null)
            {
                // Passes true only when a collection exists and is complete; a null collection
                // counts as incomplete.
                CollectibleManagementViewController.ShowButtons(CollectibleCollection != null && CollectibleCollection.IsComplete, animate, callbackCollector.AddCallback());
            }

            var menuView = GetView<SpecialDestinationMenuView>();
            if (menuView.IsInvalidOrDestroyed() == false)
            {
                menuView.SetPlayButtonActive(true, animate, callbackCollector.AddCallback());
            }

            // Each AddCallback above registers one pending completion with the collector, and
            // SetReady gives it the final action that calls onComplete.
            callbackCollector.SetReady(() => onComplete.SafeCall());
        }

        /// <summary>
        /// Hides the management buttons and, without animation, the play button; unlike
        /// ShowCollectibleButtons it takes no completion callback.
        /// </summary>
        public void HideCollectibleButtons()
        {
            if (CollectibleManagementViewController != null)
            {
                CollectibleManagementViewController.HideButtons();
            }

            var menuView = GetView<SpecialDestinationMenuView>();

            if (menuView.IsInvalidOrDestroyed() == false)
            {
                menuView.SetPlayButtonActive(false, false);
            }
        }

        /// <summary>
        /// Adds a delta to the running souvenir count and animates the bar: with 5 counted and
        /// additionalSouvenirsProgress 2, the bar moves to 7 of TotalSouvenirsCount; the rewards
        /// controller then refreshes its completion display.
        /// </summary>
        public void CollectibleCollectionProgressUpdated(int additionalSouvenirsProgress)
        {
            SouvenirsProgressOnCurrentCollection = SouvenirsProgressOnCurrentCollection + additionalSouvenirsProgress;
            UpdateSouvenirsProgressBar(SouvenirsProgressOnCurrentCollection);

            RewardsViewController.UpdateCollectionCompletion();
        }

        /// <summary>
        /// Ignores updates for other locations. For this location it redraws the cells in the
        /// currently selected page state rather than resetting to Current, then refreshes reward
        /// completion.
        /// </summary>
        void CollectibleCollectionUpdated(CollectibleCollection collection)
        {
            if (collection.LocationKey == SpecialLocation.Key)
            {
                var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

                specialDestinationMenuView.SetupCollectibleCells(collection, SelectedCollectionRewardState);

                RewardsViewController.UpdateCollectionCompletion();
            }
        }

        void UpdateCollectiblesLockedPanel(CollectibleRewardCompletionState state)
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            // The locked panel shows only on a Future page; Current and Completed pages hide it.
            specialDestinationMenuView.SetCollectiblesLockedPanelEnabled(state == CollectibleRewardCompletionState.Future);
        }

        void UpdateSouvenirsProgressBar(int currentProgress, bool animate = true)
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            specialDestinationMenuView.UpdateSouvenirsProgressBar(currentProgress, TotalSouvenirsCount, animate);
        }

        void UpdateCollectibleCellsState(CollectibleRewardCompletionState state)
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            specialDestinationMenuView.SetupCollectibleCells(CollectibleCollection, state);
        }

        /// <summary>
        /// Maps a page state to the count shown on the bar. Completed shows the full total (for
        /// example 12 of 12) and Future shows 0. Current re-reads owned progress from the
        /// collection and also stores it in SouvenirsProgressOnCurrentCollection. Any other state
        /// value stays at 0.
        /// </summary>
        int GetSouvenirsProgressByCollectionState(CollectibleRewardCompletionState state)
        {
            int progress = 0;
            switch (state)
            {
                case CollectibleRewardCompletionState.Completed:
                    progress = CollectibleCollection.GetTotalQuantityCount();
                    break;
                case CollectibleRewardCompletionState.Current:
                    SouvenirsProgressOnCurrentCollection = CollectibleCollection.GetOwnedCountTowardsProgress();
                    progress = SouvenirsProgressOnCurrentCollection;
                    break;
                case CollectibleRewardCompletionState.Future:
                    progress = 0;
                    break;
            }

            return progress;
        }

        /// <summary>
        /// Called with active false both when the location is already expired on appear and when
        /// the timer expires; the management controller's visibility follows active and animate.
        /// </summary>
        private void SetButtonsActive(bool active, bool animate)
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();

            specialDestinationMenuView.SetButtonsActive(active: false, animate: animate);

            if (CollectibleManagementViewController != null)
            {
                CollectibleManagementViewController.SetViewIsVisible(active, animated: animate);
            }
        }

        /// <summary>
        /// Reads the completion count fresh from CollectionRewardsHelper, using the collection's
        /// location key.
        /// </summary>
        int GetCompletionsCount()
        {
            var specialLocationKey = CollectibleCollection.LocationKey;
            return CollectionRewardsHelper.Instance.GetNumberCompletions(specialLocationKey);
        }

        public void AnimateCollectionRewardCompletion(int completionIndex, System.Action onComplete = null)
        {
            RewardsViewController.AnimateCollectionCompletion(completionIndex, onComplete);
        }

        void BackButtonPressedHandler(object sender, System.EventArgs args)
        {
            SpecialDestinationManager.Instance.CloseSpecialDestinationMenu();
        }

        void PlayButtonPressedHandler(object sender, System.EventArgs args)
        {
            SpecialDestinationManager.Instance.GotoSpecialDestinationShow(SpecialLocation);
        }

        void CollectibleButtonPressedHandler(object sender, CollectibleButtonPressedEventArgs args)
        {
            UIService.Instance.ShowCollectibleDescriptionView(args.CommodityKey, SelectedCollectionRewardState);
        }

        void TimerTickHandler(object sender, System.EventArgs args)
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();
            // Rebuilds the label on every tick from the timer's formatted remaining time,
            // upper-cased after the ENDS IN prefix.
            specialDestinationMenuView.TimeRemaining = string.Format("ENDS IN {0}", LocationTimer.FormattedTimeRemaining().ToUpper());
        }

        void TimerExpiredHandler(object sender, System.EventArgs args)
        {
            var specialDestinationMenuView = GetView<SpecialDestinationMenuView>();
            specialDestinationMenuView.TimeRemaining = null;
            // On expiry the label is cleared and the buttons are turned off with animation.
            SetButtonsActive(active: false, animate: true);
        }

        void ClaimButtonPressedHandler(object sender, System.EventArgs eventArgs)
        {
            // Input stays blocked until the rewards view reports that the current collection page
            // is open; only then is the claim sent to the manager.
            InputBlockerVC.SafeSetActive(true);

            OpenCurrentCollectionPage(() =>
            {
                InputBlockerVC.SafeSetActive(false);
                SpecialDestinationManager.Instance.ClaimCollectionReward(SpecialLocation);
            });
        }

        void MoreCollectiblesButtonPressedHandler(object sender, System.EventArgs eventArgs)
        {
            // Same block, open and unblock sequence as the claim handler, but it ends in the gift
            // box store for this location instead of a claim.
            InputBlockerVC.SafeSetActive(true);
            OpenCurrentCollectionPage(() =>
            {
                InputBlockerVC.SafeSetActive(false);

                var locationInfo = new LocationInfo(SpecialLocation);
                CollectibleManagementViewController.OpenGiftBoxStore(locationInfo, 560);
            });
        }

        void RewardsPageChangedHandler(object sender, RewardsPageChangedEventArgs args)
        {
            // Stored first so that later collectible-button presses open descriptions for this
            // page. The bar then jumps without animation to that page's count; a Future page, for
            // example, shows 0.
            SelectedCollectionRewardState = args.CollectionRewardState;
            var souvenirProgress = GetSouvenirsProgressByCollectionState(SelectedCollectionRewardState);

            UpdateSouvenirsProgressBar(souvenirProgress, animate: false);

            UpdateCollectiblesLockedPanel(SelectedCollectionRewardState);

            UpdateCollectibleCellsState(SelectedCollectionRewardState);
        }

        public void Handle(CollectibleCollectionUpdatedEvent evt)
        {
            // Domain-event entry point; it is called only while registered between ViewWillAppear
            // and ViewWillDisappear.
            CollectibleCollectionUpdated(evt.CollectibleCollection);
        }
    }
}
