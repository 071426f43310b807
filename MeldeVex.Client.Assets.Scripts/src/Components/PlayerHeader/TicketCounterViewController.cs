using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Ticket;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	/// <summary>
	/// Drives the ticket counter from the inventory, refill timer and subscription buff, and
	/// re-fetches inventory when tickets expire or arrive invalid.
	/// </summary>
	public class TicketCounterViewController : InventoryCounterViewController
	{
		internal bool SuppressInventoryUpdateCall { get; set; }

		private bool IsRetryingForInvalidTicket { get; set; }

		private TicketTimer Timer { get; set; }

		private bool HasTicketCapIncreaseBuff
		{
			get { return Singleton<SubscriptionsService>.Instance.HasTicketCapIncreaseBuff; }
		}

		protected override void ViewDidLoad()
		{
			base.ViewDidLoad();

			TicketCounterView view = GetView<TicketCounterView>();
			UpdateTicketCapStatus();
		}

		protected override void ViewWillAppear()
		{
			TicketCounterView view = GetView<TicketCounterView>();

			Tickets ticket = Singleton<InventoryService>.Instance.FindCommodity(view.CommodityKey) as Tickets;

			// Handlers are attached before assigning Ticket so that events raised on assignment
			// are not missed.
			Timer = new TicketTimer(ticket);
			Timer.TimerTick += TimerTickHandler;
			Timer.TimerExpired += TicketTimerExpiredHandler;
			Timer.GotInvalidTicket += TicketTimerGotInvalidTicketHandler;
			Timer.Ticket = ticket;
		    base.ViewWillAppear();
		}

		protected override void ViewDidDisappear()
		{
			base.ViewDidDisappear();

			// Unsubscribing here keeps the timer from calling into a hidden view; a new timer is
			// built each time the view appears.
			Timer.TimerTick -= TimerTickHandler;
			Timer.TimerExpired -= TicketTimerExpiredHandler;
			Timer.GotInvalidTicket -= TicketTimerGotInvalidTicketHandler;
		}

		private void TimerTickHandler(object sender, EventArgs args)
		{
			UpdateCounterDisplay();
		}

		private void TicketTimerExpiredHandler(object sender, EventArgs args)
		{
			// During a show, or while suppressed, the server is not asked; only the local display
			// is refreshed.
			if(SuppressInventoryUpdateCall || GameManager.Instance.IsCurrentStateInShow)
			{
				// Skipping update call, probably in the middle of gameplay inventory race condition
				UpdateCounterDisplay();
			}
			else
			{
				RetryHelper.OperationWithRetry(UpdateInventory);
			}
		}

		private void TicketTimerGotInvalidTicketHandler(object sender, EventArgs args)
		{
			// The flag stops overlapping retry chains when the timer reports an invalid ticket
			// repeatedly.
			if(!IsRetryingForInvalidTicket && !SuppressInventoryUpdateCall)
			{
				IsRetryingForInvalidTicket = true;

				// Runs on success or final failure and clears the flag so a later invalid ticket
				// can start a new retry.
				Action<Error> onComplete = error => {
					IsRetryingForInvalidTicket = false;
				};

				RetryHelper.OperationWithRetry(UpdateInventoryAndGetTicket, onFinished: onComplete);
			}
		}

		private void UpdateInventory(Action<Error> onComplete)
		{
			Singleton<InventoryService>.Instance.UpdateInventory(error =>
			{
				// The callback runs before the display refresh, and it runs on errors too, so the
				// retry helper sees every result.
				CoEx.SafeCall(onComplete, error);

				if (error == null)
				{
					UpdateCounterDisplay();
				}
			});
		}

		/*
		 * This method is used when we have had an entry from the Inventory Service for the Ticket Cache
		 * blown out of its time validity. When this happens we need to check to see if this is a server
		 * issue (constantly getting returned invalid tickets even though the tickets are valid and within
		 * their time window) or if the device clock is off. We have to retry 5 times per app session to
		 * make sure the server isn't returning invalid data.
		 */
		private void UpdateInventoryAndGetTicket(Action<Error> onComplete)
		{
			Singleton<InventoryService>.Instance.UpdateInventory(error =>
			{
				// Looks up "Energy" directly rather than the view's key, so it works without a
				// view.
				Tickets ticket = Singleton<InventoryService>.Instance.FindCommodity("Energy") as Tickets;
				if (ticket != null && ticket.IsTimeValid())
				{
					// The Server is giving us good tickets, this means the clocks are off and 
					// the device time has to be set before we let the tickets be granted.
					// Set error to null here so we don't retry a bunch.
					CoEx.SafeCall(onComplete, null);
				}
				else
				{
					// The Server is handing back bad tickets too - we should retry this call a few 
					// times per app session to make sure it isn't a server issue.
					CoEx.SafeCall(onComplete, MeldeVex.Common.Constants.Errors.Ticket.InvalidTime);
				}
			});			
		}

		public override void UpdateCounterDisplay()
		{
			TicketCounterView view = GetView<TicketCounterView>();
			// The view can be absent after unload; all display updates stop here.
			if (view == null)
			{
				return;
			}

			view.TicketTime = Timer;

			base.UpdateCounterDisplay();

			// The plus button shows when tickets are empty or when the buff allows buying a higher
			// cap.
			view.ButtonActive = view.Quantity == 0 || HasTicketCapIncreaseBuff;
		}

		protected override void InventoryItemButtonHandler(object sender, EventArgs args)
		{
			TicketCounterView view = GetView<TicketCounterView>();
			// With the buff and tickets remaining, the button sells the cap increase instead of
			// tickets.
			if (view.Quantity != 0 && HasTicketCapIncreaseBuff)
			{
				CommodityPurchaseButtonHandler(sender, new CommodityPurchaseButtonEventArgs("EnergyCap_11"));
			}
			else
			{
				base.InventoryItemButtonHandler(sender, args);
			}
		}

		public override void Handle(EntireInventoryUpdatedEvent evt)
		{			
			UpdateTicketCapStatus();
			UpdateTickets();
		}

		public override void Handle(InventoryItemUpdatedEvent evt)
		{			
			// Only ticket and ticket-cap changes affect this counter.
			if (SuppressInventoryUpdateEventHandler || !evt.CommodityKey.EqualsAny("Energy", "EnergyCap_11"))
			{
				return;
			}
			
			UpdateTicketCapStatus();
			UpdateTickets();
		}

		private void UpdateTicketCapStatus()
		{
			TicketCounterView view = GetView<TicketCounterView>();
			if (view == null)
			{
				return;
			}
			view.HasTicketCapIncreaseBuff = HasTicketCapIncreaseBuff;
		}

		private void UpdateTickets()
		{
			Tickets ticket = Singleton<InventoryService>.Instance.FindCommodity("Energy") as Tickets;
			if(ticket == null)
			{
				return;
			}

			// Updating the timer first lets the refill notification and the display use the new
			// ticket.
			Timer.Ticket = ticket;
			Singleton<NotificationService>.Instance.ScheduleTicketRefill(ticket);

			UpdateCounterDisplay();
		}
	}
}
