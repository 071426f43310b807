/*
 * Checks that a ticket still waiting to recharge has recharge time left. A ticket that is not full
 * but has zero or negative remaining time is logged as an error and reported invalid.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class TicketsExtensions
    {
        public static bool IsTimeValid(this Tickets ticket)
        {
            if (!ticket.IsFull)
            {
                // Remaining time is RechargeTime minus the time since RechargeStartTime; a
                // 10-minute recharge started 12 minutes ago leaves minus 2 minutes and fails.
                if ((ticket.RechargeTime - (System.DateTime.UtcNow - ticket.RechargeStartTime)).Ticks <= 0)
                {
                    WoFDebug.LogError("What? why we got a ticket already expired? Maybe local time is in future?");
                    return false;
                }
            }

            return true;
        }
    }
}
