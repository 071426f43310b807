/*
 * Shows the player's ticket count in the header, with a countdown or status label and separate
 * subscriber and non-subscriber layouts. Controllers push state in through write-only properties:
 * TicketTime drives the timer labels, InventoryItem the count, and HasTicketCapIncreaseBuff picks
 * the layout. When the counter is already showing a known count and cap, a new value is animated
 * by a coroutine rather than set at once. QuantityText writes to the labels of both layouts, so
 * either one stays current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Ticket;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class TicketCounterView : InventoryCounterView
	{
		[SerializeField]
		[Header("Font")]
		private UIFont _normalFont;

		[SerializeField]
		private UIFont _goldFont;

		[SerializeField]
		[Header("Timer")]
		private UILabel _ticketTimerLbl;

		[SerializeField]
		private Transform _ticketTimer;

		[Header("Subscriptions")]
		[SerializeField]
		private GameObject _subscriptions;

		[SerializeField]
		private GameObject _nonSubscriptions;

		[SerializeField]
		private UILabel _fullTicketLabel;

		[SerializeField]
		private UILabel _subscriptionQuantityLabel;

		protected int? Cap { get; set; }

		public TicketTimer TicketTime
		{
			set
			{
				string statusText = string.Empty;
				string timerText = string.Empty;

				// A missing ticket, or one outside its time window, shows "Refreshing", and a full
				// one shows "Full"; a countdown is shown only otherwise.
				if (value.Ticket == null || !value.Ticket.IsTimeValid())
				{
					statusText = "Refreshing";
				}
				else if (value.Ticket.IsFull)
				{
					statusText = "Full";
				}
				else
				{
					timerText = value.FormattedTimeRemaining();
				}

				// Without a status label, the status text falls back into the timer label so that
				// it is still displayed.
				if (this._fullTicketLabel == null && string.IsNullOrEmpty(timerText))
				{
					timerText = statusText;
				}

				this._fullTicketLabel.SafeSetTextOrDeactivate(statusText);
				this._ticketTimerLbl.SafeSetTextOrDeactivate(timerText);
			}
		}

		public override WheelCommodity InventoryItem
		{
			set
			{
				Tickets tickets = value as Tickets;

				int quantity = tickets == null ? 0 : tickets.OwnedCount();
				int cap = tickets == null ? 0 : tickets.AdjustedCap;

				// A cap of zero, which includes any value that is not Tickets, is handed to the
				// base class unchanged.
				if (cap > 0)
				{
					// The first value, or one arriving while the counter is hidden, is written
					// straight away; animation needs both a previous quantity and a previous cap.
					if (!Quantity.HasValue || !Cap.HasValue || !IsVisible)
					{
						QuantityText = GetStringForQuantity(quantity);
					}
					else
					{
						int currentQuantity = Quantity.Value;
						int currentCap = Cap.Value;

						if(currentQuantity != quantity || currentCap != cap)
						{
							StopAllCoroutines();
							StartCoroutine(Co_MorphCounter(quantity, cap));
						}
					}

					// These assignments must follow StartCoroutine, because the coroutine runs up
					// to its first yield immediately and reads the old Quantity and Cap as its
					// starting point.
					Quantity = quantity;
					Cap = cap;
				}
				else
				{
					Cap = cap;
					base.InventoryItem = value;
				}
			}
		}

		internal bool HasTicketCapIncreaseBuff
		{
			set
			{
				_subscriptions.SafeSetActive(value);
				_nonSubscriptions.SafeSetActive(!value);
			}
		}

		public bool ButtonActive
		{
			set { _plusButton.SafeSetActive(value); }
		}

		protected string GetStringForQuantityCap(int quantity, int cap)
		{
			return String.Format("{0}/{1}", quantity, cap);
		}

		protected override string GetStringForQuantity(int quantity)
		{
			return quantity.ToString();
		}

		protected override string QuantityText
		{
			set
			{
				_quantityLbl.SafeSetText(value);
				_subscriptionQuantityLabel.SafeSetText(value);
			}
		}

		private IEnumerator Co_MorphCounter(int newQuantity, int newCap)
		{
			int quantity = this.Quantity ?? 0;
			int qDiff = newQuantity - quantity;

			if(qDiff > 0 && _currencyUpdatedAnimation != null)
			{
				_currencyUpdatedAnimation.Play();
			}

			// For example, going from 3 to 5 with a duration of 1 gives 2 per second, so at 0.5
			// seconds the label reads 3 + 1 = 4.
			float qStepPerSecond = qDiff/TransitionSettings.CommodityCounterAnimationDuration;

			int cap = this.Cap ?? 0;
			int cDiff = newCap - cap;
			float cStepPerSecond = cDiff/TransitionSettings.CommodityCounterAnimationDuration;

			float elapsedTime = 0.0f;

			while(elapsedTime < TransitionSettings.CommodityCounterAnimationDuration)
			{
				elapsedTime += Time.deltaTime;

				QuantityText = GetStringForQuantity(quantity + Mathf.RoundToInt(qStepPerSecond * elapsedTime));

				yield return null;
			}

			// The target is written after the loop because frame timing and rounding can leave the
			// last frame off the target.
			QuantityText = GetStringForQuantity(newQuantity);
		}
	}
}
