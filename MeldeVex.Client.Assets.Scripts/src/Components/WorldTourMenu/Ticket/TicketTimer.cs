/*
 * Counts down to a ticket's next recharge. Setting Ticket starts the countdown, but a null ticket
 * does nothing and a full ticket starts nothing. A ticket with invalid time raises
 * GotInvalidTicket instead. Each run-out restarts the countdown for the next recharge.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using TimeUnit = MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer.TimeUnit;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Ticket
{
	public class TicketTimer : DateTimeTimerModel
	{
		public TicketTimer(Tickets ticket) : base(" : ")
		{
			// Uses " : " as the separator and shows minutes as the largest unit.
			HighestTimeUnitToDisplay = TimeUnit.Minute;
			Ticket = ticket;
		}

		private Tickets _ticket;
		public Tickets Ticket {
			get { return _ticket; }
			set 
			{
				_ticket = value;

				if (_ticket == null)
				{
					return;
				}

				if (!_ticket.IsTimeValid())
				{
					GotInvalidTicket.InvokeIfNotNull(this);
					return;
				}

				StartForTicket();
			}
		}

		internal event EventHandler GotInvalidTicket;

		protected override void TimerRanOut()
		{
			StartForTicket();
		}

		private void StartForTicket()
		{
			if (Ticket == null || Ticket.IsFull) return;

			var now = DateTime.UtcNow;

			// Remaining time is the recharge length minus the time elapsed since it began. For
			// example, a 10-minute recharge started 4 minutes ago leaves 6 minutes.
			var until = Ticket.RechargeTime - (now - Ticket.RechargeStartTime);

			// A recharge that has already elapsed expires at once instead of starting with a zero
			// or negative span.
			if (until.Ticks <= 0)
			{
				OnTimerExpired();
				return;
			}

			Start(until);
		}
	}
}
