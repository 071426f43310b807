/*
 * Pageable carousel of store banners that rotates on its own. UpdateBanners rebuilds one page per
 * listing, choosing the prefab and setup method from the listing's runtime type. Each setup
 * subscribes this view to that cell's events, and the view re-raises them as its own
 * PurchaseStarted, PurchaseMade and TimerExpired. Update moves on one page, wrapping to the first,
 * once the configured rotate time has passed since the last page settled. It skips this while
 * auto-rotation is off, a scroll is running or the user is dragging. UnregisterEventHandlers must
 * run before Cleanup, while the cells still exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Components.StarterPack;
using MeldeVex.Client.Assets.Scripts.Components.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Controls;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public class StoreMarqueeView : PageableScrollView<StoreMarqueeCell>
	{
		[Header("Page meter")] [SerializeField] private MeterDisplay _pageMeter = null;

		[SerializeField]
		[Header("Marquee prefabs")] private Transform _subscriptionPrefab = null;

		[SerializeField] private Transform _starterPackPrefab = null;
		[SerializeField] private Transform _craftingGachaBannerPrefab = null;
		[SerializeField] private Transform _defaultBannerPrefab = null;

		public event EventHandler PurchaseStarted;
		public event EventHandler PurchaseMade;
		public event EventHandler TimerExpired;

		/// <summary>
		/// Time the current page was first shown. It is reset on rebuild and whenever a scroll
		/// finishes, and Update measures it against the rotate time.
		/// </summary>
		private DateTime LastDisplayTime { get; set; }
		private int MaxPages
		{
			get { return PageContainer.Count; }
		}

		internal bool IsScheduledScrollEnabled { get; set; }

		/// <summary>
		/// The meter counts from one, so page index 0 shows one filled step.
		/// </summary>
		internal int IndicatedPage
		{
			set { _pageMeter.SetMeterFilledAmount(value + 1, null); }
		}

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return View.HardwareBackButtonSupport.Ignore; }
		}

		protected override void OnAwake()
		{
			BasePanelDepth = 995;
		}

		internal override void Init()
		{
			base.Init();
			// Auto-rotation starts enabled here. Pressing the scroll view or a purchase starting
			// in the controller turns it off, and Init turns it back on.
			IsScheduledScrollEnabled = true;
		}

		internal void UpdateBanners(List<StoreListingSku> items)
		{
			// Old pages are cleared first. Listings of any other type get no page, so the page
			// count can be smaller than items.Count.
			Cleanup();
			LastDisplayTime = DateTime.UtcNow;
			// Each lambda captures this iteration's listing and casts the created cell to the
			// matching cell type, so each prefab must carry that cell component.
			foreach (StoreListingSku localItem in items)
			{
				if (localItem is StarterPackStoreListing)
				{
					CreatePageContainerSubView(_starterPackPrefab,
						(cell, index) => SetupStarterPackCell((StarterPackBannerCell) cell, (StarterPackStoreListing) localItem));
				}
				else if (localItem is CraftingGachaBannerStoreListing)
				{
					CreatePageContainerSubView(_craftingGachaBannerPrefab,
						(cell, index) => SetupGachaBannerCell((CraftingGachaBannerCell) cell, (CraftingGachaBannerStoreListing) localItem));
				}
				else if (localItem is SubscriptionStoreListing)
				{
					CreatePageContainerSubView(_subscriptionPrefab,
						(cell, index) => SetupSubscriptionCell((SubscriptionBannerCell) cell, (SubscriptionStoreListing) localItem));
				}
				else if (localItem is StoreFallBackListing)
				{
					CreatePageContainerSubView(_defaultBannerPrefab,
						(cell, index) => SetupFallBackBannerCell((StoreFallBackBannerCell) cell, (StoreFallBackListing) localItem));
				}
			}
			// Only the first page is activated before the grid is laid out. An empty list skips
			// this and initialises the meter with zero steps.
			if (PageContainer.Count > 0)
			{
				PageContainer[0].SafeActivate();
			}
			Grid.Reposition();
			_pageMeter.InitMeter(PageContainer.Count);
			IndicatedPage = 0;
			JumpToPage(0);
		}

		internal void UnregisterEventHandlers()
		{
			// Each branch mirrors the matching Register method, so any handler added there must
			// also be removed here.
			foreach (StoreMarqueeCell cell in PageContainer)
			{
				if (cell is StarterPackBannerCell)
				{
					UnregisterStarterPackCellEventHandlers((StarterPackBannerCell) cell);
				}
				if (cell is CraftingGachaBannerCell)
				{
					UnregisterGachaCellEventHandlers((CraftingGachaBannerCell) cell);
				}
				if (cell is SubscriptionBannerCell)
				{
					UnregisterSubscriptionCellEventHandlers((SubscriptionBannerCell) cell);
				}
				if (cell is StoreFallBackBannerCell)
				{
					UnregisterFallBackBannerCellEventHandlers((StoreFallBackBannerCell) cell);
				}
			}
		}

		internal void Cleanup()
		{
			ClearSubViews();
		}

		private void SetupStarterPackCell(StarterPackBannerCell cell, StarterPackStoreListing item)
		{
			cell.Init(item);
			RegisterStarterPackCellEventHandlers(cell);
		}

		private void RegisterStarterPackCellEventHandlers(StarterPackBannerCell cell)
		{
			cell.PurchaseStarted += PurchaseStartedHandler;
			cell.PurchaseMade += PurchaseMadeHandler;
			cell.TimerExpired += ItemTimerExpiredHandler;
		}

		private void UnregisterStarterPackCellEventHandlers(StarterPackBannerCell cell)
		{
			cell.TimerExpired -= ItemTimerExpiredHandler;
			cell.PurchaseMade -= PurchaseMadeHandler;
			cell.PurchaseStarted -= PurchaseStartedHandler;
		}

		private void SetupGachaBannerCell(CraftingGachaBannerCell cell, CraftingGachaBannerStoreListing item)
		{
			cell.Init(item);
			RegisterGachaCellEventHandlers(cell);
		}

		/// <summary>
		/// From gacha banners this view listens only for purchase starts, not for purchases made or
		/// timer expiries.
		/// </summary>
		private void RegisterGachaCellEventHandlers(CraftingGachaBannerCell cell)
		{
			cell.PurchaseStarted += PurchaseStartedHandler;
		}

		private void UnregisterGachaCellEventHandlers(CraftingGachaBannerCell cell)
		{
			cell.PurchaseStarted -= PurchaseStartedHandler;
		}

		private void SetupSubscriptionCell(SubscriptionBannerCell cell, SubscriptionStoreListing item)
		{
			cell.Init(item);
			RegisterSubscriptionCellEventHandlers(cell);
		}

		private void RegisterSubscriptionCellEventHandlers(SubscriptionBannerCell cell)
		{
			cell.PurchaseStarted += PurchaseStartedHandler;
			cell.PurchaseMade += PurchaseMadeHandler;
			// Subscription expiry and offer expiry both map to the same TimerExpired event.
			cell.SubscriptionTimerExpired += ItemTimerExpiredHandler;
			cell.OfferTimerExpired += ItemTimerExpiredHandler;
		}

		private void UnregisterSubscriptionCellEventHandlers(SubscriptionBannerCell cell)
		{
			cell.OfferTimerExpired -= ItemTimerExpiredHandler;
			cell.SubscriptionTimerExpired -= ItemTimerExpiredHandler;
			cell.PurchaseMade -= PurchaseMadeHandler;
			cell.PurchaseStarted -= PurchaseStartedHandler;
		}

		private void SetupFallBackBannerCell(StoreFallBackBannerCell cell, StoreFallBackListing item)
		{
			cell.Init(item);
			RegisterFallBackBannerCellEventHandlers(cell);
		}

		private void RegisterFallBackBannerCellEventHandlers(StoreFallBackBannerCell cell)
		{
			cell.PurchaseStarted += PurchaseStartedHandler;
			cell.PurchaseMade += PurchaseMadeHandler;
		}

		private void UnregisterFallBackBannerCellEventHandlers(StoreFallBackBannerCell cell)
		{
			cell.PurchaseStarted -= PurchaseStartedHandler;
			cell.PurchaseMade -= PurchaseMadeHandler;
		}

		protected override void NextPage()
		{
			base.NextPage();
			// Clamped to the last page: with 3 pages, index 2 stays 2 instead of becoming 3.
			CurrentPageIndex = Math.Min(CurrentPageIndex + 1, MaxPages - 1);
		}

		protected override void PreviousPage()
		{
			base.PreviousPage();
			// Clamped at 0, so going back from the first page stays on it.
			CurrentPageIndex = Math.Max(CurrentPageIndex - 1, 0);
		}

		protected override void Update()
		{
			base.Update();
			if (!IsScheduledScrollEnabled)
			{
				return;
			}
			float autoRotateTime = StoreConfigurations.Marquee.AutoRotateTime;
			// A zero rotate time is logged and replaced with 5 seconds, because zero would start a
			// new scroll as soon as the last one ends.
			if (Mathf.Approximately(autoRotateTime, 0f))
			{
				WoFDebug.LogError("Store Marquee auto-rotate time is invalid.", null);
				autoRotateTime = 5f;
			}
			float elapsedTime = (float) (DateTime.UtcNow - LastDisplayTime).TotalSeconds;
			// With 3 pages on page 2, the modulo wraps the target to page 0. LastDisplayTime is
			// reset only when a scroll finishes, so no second scroll starts while one is running.
			if (MaxPages > 0 && !IsAutoScrolling && !Dragging && elapsedTime >= autoRotateTime)
			{
				ScrollToPage((CurrentPageIndex + 1) % MaxPages);
			}
		}

		protected override void OnScrollingStarted()
		{
		}

		protected override void OnScrollingFinished()
		{
			// The settled page drives the meter and restarts the rotate countdown.
			IndicatedPage = CurrentPageIndex;
			LastDisplayTime = DateTime.UtcNow;
		}

		protected override void OnDragScrollViewPressed(bool isPressed)
		{
			if (isPressed)
			{
				// Any press stops auto-rotation, and releasing does not restart it.
				IsScheduledScrollEnabled = false;
			}
		}

		/// <summary>
		/// Re-raised with this view as the sender, not the cell that raised it.
		/// </summary>
		private void PurchaseStartedHandler(object sender, EventArgs args)
		{
			PurchaseStarted.InvokeIfNotNull(this);
		}

		private void PurchaseMadeHandler(object sender, EventArgs args)
		{
			PurchaseMade.InvokeIfNotNull(this);
		}

		private void ItemTimerExpiredHandler(object sender, EventArgs args)
		{
			TimerExpired.InvokeIfNotNull(this);
		}
	}
}
