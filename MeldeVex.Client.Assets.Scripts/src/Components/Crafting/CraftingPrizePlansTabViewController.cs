/*
 * Drives the crafting tab that lists prize plans. When the view appears it subscribes to the
 * view's buttons and to domain events, then either fetches the tutorial prize plan or refreshes
 * the available plans, and finally plays the crafting tutorial against the controllers built so
 * far. Each plan becomes a child CraftingPrizePlanViewController in the scroll view, with the
 * tutorial plan moved first and a next-destination transform reparented into the scroll table.
 * PrizePlanVCs is the shared state; it is only filled when empty, so a change to the list needs
 * forceUpdate to clear it first. Subscriptions made on appear are undone before disappearing, and
 * the plan controllers are removed once the view has disappeared.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;
using TorneVik.Client.Services;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting 
{
    public class CraftingPrizePlansTabViewController :
        CraftingTabViewController,
        IDomainEventHandler<CraftingPrizePlansUpdatedEvent>,
        IDomainEventHandler<OwnedCraftingGachasCountUpdatedEvent>
    {
        /// <summary>
        /// Added to the redeem button's position, in this controller's local space, to place the
        /// tutorial arrow 310 units to its right.
        /// </summary>
        private readonly Vector3 _tutorialArrowPositionOffset = new Vector3(310, 0, 0);

        /// <summary>
        /// Controllers for the plans currently in the scroll view; created in Init, filled by
        /// UpdatePrizePlansViewControllers and emptied by RemovePrizePlanVCs.
        /// </summary>
        private List<CraftingPrizePlanViewController> PrizePlanVCs { get; set; }
        private CraftingPrizePlanTutorialManager TutorialManager { get; set; }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Created once per load, so the same manager serves every appearance of the tab.
            TutorialManager = new CraftingPrizePlanTutorialManager();
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            var view = GetView<CraftingPrizePlansTabView>();
            view.ViewCollectionButtonPressed += ViewCollectionButtonPressedHandler;

            view.GetMoreLettersButtonPressed += GetMoreLettersButtonPressedHandler;

            // Registered before Init starts its requests; ViewWillDisappear unregisters it, so
            // Handle stops receiving events once the tab is leaving.
            DomainEvents.RegisterDomainEventHandler(this);

            Init();
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            DomainEvents.UnregisterDomainEventHandler(this);

            var view = GetView<CraftingPrizePlansTabView>();
            view.ViewCollectionButtonPressed -= ViewCollectionButtonPressedHandler;
            view.GetMoreLettersButtonPressed -= GetMoreLettersButtonPressedHandler;
        }

        protected override void ViewDidDisappear()
        {
            base.ViewDidDisappear();

            // Plans are torn down on each disappearance, so the list is empty again when the tab
            // next appears.
            RemovePrizePlanVCs();
        }

        private void Init()
        {
            // Kept across appearances; only the first Init creates it.
            if (PrizePlanVCs == null)
            {
                PrizePlanVCs = new List<CraftingPrizePlanViewController>();
            }

            // Three paths: a locked feature shows only the next-destination transform; with the
            // FirstCraftingItem prompt pending the tutorial plan is fetched first; otherwise plans
            // are refreshed with prizePlanAlreadyGranted set to true.
            if (CraftingService.Instance.FeatureUnlocked)
            {
                if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FirstCraftingItem))
                {
                    GetTutorialPrizePlan();
                }
                else
                {
                    UpdateAvailablePrizePlans(true);
                }
            }
            else
            {
                AddNextDestinationTransformToScrollView();
            }

            // The badge is refreshed on every path, including the locked one.
            UpdateCraftingGachaCountBadge();
        }

        private void UpdateCraftingGachaCountBadge()
        {
            // Counts only gachas in the "LetterGachaPack" category.
            CraftingGachaCount = CraftingGachaService.Instance.GetPlayerCraftingGachaCountByCategory("LetterGachaPack");
        }

        /// <summary>
        /// Write-only bridge to the view's badge, also driven by the
        /// OwnedCraftingGachasCountUpdatedEvent handler.
        /// </summary>
        private int CraftingGachaCount
        {
            set
            {
                var view = GetView<CraftingPrizePlansTabView>();

                // Skips the write when the view is invalid or destroyed instead of touching it.
                if (view.IsInvalidOrDestroyed())
                {
                    return;
                }

                view.CraftingGachaCount = value;
            }
        }

        private void GetTutorialPrizePlan()
        {
            UIService.Instance.ShowActivityIndicator(CraftingConstants.CraftingScreen.CraftingTutorialPrizePlanLoadingText, true);

            // The callback hides the indicator first, on success and failure alike.
            CraftingService.Instance.GetTutorialPrizePlan((prizePlanDto, error) =>
            {
                UIService.Instance.HideActivityIndicator();

                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(error, (alertResponse) =>
                    {
                        if (alertResponse.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            // Accept repeats the whole request; any other button ends the flow
                            // here.
                            GetTutorialPrizePlan();
                        }
                    });
                }
                else
                {
                    // A null plan with no error is passed on as prizePlanAlreadyGranted = true; a
                    // returned plan gives false.
                    UpdateAvailablePrizePlans(prizePlanDto == null);
                }
            });
        }

        private void UpdateAvailablePrizePlans(bool prizePlanAlreadyGranted)
        {
            UIService.Instance.ShowActivityIndicator("Loading", true);

            CraftingService.Instance.UpdateAvailablePrizePlans((error) =>
            {
                UIService.Instance.HideActivityIndicator();

                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(error, (response) =>
                    {
                        if (response.ButtonTypePressed == AlertButtonType.Accept)
                        {
                            // The retry keeps the original prizePlanAlreadyGranted value.
                            UpdateAvailablePrizePlans(prizePlanAlreadyGranted);
                        }
                    });
                }
                else
                {
                    // While the first crafting prompt is pending, the unlocked and unseen plan
                    // markers are reset after every successful refresh.
                    if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FirstCraftingItem))
                    {
                        CraftingService.Instance.ResetUnlockedPrizePlans();
                        CraftingService.Instance.ResetUnseenPrizePlans();
                    }

                    // Reached whether or not the prompt is complete; the tutorial manager receives
                    // the flag either way.
                    ShowCraftingTutorial(prizePlanAlreadyGranted);
                }
            });
        }

        private void ShowCraftingTutorial(bool prizePlanAlreadyGranted)
        {
            // Deferred to the end of the frame; PrizePlanVCs is searched at that point, not when
            // the callback was scheduled.
            this.CallbackAtEndOfFrame(() =>
            {
                var tutorialPrizePlanId = GameConfigurations.Crafting.TutorialPrizePlanId;
                // If the tutorial plan has no controller, both the prompt transform and the arrow
                // position are left null.
                var tutorialPrizePlanVC = PrizePlanVCs?.Find((prizePlanVC) => prizePlanVC.PrizePlanId == tutorialPrizePlanId);

                // The arrow position converts the redeem button's world position into this
                // controller's local space, then adds the offset; a button at local (100, 40, 0)
                // gives (410, 40, 0).
                var config = new CraftingPrizePlanTutorialConfig
                {
                    PrizePlanAlreadyGranted = prizePlanAlreadyGranted,
                    PlayTutorialRewardAnimation = GetView<CraftingPrizePlansTabView>().PlayTutorialRewardAnimation,

                    TutorialPromptPreInit = GetView<CraftingPrizePlansTabView>().ResetScrollView,
                    TutorialPromptTransform = tutorialPrizePlanVC == null ? null : tutorialPrizePlanVC.transform,
                    TutorialPromptCustomArrowPosition = tutorialPrizePlanVC == null ? null : (Vector3?)transform.InverseTransformPoint(tutorialPrizePlanVC.RedeemButtonTransform.position) + _tutorialArrowPositionOffset
                };

                TutorialManager.ShowCraftingTutorial(config);
            });
        }

        protected override void UpdateScrollViewItems(PrizePlanType prizePlanType, bool forceUpdate = false)
        {
            // Controllers are rebuilt or kept first, so the type filter below covers every current
            // controller.
            UpdatePrizePlansViewControllers(forceUpdate);
            ShowPrizePlansWithPlanType(prizePlanType);
        }

        private void UpdatePrizePlansViewControllers(bool forceUpdate = false)
        {
            // Without forceUpdate an existing list is kept as it is, because controllers are only
            // created below when the list is empty.
            if (forceUpdate && PrizePlanVCs.Count > 0)
            {
                RemovePrizePlanVCs();
            }

            var prizePlans = CraftingService.Instance.AvailablePrizePlans;
            var prizePlanPrizes = CraftingService.Instance.PrizePlanPrizes;

            // Reorders prizePlans in place before controllers are created, so the tutorial plan's
            // controller is added first.
            MoveTutorialPrizePlanToTheTop(prizePlans);

            if (PrizePlanVCs.Count == 0 && prizePlans.Count > 0)
            {
                foreach (var prizePlan in prizePlans)
                {
                    var prizePlanVC = ViewControllerExtensions.InstantiateUiViewController<CraftingPrizePlanViewController>(null, true);
                    // Find returns null when no prize has this plan's id, so Init may receive
                    // null.
                    prizePlanVC.Init(prizePlan, prizePlanPrizes.Find((p) => p.PrizePlanId == prizePlan.Id));
                    AddItemToScrollView(prizePlanVC);
                    PrizePlanVCs.Add(prizePlanVC);
                }
            }

            // Runs on every update, even when no controllers were created.
            AddNextDestinationTransformToScrollView();
        }

        private void MoveTutorialPrizePlanToTheTop(List<PrizePlanDto> prizePlans)
        {
            var tutorialPrizePlanId = GameConfigurations.Crafting.TutorialPrizePlanId;

            // A missing id only asserts; the list order is left unchanged.
            if (tutorialPrizePlanId == null)
            {
                WoFDebug.Assert(false, "Tutorial prize plan id config must not be null!");
                return;
            }

            // With T as the tutorial id, [A, T, B] becomes [T, A, B]; if T is absent nothing
            // moves.
            PrizePlanDto tutorialPrizePlan = prizePlans.Find((prizePlanDto) => prizePlanDto.Id == tutorialPrizePlanId);

            if (tutorialPrizePlan != null)
            {
                prizePlans.Remove(tutorialPrizePlan);
                prizePlans.Insert(0, tutorialPrizePlan);
            }
        }

        private void AddNextDestinationTransformToScrollView()
        {
            var view = GetView<CraftingPrizePlansTabView>();

            if (view != null)
            {
                // Moves the transform into the scroll table and activates it; the scroll view is
                // reset after the reparenting.
                view.NextDestinationTransform.parent = view.ScrollTable.transform;
                view.NextDestinationTransform.ResetLocalTransform();
                view.NextDestinationTransform.SafeActivate();
                view.ResetScrollView();
            }
        }

        private void RemoveNextDestinationTransformFromScrollView()
        {
            var view = GetView<CraftingPrizePlansTabView>();

            if (view != null)
            {
                // Counterpart of AddNextDestinationTransformToScrollView: puts the transform back
                // under the view itself and hides it.
                view.NextDestinationTransform.parent = view.transform;
                view.NextDestinationTransform.ResetLocalTransform();
                view.NextDestinationTransform.SafeDeactivate();
                view.ResetScrollView();
            }
        }

        private void RemoveItemsFromScrollView()
        {
            foreach (var prizePlanVC in PrizePlanVCs)
            {
                RemoveItemFromScrollView(prizePlanVC);
            }

            PrizePlanVCs.Clear();

            // Detached last, after the plan controllers have left the scroll view.
            RemoveNextDestinationTransformFromScrollView();
        }

        private void ShowPrizePlansWithPlanType(PrizePlanType prizePlanType)
        {
            foreach (var prizePlanVC in PrizePlanVCs)
            {
                // PrizePlanType.Undefined works as "show all"; any other type shows only the plans that
                // match it.
                Boolean enablePrizePlanVC = prizePlanType == PrizePlanType.Undefined || prizePlanType == prizePlanVC.PrizePlanType;
                prizePlanVC.SafeSetActive(enablePrizePlanVC);
            }
        }

        private void RemovePrizePlanVCs()
        {
            RemoveItemsFromScrollView();
            PrizePlanVCs.Clear();
        }

        private void ViewCollectionButtonPressedHandler(object sender, EventArgs args)
        {
            // Opens the ingredients collection view through the view manager singleton.
            Singleton<CraftingPrizePlanViewManager>.Instance.OpenIngredientsCollectionView();
        }

        private void GetMoreLettersButtonPressedHandler(object sender, EventArgs args)
        {
            // Opens the store at the gacha tab with the crafting menu as entry context, then
            // records the store opening in analytics.
            UIService.Instance.OpenStore(StoreEnterInfo.StoreEnterContext.CraftingMenu, StoreSettings.StoreTabCategory.Gachas);
            AnalyticsService.Instance.TrackCraftingGachaStoreOpen(AnalyticModels.CraftingGachaContext.CraftingMenu);
        }

        public void Handle(CraftingPrizePlansUpdatedEvent evt)
        {
            // Passes true to the base class's UpdateScrollView on every prize plan update.
            UpdateScrollView(true);
        }

        public void Handle(OwnedCraftingGachasCountUpdatedEvent evt)
        {
            UpdateCraftingGachaCountBadge();
        }
    }
}
