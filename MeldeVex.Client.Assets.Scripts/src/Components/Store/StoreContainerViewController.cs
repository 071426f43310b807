/*
 * Runs the store screen as a two-tab container, with a diamonds tab and a crafting gacha tab built
 * as child view controllers when the view loads and handed to a tab controller. Init must run
 * before the view loads, because ViewDidLoad reads the stored open context and start tab. While
 * the view is visible it listens to the view's buttons, to the diamonds tab's purchase event and
 * to StoreUpdatedEvent domain events. ViewWillDisappear removes those same handlers and reports
 * whether a purchase happened during the visit. Tab badges are recomputed on appear, on each tab
 * switch and on each store update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    public class StoreContainerViewController : ViewController, IDomainEventHandler, IDomainEventHandler<StoreUpdatedEvent>
    {
        /// <summary>
        /// Raised when the view's back button is pressed; the container only forwards the press, so
        /// subscribers decide how the store is left.
        /// </summary>
        internal event EventHandler StoreClosed;

        /// <summary>
        /// Stored by Init and passed on to the diamonds tab in ViewDidLoad; it stays Unknown (value
        /// 0) if Init was never called.
        /// </summary>
        private StoreEnterInfo.StoreEnterContext OpenContext { get; set; }
        private HelpButtonViewController HelpButtonVC { get; set; }
        /// <summary>
        /// Cast to int and used as the starting tab index, so it relies on the enum values matching
        /// the order in which tabs are added to StoreTabContentVCs.
        /// </summary>
        private StoreSettings.StoreTabCategory StartTabCategory { get; set; }
        private TabController<StoreTabContentViewController> TabController { get; set; }
        private DiamondsStoreViewController DiamondsStoreVC { get; set; }
        private CraftingGachaStoreViewController CraftingGachaStoreVC { get; set; }
        /// <summary>
        /// List order defines tab indices: Diamonds is added first (index 0) and Gachas second
        /// (index 1), matching the int casts used in ActivateStoreTab and the TabController
        /// constructor.
        /// </summary>
        private List<StoreTabContentViewController> StoreTabContentVCs { get; set; }
        /// <summary>
        /// Reset on each appear, set by PurchaseMadeHandler and reported to analytics on disappear,
        /// so it covers a single visit.
        /// </summary>
        private bool MadePurchaseThisVisit { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            HeaderConfig headerConfig = new HeaderConfig(
                ButtonConfig.Back(ButtonState.Enabled),
                ButtonConfig.Leaderboards(ButtonState.Disabled),
                ButtonConfig.Tickets(ButtonState.Enabled),
                ButtonConfig.Diamonds(ButtonState.Disabled)
            );

            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        public StoreSettings.StoreTabCategory CurrentStoreTabCategory
        {
            get
            {
                // Before ViewDidLoad has built the TabController this reports Diamonds instead of
                // failing on a null controller.
                return TabController == null ? StoreSettings.StoreTabCategory.Diamonds : TabController.ActiveVC.TabCategory;
            }
            set
            {
                // Deferred because TabController is null until the view loads; once loaded, the
                // tab switches only when the requested category differs, which avoids a redundant
                // activation and badge refresh.
                ExecuteWhenLoaded(delegate
                {
                    if (TabController.ActiveVC.TabCategory != value)
                    {
                        ActivateStoreTab(value);
                    }
                });
            }
        }

        #region Public Method
        public void ActivateStoreTab(StoreSettings.StoreTabCategory category)
        {
            // The category's int value is the tab index, e.g. Gachas maps to index 1 because it
            // was the second tab added.
            TabController.Activate((int)category, true);
            // Refreshed after switching so the newly active tab drops its badge and the tab just
            // left can show one again.
            UpdateTabBadges();
        }

        /// <summary>
        /// Must be called before the view loads, since ViewDidLoad consumes both values to set up
        /// the diamonds tab and the starting tab.
        /// </summary>
        public void Init(StoreEnterInfo.StoreEnterContext openContext, StoreSettings.StoreTabCategory startTabCategory)
        {
            OpenContext = openContext;
            StartTabCategory = startTabCategory;
        }
        #endregion

        #region Private Methods
        #region Lifecycle - Internal
        protected override void ViewDidLoad()
        {
            StoreContainerView storeView = GetView<StoreContainerView>();

            storeView.Init();

            StoreTabContentVCs = new List<StoreTabContentViewController>();

            // Created first so that its position in StoreTabContentVCs is index 0, matching the
            // Diamonds category value used as a tab index.
            DiamondsStoreVC = InstantiateTabViewController<DiamondsStoreViewController>(StoreSettings.StoreTabCategory.Diamonds);
            DiamondsStoreVC.Init(OpenContext);
            StoreTabContentVCs.Add(DiamondsStoreVC);

            CraftingGachaStoreVC = InstantiateTabViewController<CraftingGachaStoreViewController>(StoreSettings.StoreTabCategory.Gachas);
            StoreTabContentVCs.Add(CraftingGachaStoreVC);

            // Built only after both tabs are in the list, because the list fixes the tab indices
            // the controller uses.
            TabController = new TabController<StoreTabContentViewController>(StoreTabContentVCs, storeView.Tabs, (int)StartTabCategory, true);

            // The help button topic is the diamonds one whichever tab is active.
            CreateHelpButton();
        }

        private void CreateHelpButton()
        {
            StoreContainerView storeView = GetView<StoreContainerView>();
            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(storeView.HelpButtonSpawnContainer.transform, true, null);
            HelpButtonVC.Setup(HelpShiftSettings.DiamondsId, storeView.HelpButtonSpawnContainer, false, true);
        }

        private TabViewController InstantiateTabViewController<TabViewController> (StoreSettings.StoreTabCategory category)  where TabViewController : StoreTabContentViewController
        {
            // Created without a parent and then attached with AddChild below under the container
            // that matches the category.
            TabViewController vc = ViewControllerExtensions.InstantiateUiViewController<TabViewController>(null, false);

            // Any category other than Diamonds is placed in the crafting gacha container.
            Transform tabTransform = category == StoreSettings.StoreTabCategory.Diamonds ? 
                GetView<StoreContainerView>().DiamondsStoreContainer : GetView<StoreContainerView>().CraftinGachaStoreContainer;

            AddChild(vc, tabTransform, false);

            return vc;
        }

        protected override void ViewDidAppear()
        {
            // Cleared at the start of each visit so the left-store analytics event reflects only
            // purchases made since this appearance.
            MadePurchaseThisVisit = false;

            StoreContainerView storeView = GetView<StoreContainerView>();

            storeView.BackButtonPressed += BackButtonPressedHandler;
            storeView.DiamondStoreTabPressed += DiamondStoreTabPressedHandler;
            storeView.GachasTabPressed += GachasTabPressedHandler;
           
            DiamondsStoreVC.PurchaseMade += PurchaseMadeHandler;

            // Recomputed on every appearance because offers or sales may have changed while the
            // store was hidden.
            UpdateTabBadges();
            // Registered only while visible; ViewWillDisappear unregisters it, so Handle runs only
            // between appear and disappear.
            DomainEvents.RegisterDomainEventHandler<StoreUpdatedEvent>(this);
        }

        protected override void ViewWillDisappear()
        {
            // Each subscription made in ViewDidAppear is removed here, so repeated appear and
            // disappear cycles do not add duplicate handlers.
            DiamondsStoreVC.PurchaseMade -= PurchaseMadeHandler;

            StoreContainerView storeView = GetView<StoreContainerView>();
            storeView.BackButtonPressed -= BackButtonPressedHandler;
            storeView.DiamondStoreTabPressed -= DiamondStoreTabPressedHandler;
            storeView.GachasTabPressed -= GachasTabPressedHandler;

            // Reports the per-visit flag, which is true if the diamonds tab raised PurchaseMade at
            // least once since the last appear.
            Singleton<AnalyticsService>.Instance.TrackLeftStore(MadePurchaseThisVisit);
            DomainEvents.UnregisterDomainEventHandler<StoreUpdatedEvent>(this);
        }
        #endregion

        #region  Events
        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            StoreClosed.InvokeIfNotNull(null);	
        }

        private void PurchaseMadeHandler(object sender, EventArgs args)
        {
            MadePurchaseThisVisit = true;
        }

        private void DiamondStoreTabPressedHandler(object sender, EventArgs e)
        {
            ActivateStoreTab(StoreSettings.StoreTabCategory.Diamonds);
        }

        private void GachasTabPressedHandler(object sender, EventArgs e)
        {
            ActivateStoreTab(StoreSettings.StoreTabCategory.Gachas);
            // Sent on every press of the gachas tab, including when that tab is already active,
            // because ActivateStoreTab is called unconditionally.
            Singleton<AnalyticsService>.Instance.TrackCraftingGachaStoreOpen(CraftingGachaContext.Store);
        }
        #endregion


        /// <summary>
        /// For each tab, the active one gets a null badge and every other tab gets the configured
        /// badge text only when the store has a limited-time offer or sale for it. Example: with
        /// Diamonds active and a sale on gachas, Gachas gets the text for "CraftingGachaStore" and
        /// Diamonds gets null.
        /// </summary>
        private void UpdateTabBadges()
        {
            foreach (StoreTabContentViewController vc in StoreTabContentVCs)
            {
                string badgeText = null;
                StoreSettings.StoreTabCategory tabCategory = vc.TabCategory;

                // Do not display badge for the currently active tab (since user is already looking at the offers)
                if (tabCategory != TabController.ActiveVC.TabCategory)
                {
                    // Turns the category into the key used to look up its badge text in
                    // configuration.
                    string storeContext = GetStoreContextByTabCategory(tabCategory);
                    bool isThereLimitedTimeOfferOrSale = Singleton<StoreManager>.Instance.IsThereLimitedTimeOfferOrSale(tabCategory);
                    // Display badge only if there is a limited-time offer/sale for the category)
                    badgeText = isThereLimitedTimeOfferOrSale ? GameConfigurations.Store.GetTabBadgeText(storeContext) : null;
                }

                // Called for every tab, including with null, so a tab that no longer qualifies has
                // its old text replaced.
                SetTabBadgeText(tabCategory, badgeText);
            }
        }

        /// <summary>
        /// Unsupported categories trigger a debug assertion and return an empty key instead of
        /// throwing.
        /// </summary>
        private string GetStoreContextByTabCategory(StoreSettings.StoreTabCategory tabCategory)
        {
            switch (tabCategory)
            {
                case StoreSettings.StoreTabCategory.Diamonds:
                    return "DiamondStore";

                case StoreSettings.StoreTabCategory.Gachas:
                    return "CraftingGachaStore";
            }

            WoFDebug.AssertFormatted(false, "Tab category {0} need to be supported", tabCategory);
            return string.Empty;
        }

        private void SetTabBadgeText(StoreSettings.StoreTabCategory tabCategory, string text)
        {
            StoreContainerView storeView = GetView<StoreContainerView>();
            // The update is skipped when the view is invalid or destroyed, since badge updates can
            // also arrive through the domain event.
            if (!storeView.IsInvalidOrDestroyed())
            {
                storeView.SetTabBadgeText(tabCategory, text);
            }
        }

        #region DomainEvents
        /// <summary>
        /// Refreshes badges whenever the store reports an update while this controller is
        /// registered.
        /// </summary>
        public void Handle(StoreUpdatedEvent evt)
        {
            UpdateTabBadges();
        }
        #endregion

        #endregion
    }
}
