/*
 * Runs the popup shown when the player is short of tickets: it offers a diamond-priced ticket
 * recharge and an incentivized video as the alternative. ViewDidLoad works out the cheapest entry
 * cost across available locations and embeds the watch-ads button. ViewWillAppear and
 * ViewDidDisappear attach and detach the ad handler and the inventory event handler as a pair.
 * GetOutOfTicketPurchasePopupInfo builds the popup data (diamond cost, texts, current diamond and
 * ticket balances), which OpenPopup shows and Handle rebuilds after each ticket inventory change.
 * UpdateView compares the ticket balance with MinEntryCost to decide both the refill state and
 * whether ads may be offered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Ads;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Utilities;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.OutOfTicket
{
	/// <summary>
	/// Listens for inventory updates only between ViewWillAppear and ViewDidDisappear, when it is
	/// registered with DomainEvents.
	/// </summary>
	public class OutOfTicketPopupViewController : ConfirmPurchasePopupViewController, IDomainEventHandler<InventoryItemUpdatedEvent>
	{
		#region local variables
		/// <summary>
		/// The delegate is copied into each PurchasePopupInfo when it is built, so it must be
		/// assigned before GetOutOfTicketPurchasePopupInfo runs.
		/// </summary>
		public System.Action<PurchaseInfo.PriceOption, bool> AttemptPurchase { get; set; }
		/// <summary>
		/// Also invoked directly, one second after an ad reward is saved, to close the popup.
		/// </summary>
		public System.Action QuitOutOfTicketPopup { get; set; }
		public System.Action<PurchaseInfo.PriceOption> PopupDisappeared { get; set; }
		/// <summary>
		/// Tickets still missing to reach the adjusted cap, clamped at zero; for example cap 5 with
		/// 2 owned gives 3, and 7 owned (above cap) gives 0.
		/// </summary>
		public int TicketRefillAmount 
		{
			get
			{
				var ticket = CurrentTicket;
				var neededRefillAmount = ticket.AdjustedCap - ticket.OwnedCount();
				return Math.Max(neededRefillAmount, 0);
			}
		}
		/// <summary>
		/// Looked up again on every access; the cast yields null if the energy commodity is not a
		/// Tickets instance, which the assert reports.
		/// </summary>
		private Tickets CurrentTicket
		{
			get
			{
				var ticket = InventoryService.Instance.FindCommodity(CommodityKeys.Energy) as Tickets;
				WoFDebug.Assert(ticket != null, "Ticket cannot be null after user logged in.");
				return ticket;
			}
		}

		/// <summary>
		/// Lowest ticket cost of any available location; stays at Int32.MaxValue when there are
		/// none, so any balance then counts as too low.
		/// </summary>
		private int MinEntryCost { get; set; }
		private WatchAdsButtonViewController WatchAdsButtonVC { get; set; }
		#endregion
			
		#region view
		public OutOfTicketPopupViewController() : base() {}

		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			return new NavigationHeaderStateRequest(HeaderConfig.MinimizedCurrencies(), false);
		}

		protected override void ViewDidLoad()
		{
			base.ViewDidLoad();

			var view = GetView<OutOfTicketPopupView>();

			//minEntryCost is needed to disable Ads button and enable store button.
			MinEntryCost = Int32.MaxValue;
			foreach (LocationInfo locationInfo in InventoryManager.Instance.GetAvailableLocations(false))
			{
				// Keeps the running minimum, e.g. costs 3, 5 and 2 leave 2.
				MinEntryCost = Math.Min(locationInfo.Location.EnergyCost, MinEntryCost);
			}
			view.MinEntryCost = MinEntryCost;

			AddViewControllerPanel(BasePanelDepth + 100);

			// The ad button controller is created once per load; its event is hooked up only while
			// the view is visible.
			WatchAdsButtonVC = ViewControllerExtensions.InstantiateUiViewController<WatchAdsButtonViewController>();
			var adsButtonText = AdsSettings.GetAdsButtonText(StoreConfigurations.IncentivizedItem.TicketQuantity,
				CommodityKeys.Energy);
			WatchAdsButtonVC.Setup(view.WatchAdsButtonWidget, adsButtonText);
			AddChild(WatchAdsButtonVC, view.WatchAdsButtonWidget.transform);
		}

		protected override void ViewWillAppear()
		{
			base.ViewWillAppear();
			// Paired with the unsubscribe in ViewDidDisappear so repeated appearances never stack
			// duplicate handlers.
			WatchAdsButtonVC.StartVideoAds += StartVideoAdsHandler;
			DomainEvents.RegisterDomainEventHandler(this);
		}

		protected override void ViewDidDisappear()
		{
			base.ViewDidDisappear();
			WatchAdsButtonVC.StartVideoAds -= StartVideoAdsHandler;
			DomainEvents.UnregisterDomainEventHandler(this);
		}

		/// <summary>
		/// Stores the data as PopupInfo before drawing, and shows the all-refilled state when no
		/// tickets are missing.
		/// </summary>
		public void OpenPopup(PurchasePopupInfo data)
		{
			PopupInfo = data;
			UpdateView(data, isAllTicketRefilled: TicketRefillAmount == 0);
			SetViewIsVisible(true);
		}

		/// <summary>
		/// When a price option is passed, its cost quantity replaces the view's MinEntryCost and
		/// its trigger source wins over the storeTriggerSource argument.
		/// </summary>
		public PurchasePopupInfo GetOutOfTicketPurchasePopupInfo(PurchaseInfo.PriceOption
			costPriceOption = null, 
			PurchaseInfo.StoreTriggerSource storeTriggerSource = PurchaseInfo.StoreTriggerSource.Unknown)
		{
			if (costPriceOption != null)
			{
				GetView<OutOfTicketPopupView>().MinEntryCost = costPriceOption.Cost.Quantity;
				storeTriggerSource = costPriceOption.TriggerSource;
			}

			var ticketCount = TicketRefillAmount;
			var gemCost = new Cost(MeldeVex.Common.Constants.CommodityKeys.Diamonds, StoreConfigurations.OutOfTicket.RechargeCostDiamonds);
			var title = StoreSettings.OutOfTicket.GetTitle(ticketCount, CurrentTicket.AdjustedCap);
			var body = StoreSettings.OutOfTicket.GetBody(ticketCount, CurrentTicket.AdjustedCap);
			// Diamonds come first and tickets last; UpdateView reads the last balance as the
			// ticket count, so this order must be kept.
			var priceCategories = new List<string> { gemCost.CommodityKey, CommodityKeys.Energy };
			// Balances parallel to priceCategories, read from the inventory at build time.
			var currentAmounts = new int[priceCategories.Count];

			for (int i = 0; i < currentAmounts.Length; i++)
			{
				currentAmounts[i] = InventoryService.Instance.GetInventoryItemQuantity(priceCategories[i]);
			}

			// The recharge is priced in diamonds with currency adjustment set to Skip.
			var info = new PurchasePopupInfo
			{
				PurchaseInfo =
					new PurchaseInfo(
						gemCost,
						title,
						body,
						string.Empty,
						currencyAdjustment: PurchaseInfo.CurrencyAdjustmentType.Skip,
						triggerSource: storeTriggerSource),
				PurchaseAction = AttemptPurchase,
				QuitAction = QuitOutOfTicketPopup,
				PopupClosedAction = PopupDisappeared
			};

			info.PriceCategories = priceCategories.ToArray();
			info.CurrentAmounts = currentAmounts;

			return info;
		}

		/// <summary>
		/// Reacts only to ticket changes; the rebuilt info has no price option, so its trigger
		/// source is Unknown and the view's MinEntryCost is left as it was.
		/// </summary>
		public void Handle(InventoryItemUpdatedEvent evt)
		{
			if (evt.CommodityKey == CommodityKeys.Energy)
			{
				var outOfTicketInfo = GetOutOfTicketPurchasePopupInfo();
				UpdateView(outOfTicketInfo, isAllTicketRefilled: TicketRefillAmount == 0);
				SetViewIsVisible(true, false);
			}
		}

		private void UpdateView(PurchasePopupInfo info, bool isAllTicketRefilled = false)
		{
			var view = GetView<OutOfTicketPopupView>();
			// True when the ticket balance is below the cheapest entry, e.g. 3 tickets against a
			// cost of 5.
			var shouldDisablePurchaseRefill = info.CurrentAmounts[info.CurrentAmounts.Length - 1] < MinEntryCost;
			view.Setup(info, shouldDisablePurchaseRefill, isAllTicketRefilled);

			// Ads are offered only when the player cannot afford an entry and a video for the
			// ticket placement is available.
			WatchAdsButtonVC.AllowShowAds = shouldDisablePurchaseRefill &&
			                                AdsService.Instance.IsIncentivizedVideoAvaliableByPlacement(IncentivizedVideoPlacement.ticket);
		}
		#endregion

		#region privates
		/// <summary>
		/// Starts the video; the reward callback grants the configured ticket quantity through the
		/// inventory service behind an activity indicator.
		/// </summary>
		private void StartVideoAdsHandler(object obj, EventArgs args)
		{
			AdsService.Instance.StartIncentVideo(() =>
			{
				var prize = new Prize(CommodityKeys.Energy, StoreConfigurations.IncentivizedItem.TicketQuantity);
				UIService.Instance.ShowActivityIndicator("Saving Your Rewards", true);
				InventoryService.Instance.AdjustInventory(
					prize.CommodityKey,
					prize.Quantity,
					LedgerEntryType.IncentivizedVideoWatched,
					ReferenceType.Offer,
					"Watch incentivized video for Ticket",
					null,
					error =>
					{
						UIService.Instance.HideActivityIndicator();
						// On a save error the alert is shown and the popup stays open, with no
						// reward recorded.
						if (error != null)
						{
							AlertService.Instance.AlertGenericNetworkError(error, null);
							return;
						}

						// Records the granted tickets as the purchased option on the base
						// controller, tagged with the world tour trigger source.
						PurchasedPriceOption = new PurchaseInfo.PriceOption(
							new Cost(prize.CommodityKey, prize.Quantity),
							PurchaseInfo.CurrencyAdjustmentType.Skip,
							PurchaseInfo.StoreTriggerSource.ShowStart_WorldTour);

						AnalyticsService.Instance.TrackIncentAd(AdInfo.AdLocation.TicketPopup,
							prize, null);
						PatAudioManager.Instance.PlayAudio(PatAudioClip.IAP.Tickets);

						// Waits one second before closing the popup.
						CoEx.WaitAndCallback(CoEx.Instance, 1f, () => {QuitOutOfTicketPopup();});
					});
			}, 
			IncentivizedVideoPlacement.ticket);
		}
		#endregion
	}
}
