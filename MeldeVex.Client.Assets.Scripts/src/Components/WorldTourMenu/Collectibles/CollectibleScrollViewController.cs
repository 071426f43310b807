/*
 * Drives the souvenir collection screen for one world-tour location. Init stores the location,
 * loads that location's collectible collection from InventoryManager and caches the owned and
 * total counts, so it must run before the view loads. ViewDidLoad then builds the scroll view, a
 * rewards child controller, optional management buttons, a help button and an input blocker.
 * Paging in the rewards child sets the selected reward state and tier index, which then drive the
 * progress bar, the descriptions of tapped souvenirs and analytics. Claim and more-souvenirs
 * presses block input and page the rewards panel to the current tier, then either refresh
 * inventory to claim or open the gift box store.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using UnityEngine;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    public class CollectibleScrollViewController : ViewController, 
        IDomainEventHandler<CollectibleCollectionUpdatedEvent>
    {
        /// <summary>
        /// Loaded from InventoryManager in SetCurrentLocation and after a claim, and replaced by a
        /// CollectibleCollectionUpdatedEvent for the same location. GetSouvenirOrientation reads
        /// the same index here and in the scroll view's CollectibleButtons.
        /// </summary>
        public CollectibleCollection CollectibleCollection { get; private set; }

        CollectibleRewardsViewController CollectibleRewardsVC
        {
            get;
            set;
        }

        bool ShouldIncludeGiftBoxPurchaseButtons { get; set; }

        /// <summary>
        /// Null until CreateCollectibleManagementButtons builds either the inline or the standard
        /// management controller; ShowCollectibleButtons uses that null to decide whether to do
        /// anything.
        /// </summary>
        ViewController CollectibleManagementVC
        {
            get;
            set;
        }

        /// <summary>
        /// Null both when no controller exists and when it lacks this interface, so every caller
        /// checks it first.
        /// </summary>
        ICollectibleManagement CollectibleManagement
        {
            get { return CollectibleManagementVC as ICollectibleManagement; }
        }

        /// <summary>
        /// Only controllers that implement this interface offer the more-souvenirs button and the
        /// gift box store; otherwise this is null and those features are skipped.
        /// </summary>
        ICollapsableCollectibleManagement CollapsableCollectibleManagement
        {
            get { return CollectibleManagementVC as ICollapsableCollectibleManagement; }
        }

        HelpButtonViewController HelpButtonVC
        {
            get;
            set;
        }

        /// <summary>
        /// Added to ViewManager inactive in ViewDidLoad, switched on only while the rewards panel
        /// pages before a claim or store opening, and removed in ViewWillDisappear.
        /// </summary>
        InputBlockerViewController InputBlockerVC
        { 
            get; 
            set; 
        }

        Action OnViewFinished { get; set; }

        LocationInfo CurrentLocationInfo { get; set; }

        /// <summary>
        /// Tier page shown in the rewards panel, set on each page change and sent with the view and
        /// store analytics events.
        /// </summary>
        int SelectedCollectionTierPageIndex { get; set; }

        /// <summary>
        /// Starts as Current in SetCurrentLocation; page changes overwrite it, and it is passed
        /// along when a souvenir's description opens.
        /// </summary>
        CollectibleRewardCompletionState SelectedCollectionRewardState { get; set; }

        /// <summary>
        /// Owned count used by the progress bar; UpdateCollectiblesProgressBar adds to it and
        /// selecting the Current page rereads it from the collection.
        /// </summary>
        int SouvenirsProgressOnCurrentCollection { get; set; }
        int TotalSouvenirsCount { get; set; }

        bool UseInlineStore => GameConfigurations.GiftBoxes.UseInlineStore;

        #region ViewController
        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        /// <summary>
        /// Currencies are minimized; while GameManager reports IsInWorldTourShowRewards, the ticket
        /// and diamond buttons are disabled and the inbox button is hidden.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = HeaderConfig.MinimizedCurrencies();

            if(GameManager.Instance.IsInWorldTourShowRewards)
            {
                headerConfig.DisableButtons(ButtonType.Tickets, ButtonType.Diamonds);
                headerConfig.HideButton(ButtonType.Inbox);
            }

            return new NavigationHeaderStateRequest(headerConfig);
        }
        #endregion

        #region Public
        /// <summary>
        /// ViewDidLoad passes CollectibleCollection to the scroll view and the rewards controller,
        /// so this must be called first. The callback runs when the back button is pressed.
        /// </summary>
        public void Init(LocationInfo location, bool includeGiftBoxPurchaseButton, Action viewDismissedCallback)
        {
            ShouldIncludeGiftBoxPurchaseButtons = includeGiftBoxPurchaseButton;
            SetCurrentLocation(location);
            OnViewFinished = viewDismissedCallback;
        }

        /// <summary>
        /// Finds the key's index in the collection and returns the transform orientation of the
        /// button at that same index, with its scale replaced by the button parent's scale; a key
        /// at index 2 uses CollectibleButtons[2].
        /// </summary>
        public OrientationInfo GetSouvenirOrientation(String commodityKey)
        {
            CollectibleScrollView scrollView = GetView<CollectibleScrollView>();
            CollectibleCollection collectibleCollection = CollectibleCollection;

            for (int i = 0; i < collectibleCollection.Count; i++)
            {
                var collectibleData = collectibleCollection[i];

                if (collectibleData.Key == commodityKey)
                {
                    CollectibleButton collectibleButton = scrollView.CollectionCell.CollectibleButtons[i];
                    OrientationInfo orientationInfo = collectibleButton.transform.GetOrientationInfo();
                    orientationInfo.LocalScale = collectibleButton.ButtonParentLocalScale;
                    return orientationInfo;
                }
            }
            // The key is unknown here, so it is reported through WoFDebug.ThrowException; if
            // control returns, the scroll view's own orientation is given instead.
            WoFDebug.ThrowException(string.Format("commodity not found: {0}", commodityKey));
            return scrollView.transform.GetOrientationInfo();
        } 

        public OrientationInfo GetOverallProgressBarOrientation()
        {
            var scrollView = GetView<CollectibleScrollView>();
            return scrollView.GetProgressBarOrientationInfo;
        }

        public OrientationInfo GetCurrentCollectionRewardOrientation()
        {
            // Null until ViewDidLoad has created the rewards controller.
            return CollectibleRewardsVC == null ? null : CollectibleRewardsVC.CurrentRewardOrientation;
        }
        
        /// <summary>
        /// Unless forceCreate is set, this only runs onComplete while no management controller
        /// exists. The buttons are told the collection is claimable only when it is loaded and
        /// complete.
        /// </summary>
        public void ShowCollectibleButtons(bool animated = false, Action onComplete = null, bool forceCreate = false)
        {
            if (CollectibleManagementVC == null && !forceCreate)
            {
                onComplete.SafeCall();
                return;
            }

            
            // Does nothing if the controller already exists.
            CreateCollectibleManagementButtons();

            if (CollectibleManagement != null)
            {
                CollectibleManagement.ShowButtons(CollectibleCollection != null && CollectibleCollection.IsComplete, animated, onComplete);
            }
        }

        public void HideCollectibleButtons()
        {
            if (CollectibleManagement != null)
            {
                CollectibleManagement.HideButtons();
            }
        }

        public void AnimateCollectionCompletion(int completionIndex, Action onComplete = null)
        {
            // The rewards controller is used without a null check, so ViewDidLoad must have run.
            CollectibleRewardsVC.AnimateCollectionCompletion(completionIndex, onComplete);
        }

        /// <summary>
        /// After a box has opened, the reward tiers follow the collection as it now stands, as the
        /// special destination menu does after its box openings.
        /// </summary>
        public void HandleBoxOpenDisplayUpdate()
        {
            if (CollectibleRewardsVC != null)
            {
                CollectibleRewardsVC.UpdateCollectionCompletion();
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Called from Init, when the scroll view may not exist yet, so the name is set here only
        /// if the view does and ViewDidLoad sets it again.
        /// </summary>
        void SetCurrentLocation(LocationInfo locationInfo)
        {
            CurrentLocationInfo = locationInfo;

            var scrollView = GetView<CollectibleScrollView>();
            if (scrollView != null)
            {
                scrollView.LocationName = locationInfo.Location.Name;
            }

            CollectibleCollection = InventoryManager.Instance.GetCollectibleCollection(locationInfo.Location.Key);

            SelectedCollectionRewardState = CollectibleRewardCompletionState.Current;

            // Both counts are read once here; later changes come through
            // UpdateCollectiblesProgressBar or through the Current page in
            // GetSouvenirsProgressByCollectionState.
            SouvenirsProgressOnCurrentCollection = CollectibleCollection.GetOwnedCountTowardsProgress();
            TotalSouvenirsCount = CollectibleCollection.GetTotalQuantityCount();
        }

        protected override void ViewDidLoad()
        {
            var scrollView = GetView<CollectibleScrollView>();
            
            // Relies on Init having set CollectibleCollection and the cached counts.
            scrollView.Init(CollectibleCollection);

            scrollView.SetCollectiblesOverallProgressBar(SouvenirsProgressOnCurrentCollection, TotalSouvenirsCount, false);

            if(CurrentLocationInfo != null)
            {
                scrollView.LocationName = CurrentLocationInfo.Location.Name;
            }

            CollectibleRewardsVC = ViewControllerExtensions.InstantiateUiViewController<CollectibleRewardsViewController>();
            CollectibleRewardsVC.Init(CollectibleCollection, 3);
            CollectibleRewardsVC.DeferRemovalUntilParentDidDisappear = true;
            // Page changes from the rewards panel drive CollectibleRewardsPageChangedHandler;
            // ViewWillDisappear detaches it again.
            CollectibleRewardsVC.CollectibleRewardsPageChanged += CollectibleRewardsPageChangedHandler;
            AddChild(CollectibleRewardsVC, scrollView.transform);

            // Without this flag the management buttons are built only when ShowCollectibleButtons
            // is called with forceCreate.
            if (ShouldIncludeGiftBoxPurchaseButtons)
            {
                CreateCollectibleManagementButtons();
            }

            // From here on Handle receives collection updates, until ViewWillDisappear unregisters
            // this controller.
            DomainEvents.RegisterDomainEventHandler(this);

            if (CurrentLocationInfo != null)
            {
                InventoryService.Instance.ResetUnseenCollectibles(CurrentLocationInfo.Location.Key);
            }

            HelpButtonVC = ViewControllerExtensions.InstantiateChildUiViewController<HelpButtonViewController>(this, scrollView.HelpButtonSpawnContainer.transform);
            HelpButtonVC.Setup(HelpShiftSettings.SouvenirsId, scrollView.HelpButtonSpawnContainer);

            // The blocker starts inactive and is only switched on around the paging before a claim
            // or store opening.
            InputBlockerVC = ViewControllerExtensions.InstantiateUiViewController<InputBlockerViewController>();
            ViewManager.Instance.AddViewController(InputBlockerVC);
            InputBlockerVC.SafeSetActive(false);
        }

        protected override void ViewWillAppear()
        {
            // Tells other listeners that the screen for this location is opening; ViewDidDisappear
            // raises the matching false event.
            DomainEvents.Raise(new CollectibleScreenVisibilityChangedEvent(true, CurrentLocationInfo));
        }

        protected override void ViewDidAppear()
        {
            var scrollView = GetView<CollectibleScrollView>();

            // Press handlers are attached on appear and detached in ViewWillDisappear, so presses
            // count only while the screen is shown.
            scrollView.BackButtonPressed += BackButtonEventHandler;
            scrollView.CollectibleButtonPressed += CollectibleButtonPressedHandler;

            // Covers a management controller that already exists; one built later while the screen
            // is visible registers itself in CreateCollectibleManagementButtons.
            RegisterCollectibleManagementHandlers();

            // Dereferences CurrentLocationInfo, so Init must have been given a location.
            AnalyticsService.Instance.TrackSouvenirCollectionView(CurrentLocationInfo.Location.Id, SelectedCollectionTierPageIndex);
        }

        protected override void ViewWillDisappear()
        {
            var scrollView = GetView<CollectibleScrollView>();
            scrollView.BackButtonPressed -= BackButtonEventHandler;
            scrollView.CollectibleButtonPressed -= CollectibleButtonPressedHandler;

            UnregisterCollectibleManagementHandlers();

            if(CollectibleRewardsVC != null)
            {
                CollectibleRewardsVC.CollectibleRewardsPageChanged -= CollectibleRewardsPageChangedHandler;
            }

            if (InputBlockerVC != null)
            {
                ViewManager.Instance.RemoveViewController(InputBlockerVC);
            }

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        protected override void ViewDidDisappear()
        {
            DomainEvents.Raise(new CollectibleScreenVisibilityChangedEvent(false, CurrentLocationInfo));
        }

        protected override void ViewDidBecomeVisible()
        {
            // Never creates the management buttons here; it only re-shows ones that exist, with
            // animation.
            ShowCollectibleButtons(animated: true, onComplete: null, forceCreate: false);
        }

        /// <summary>
        /// Builds the management controller once. It picks the inline version when the GiftBoxes
        /// configuration enables the inline store, then parents it under the scroll view's
        /// management container.
        /// </summary>
        void CreateCollectibleManagementButtons()
        {
            if (CollectibleManagementVC == null)
            {
                var scrollView = GetView<CollectibleScrollView>();
                
                if (UseInlineStore)
                {
                    CollectibleInlineManagementViewController collInline = ViewControllerExtensions.InstantiateUiViewController<CollectibleInlineManagementViewController>();

                    collInline.Init(CurrentLocationInfo, 110);

                    CollectibleManagementVC = collInline;
                }
                else
                {
                    CollectibleManagementViewController collectibleManagement = ViewControllerExtensions.InstantiateUiViewController<CollectibleManagementViewController>();

                    collectibleManagement.Init(110, "GET MORE SOUVENIRS");

                    CollectibleManagementVC = collectibleManagement;
                }

                CollectibleManagementVC.DeferRemovalUntilParentDidDisappear = true;

                AddChild(CollectibleManagementVC, scrollView.ManagementButtonsSpawnContainer);

                // If the screen is already visible, ViewDidAppear has passed and would not attach
                // the handlers, so they are attached here.
                if (IsViewVisible)
                {
                    RegisterCollectibleManagementHandlers();
                }
                
            }
        }

        /// <summary>
        /// The null checks let this run before the controller exists and when it lacks the
        /// collapsable interface.
        /// </summary>
        void RegisterCollectibleManagementHandlers()
        {
            if (CollectibleManagement != null)
            {
                CollectibleManagement.ClaimButtonPressed += ClaimButtonPressedHandler;
            }

            if (CollapsableCollectibleManagement != null)
            {
                CollapsableCollectibleManagement.MoreCollectiblesButtonPressed += MoreCollectiblesButtonPressedHandler;
            }
        }

        void UnregisterCollectibleManagementHandlers()
        {
            if (CollectibleManagement != null)
            {
                CollectibleManagement.ClaimButtonPressed -= ClaimButtonPressedHandler;
            }

            if (CollapsableCollectibleManagement != null)
            {
                CollapsableCollectibleManagement.MoreCollectiblesButtonPressed -= MoreCollectiblesButtonPressedHandler;
            }
        }
        #endregion

        #region Event Handlers
        void BackButtonEventHandler(object sender, EventArgs eventArgs)
        {
            OnViewFinished.SafeCall();
        }

        void CollectibleButtonPressedHandler(object sender, CollectibleButtonPressedEventArgs eventArgs)
        {
            UIService.Instance.ShowCollectibleDescriptionView(eventArgs.CommodityKey, SelectedCollectionRewardState);
        }

        /// <summary>
        /// Input is blocked while the rewards panel pages to the current tier, then unblocked just
        /// before the gift box store opens.
        /// </summary>
        void MoreCollectiblesButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            InputBlockerVC.SafeSetActive(true);
            OpenCurrentCollectionPage(() =>
            {
                InputBlockerVC.SafeSetActive(false);
                OpenGiftBoxStore();
            });
        }

        void OpenGiftBoxStore()
        {
            // Without the collapsable interface neither the store nor its analytics event is
            // triggered.
            if (CollapsableCollectibleManagement != null)
            {
                CollapsableCollectibleManagement.OpenGiftBoxStore(CurrentLocationInfo);
                AnalyticsService.Instance.TrackGiftBoxStoreView(CurrentLocationInfo.Location.Id, SelectedCollectionTierPageIndex);
            }
        }

        /// <summary>
        /// Completion is refreshed before paging so the target page matches the owned souvenirs;
        /// with no rewards controller the callback runs at once.
        /// </summary>
        public void OpenCurrentCollectionPage(Action onComplete = null)
        {
            if (CollectibleRewardsVC != null)
            {
                CollectibleRewardsVC.UpdateCollectionCompletion();
                CollectibleRewardsVC.OpenCurrentCollectionPage(onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        void ClaimButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            InputBlockerVC.SafeSetActive(true);
            OpenCurrentCollectionPage(() =>
            {
                InputBlockerVC.SafeSetActive(false);
                ClaimCollection();
            });
        }

        /// <summary>
        /// Refreshes inventory behind a loading indicator, then looks up this location's collection
        /// again. A network error shows an alert and stops. A complete collection opens the claim
        /// reward screen, and afterwards the collection is reloaded and the panel paged to the
        /// current tier; an incomplete one just shows the management buttons again.
        /// </summary>
        void ClaimCollection()
        {
            UIService.Instance.ShowActivityIndicator("Loading", true);
            InventoryService.Instance.UpdateInventory(error =>
            {
                UIService.Instance.HideActivityIndicator();

                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkError(error);
                    return;
                }

                CollectibleCollection collection = InventoryManager.Instance.GetCollectibleCollection(CurrentLocationInfo.Location.Key);
                if (collection.IsComplete)
                {
                    GameManager.Instance.ShowClaimCollectionRewardScreen(CurrentLocationInfo,  () =>
                    {
                        CollectibleCollection = InventoryManager.Instance.GetCollectibleCollection(CurrentLocationInfo.Location.Key);
                        OpenCurrentCollectionPage(null);
                    });
                }
                else
                {
                    ShowCollectibleButtons();
                }  
            });
        }

        void UpdateCollectiblesCount(CollectibleCollection collection)
        {
            CollectibleScrollView scrollView = GetView<CollectibleScrollView>();
            // Skips the update once the scroll view has been destroyed.
            if (!scrollView.IsInvalidOrDestroyed())
            {
                scrollView.UpdateCollectibleCount(collection);
            }
        }

        /// <summary>
        /// Adds to the cached count rather than rereading the collection: 4 owned plus 2 shows 6 of
        /// TotalSouvenirsCount.
        /// </summary>
        public void UpdateCollectiblesProgressBar(int additionalProgress, bool animate)
        {
            SouvenirsProgressOnCurrentCollection = SouvenirsProgressOnCurrentCollection + additionalProgress;
            CollectibleScrollView scrollView = GetView<CollectibleScrollView>();
            scrollView.SetCollectiblesOverallProgressBar(SouvenirsProgressOnCurrentCollection, TotalSouvenirsCount, animate);
        }

        /// <summary>
        /// Completed pages show a full bar and future pages an empty one. The current page rereads
        /// the owned count and also updates the cache, and any other state gives 0. With 12
        /// souvenirs in total, Completed gives 12.
        /// </summary>
        int GetSouvenirsProgressByCollectionState(CollectibleRewardCompletionState state)
        {
            var collectiblesProgress = 0;
            switch (state)
            {
                case CollectibleRewardCompletionState.Completed:
                    collectiblesProgress = TotalSouvenirsCount;
                    break;
                case CollectibleRewardCompletionState.Future:
                    collectiblesProgress = 0;
                    break;
                case CollectibleRewardCompletionState.Current:
                    SouvenirsProgressOnCurrentCollection = CollectibleCollection.GetOwnedCountTowardsProgress();
                    collectiblesProgress = SouvenirsProgressOnCurrentCollection;
                    break;
                default:
                    break;
            }
            return collectiblesProgress;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Ignored once the scroll view is destroyed. Otherwise it stores the page's state and tier
        /// index, restyles the scroll view for that state, sets the bar without animation and logs
        /// a view.
        /// </summary>
        void CollectibleRewardsPageChangedHandler(object sender, SwipeableRewardsPanel.RewardsPageChangedEventArgs args)
        {
            var scrollView = GetView<CollectibleScrollView>();
            if (!scrollView.IsInvalidOrDestroyed())
            {
                SelectedCollectionRewardState = args.CollectionRewardState;
                SelectedCollectionTierPageIndex = args.ActiveCollectionIndex;
                scrollView.SetCollectionState(CollectibleCollection, SelectedCollectionRewardState, args.RequiredRewardToUnlock);
                var progress = GetSouvenirsProgressByCollectionState(args.CollectionRewardState);
                scrollView.SetCollectiblesOverallProgressBar(progress, TotalSouvenirsCount, false);
                AnalyticsService.Instance.TrackSouvenirCollectionView(CurrentLocationInfo.Location.Id, SelectedCollectionTierPageIndex);
            }
        }
        #endregion

        #region DomainEvent Handlers
        public void Handle(CollectibleCollectionUpdatedEvent evt)
        {
            // Only accepted once a collection is loaded and only for the same location key; other
            // locations' updates are ignored.
            if (CollectibleCollection != null && CollectibleCollection.LocationKey == evt.CollectibleCollection.LocationKey)
            {
                CollectibleCollection = evt.CollectibleCollection;
                UpdateCollectiblesCount(evt.CollectibleCollection);
            }
        }
        #endregion
    }
}
