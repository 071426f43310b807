/*
 * Shows the crafting screen with a prize-plans tab and a redeemed-prizes tab, and routes the
 * view's button events to tab switching, analytics and dismissal. Init stores the dismiss callback
 * and the starting tab, logs the screen opening and clears the unseen prize-plan state.
 * ViewDidLoad later reads the stored starting tab to build the tab controller, so Init has to run
 * first or the enum's default value is used. Handlers are attached in ViewDidAppear and removed in
 * ViewWillDisappear.
 */
using System;
using System.Collections.Generic;

using TorneVik.Common;

using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
	public class CraftingViewController : ViewController
	{
		#region Properties

		private Action DismissView { get; set; }
		/// <summary>
		/// Cast to int and used as an index into TabbedViewControllers, so its numeric value has to
		/// match the list order: PrizePlans at 0, RedeemedPrizes at 1.
		/// </summary>
		private CraftingConstants.CraftingTabCategory DefaultTabCategory { get; set; }

		private List<CraftingTabContentViewController> TabbedViewControllers { get; set; }
		private TabController<CraftingTabContentViewController> TabController { get; set; }

		private HelpButtonViewController HelpButtonVC { get; set; }

		#endregion

		#region NavigationRequestProvider

		public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(HeaderConfig.MinimizedCurrencies());
		}

		#endregion
		#region Lifecycle
		public void Init(CraftingConstants.CraftingTabCategory defaultTabCategory, Action onDismiss, string openContext)
		{
			DismissView = onDismiss;
			DefaultTabCategory = defaultTabCategory;

			// The analytics context comes from the starting tab, and the caller's openContext
			// string is passed through as-is.
			Singleton<AnalyticsService>.Instance.TrackCraftScreenOpen(AnalyticsCraftingContextFromTabCategory(defaultTabCategory), openContext);
			// Runs on every opening, whichever tab is the starting one.
			Singleton<CraftingService>.Instance.ResetUnseenPrizePlans();
		}

		/// <summary>
		/// Maps a tab to its analytics context; any category other than PrizePlans and
		/// RedeemedPrizes is reported as CraftingMenu.
		/// </summary>
		private CraftingContext AnalyticsCraftingContextFromTabCategory(CraftingConstants.CraftingTabCategory tab)
		{
			switch (tab)
			{
				case CraftingConstants.CraftingTabCategory.PrizePlans:
					return CraftingContext.PrizePlans;
				case CraftingConstants.CraftingTabCategory.RedeemedPrizes:
					return CraftingContext.Reedeem;
				default:
					return CraftingContext.CraftingMenu;
			}
		}

		protected override void ViewDidLoad()
		{
			AddViewControllerPanel(UISettings.BaseDepths.CraftingDepths.CraftingMenuBasePanelDepth, true);

			var view = GetView<CraftingView>();
			view.Init();

			// Set up tabbed section.
			TabbedViewControllers = new List<CraftingTabContentViewController>()
			{
				InstantiateTabViewController<CraftingPrizePlansTabViewController>(),
				InstantiateTabViewController<CraftingRedeemedPrizesTabViewController>()
			};
			// The list order sets the tab indices: the prize-plans child is index 0 and the
			// redeemed-prizes child is index 1, which the tab-press handlers rely on.
			TabController = new TabController<CraftingTabContentViewController>(TabbedViewControllers, view.Tabs, (int)DefaultTabCategory, true);

			// Instantiate HelpButtonViewController.
			HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(view.HelpButtonSpawnContainer.transform);
			HelpButtonVC.Setup(HelpShiftSettings.CraftingId, view.HelpButtonSpawnContainer, false, true);
		}

		private TabViewController InstantiateTabViewController<TabViewController>() where TabViewController : CraftingTabContentViewController
		{
			// The child is created with no parent, placed under the crafting view's transform, and
			// then registered as a child controller.
			var tabViewController = ViewControllerExtensions.InstantiateUiViewController<TabViewController>(null, false);
			tabViewController.gameObject.InitTransform(GetView<CraftingView>().transform);
			AddChild(tabViewController, tabViewController.transform, false);
			return tabViewController;
		}

		protected override void ViewDidAppear()
		{
			var view = GetView<CraftingView>();
			// Subscribing here and unsubscribing in ViewWillDisappear stops the handlers from
			// stacking up when the view appears more than once.
			view.BackButtonPressed += BackButtonPressedHandler;
			view.PrizePlansTabPressed += PrizePlansTabPressedHandler;
			view.RedeemedPrizesTabPressed += RedeemedPrizesTabPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<CraftingView>();
			view.BackButtonPressed -= BackButtonPressedHandler;	
			view.PrizePlansTabPressed -= PrizePlansTabPressedHandler;
			view.RedeemedPrizesTabPressed -= RedeemedPrizesTabPressedHandler;
		}
		#endregion

		#region Event Handlers

		private void BackButtonPressedHandler(object sender, EventArgs args)
		{
			// Leaving the screen clears the unseen redeemable-recipe state and hides any tutorial
			// prompt before the dismiss callback runs.
			Singleton<CraftingService>.Instance.ResetUnseenRedeemablePrizePlansRecipes();

            Singleton<TutorialService>.Instance.HidePrompt((Action)null);
			DismissView.SafeCall();
		}

		void PrizePlansTabPressedHandler (object sender, EventArgs args)
		{
			// Index 0 is the prize-plans tab; a tab switch is logged with CraftingMenu as the open
			// context.
			TabController.Activate(0, true);

			Singleton<AnalyticsService>.Instance.TrackCraftScreenOpen(CraftingContext.PrizePlans, CraftingContext.CraftingMenu.ToString());
		}

		void RedeemedPrizesTabPressedHandler (object sender, EventArgs args)
		{
			// Index 1 is the redeemed-prizes tab, the second entry in TabbedViewControllers.
			TabController.Activate(1, true);

			Singleton<AnalyticsService>.Instance.TrackCraftScreenOpen(CraftingContext.Reedeem, CraftingContext.CraftingMenu.ToString());
		}

		#endregion
	}
}
