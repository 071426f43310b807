/*
 * Base for analytics managers: it adds the player's four current inventory balances to each custom
 * event, checks the event's extra values and sends the event to CymetecPlatform. Subclasses call
 * ValidateAndTrackCustomEvent, which calls AddBalanceInfoToExtras before checking anything. A
 * static queue, shared by all subclasses, keeps the most recent log lines up to MaxRecentlogCount.
 */
using System.Collections.Generic;
using Cymetec;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    public abstract class AnalyticsBaseManager
    {
        protected AnalyticsBaseManager()
        {
        }

        protected bool IsGuest
        {
            // Counts a missing user as a guest, so this is true whenever UserService has no User,
            // as well as for guest accounts.
            get { return UserService.Instance.User == null || UserService.Instance.User.IsGuest; }
        }

        protected void ValidateAndTrackCustomEvent(string eventName, Dictionary<string, object> extras = null)
        {
            // When the caller passes a dictionary, that same object receives the balance keys and
            // any "NULL" backfills, so the caller sees those changes.
            extras = AddBalanceInfoToExtras(extras);

            if (extras.IsNullOrEmpty())
            {
                CymetecPlatform.Instance.TrackCustomEvent(eventName);
                LeanplumService.Instance.Track(eventName);
                DebugLogExtras(eventName);
            }
            else
            {
                // check each value
                List<string> keysWithNullValue = new List<string>();
                foreach (var extra in extras)
                {
                    string key = extra.Key;
                    object obj = extra.Value;
                    if (obj == null)
                    {
                        WoFDebug.LogWarning("Analytics value for key " + key + " is null!");
                        keysWithNullValue.Add(key);
                    }
                    else
                    {
                        // Only types with IsPrimitive set, plus string, pass. Enums, decimal and
                        // DateTime are not primitive, so passing one trips this assert.
                        WoFDebug.Assert(obj.GetType().IsPrimitive || obj is string, "Analytic values must be primitive types! Value for key " + key + " is not primitive!");
                    }
                }
                foreach (string key in keysWithNullValue)
                {
                    extras[key] = "NULL";   // safe backfill
                }
                CymetecPlatform.Instance.TrackCustomEvent(eventName, extras, true);
                DebugLogExtras(eventName, extras);
            }
        }

        // Helper methods
        protected static Dictionary<string, object> AddBalanceInfoToExtras(Dictionary<string, object> extras = null)
        {
            if (extras == null)
            {
                extras = new Dictionary<string, object>();
            }
            extras["coins_balance"] = InventoryService.Instance.DollarQuantity;
            extras["diamonds_balance"] = InventoryService.Instance.DiamondQuantity;
            extras["energy_balance"] = InventoryService.Instance.TicketQuantity;
			extras["hints_balance"] = InventoryService.Instance.HintsQuantity;
            return extras;
        }

        protected void DebugLogParameters(string command, params object[] parameters)
        {
        }

        internal static readonly Queue<string> RecentAnalytics = new Queue<string>();

        /// <summary>
        /// Keeps at most MaxRecentlogCount entries: the 31st enqueue brings Count to 31, so the
        /// oldest entry is dequeued and 30 remain.
        /// </summary>
        protected static void EnqueueRecentLog(string log)
        {
            RecentAnalytics.Enqueue(log);
            if (RecentAnalytics.Count > MaxRecentlogCount)
            {
                RecentAnalytics.Dequeue();
            }
        }

        internal static void DebugLogExtras(string command, Dictionary<string, object> extras = null)
        {
        }

        private const int MaxRecentlogCount = 30;
    }
}
