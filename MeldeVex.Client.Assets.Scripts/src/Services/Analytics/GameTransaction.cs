namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Cymetec;

    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Common;
    using MeldeVex.Client.Assets.Scripts.Services.Inventory;
    using MeldeVex.Common.Models.Locations;

    using TorneVik;

    /// <summary>
    /// One player action to be reported against the next inventory update; sorting puts actions
    /// with an explicit item list ahead of those that fall back to the whole inventory diff.
    /// </summary>
    public class GameTransactionData : IComparable<GameTransactionData>
    {
        public GameTransactionData(string type, GameTransactionContext context)
        {
            this.Type = type;
            this.Context = context;
            this.Extras = new Dictionary<string, object>();
        }

        public int LocationId { get; set; }

        // This is a temp hack for WOF, just expose the client location key here until it's cleaned up overall. 
        public MeldeVex.Common.Models.Locations.LocationKey LocationKey { get; set; }

        public string ShowId { get; set; }

        public string TournamentId { get; set; }

        public string TournamentType { get; set; }

        public string AchievementId { get; set; }

        public Dictionary<string, object> Extras { get; private set; }

        /// <summary>
        /// When set, each pair is an item key and its signed quantity change, reported as given
        /// instead of diffing the whole inventory.
        /// </summary>
        public List<KeyValuePair<string, int>> AssociatedInventory { get; set; }
        public string Type { get; private set; }

        public GameTransactionContext Context { get; private set; }

        /// <summary>
        /// Gets or sets the cost of the purchase
        /// for now this is only for IAP purchases
        /// and in cents (e.g. $.99 => 99)
        /// </summary>
        public int? PriceInCents { get; set; }

        /// <summary>
        /// Gets or sets the name of the listing that was bought
        /// from the store front named by <see cref="StoreFrontName"/>
        /// </summary>
        public string StoreListingName { get; set; }

        public string StoreFrontName { get; set; }

        #region IComparable<T> Members

        /// <summary>
        /// Orders only by whether AssociatedInventory is set: non-null sorts before null, and two
        /// of the same kind compare equal, so List.Sort keeps no guaranteed order among them.
        /// </summary>
        public int CompareTo(GameTransactionData other)
        {
            if(this.AssociatedInventory == null && other.AssociatedInventory != null)
            {
                return 1;
            }
            else if(this.AssociatedInventory != null && other.AssociatedInventory == null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs queued actions with inventory updates: whichever of the two arrives second triggers
    /// the report, so both must be present before anything is tracked.
    /// </summary>
    public class GameTransaction
    {
        private Inventories _inventoryUpdateEntry;

        public static GameTransaction Instance { get; private set; }

        public GameTransaction()
        {
            // The last constructed instance wins; earlier instances keep their own queue but are
            // no longer reachable through Instance.
            Instance = this;
            this.TransactionData = new List<GameTransactionData>();
        }

        private Inventories InventoryUpdateEntry
        {
            get
            {
                return this._inventoryUpdateEntry;
            }

            // Setting a non-null update flushes any queued actions straight away; with nothing
            // queued the update is kept and waits for the next action.
            set
            {
                this._inventoryUpdateEntry = value;
                this.LastUpdatedInventory = DateTime.UtcNow;
                if(this._inventoryUpdateEntry != null)
                {
                    WoFDebug.Log("Setting inventory");
                    if(this.TransactionData.Count != 0)
                    {
                        this.ReportAndReset();
                    }
                }
            }
        }

        private DateTime LastUpdatedInventory { get; set; }

        private List<GameTransactionData> TransactionData { get; set; }

        /// <summary>
        /// A null entry is still queued but never triggers a report, and it would fail inside
        /// ReportAndReset when that loop reaches it.
        /// </summary>
        public void SetTransactionData(GameTransactionData data)
        {
            this.TransactionData.Add(data);
            if(data != null)
            {
                WoFDebug.Log(string.Format("Setting Transaction Data: Type {0} Context {1}", data.Type, data.Context));
                // A stored inventory update not yet reported against is used at once; it is
                // cleared after reporting, so later actions wait for the next update.
                if(this.InventoryUpdateEntry != null)
                {
                    this.ReportAndReset();
                }
            }
        }

        /// <summary>
        /// Only called when an inventory update is present, so InventoryUpdateEntry is not null
        /// here; the queue is emptied afterwards whether or not anything was tracked.
        /// </summary>
        private void ReportAndReset()
        {
            this.TransactionData.Sort();
            foreach(var wofaction in this.TransactionData)
            {
                var transactions = new List<TitanGameTransaction>();
                Dictionary<string, object> extra = new Dictionary<string, object>();
                extra.AddIfNotNull("ShowId", wofaction.ShowId);
                extra.AddIfNotNull("TournamentId", wofaction.TournamentId);
                extra.AddIfNotNull("AchievementID", wofaction.AchievementId);
                extra.AddIfNotNull("Storefront_name", wofaction.StoreFrontName);
                extra.AddIfNotNull("Storefront_listing", wofaction.StoreListingName);

                // for WOF track all event locations as data in extra
                if(wofaction.LocationKey != null)
                {
                    // LocationId is only written alongside LocationKey; without a key neither is
                    // sent.
                    extra["LocationKey"] = wofaction.LocationKey.Value;
                    extra["LocationID"] = wofaction.LocationId;
                }

                if(wofaction.PriceInCents != null)
                {
                    extra["PriceInCents"] = wofaction.PriceInCents.Value;
                }

                // Action-specific extras go last and overwrite any same-named key set above.
                foreach(var kvp in wofaction.Extras)
                {
                    extra[kvp.Key] = kvp.Value;
                }

                if(wofaction.AssociatedInventory != null)
                {
                    foreach(var kvp in wofaction.AssociatedInventory)
                    {
                        transactions.Add(this.GetTransaction(kvp));
                    }
                }
                else
                {
                    foreach(var kvp in this.InventoryUpdateEntry.Inventory)
                    {
                        var inventoryItem = kvp.Value;
                        // A missing previous entry counts as zero, so a new item of 5 reports a
                        // change of +5 and a balance of 5.
                        var previousInventoryItem = this.InventoryUpdateEntry.PreviousInventory[kvp.Key];
                        var difference = inventoryItem.Count - (previousInventoryItem == null ? 0 : previousInventoryItem.Count);
                        // Unchanged items are left out; an action with no changed items is logged
                        // and not tracked.
                        if(difference == 0)
                        {
                            continue;
                        }

                        transactions.Add(
                            new TitanGameTransaction(
                                kvp.Key,
                                kvp.Key.GetCommodityCategory(),
                                difference,
                                inventoryItem.Count));
                    }
                }
          
                if(transactions.Count > 0)
                {
                    string[] commodityNames = new string[transactions.Count];
                    string[] commodityCategorys = new string[transactions.Count];
                    int[] commodityBalances = new int[transactions.Count];
                    int[] commodityQuantityChanges = new int[transactions.Count];

                    for(int i = 0; i < transactions.Count; i++)
                    {
                        commodityNames[i] = transactions[i].Name;
                        commodityCategorys[i] = transactions[i].Category;
                        commodityBalances[i] = transactions[i].Balance;
                        commodityQuantityChanges[i] = transactions[i].Quantity;
                    }
                    CymetecPlatform.Instance.TrackGameTransaction(
                        wofaction.Type,
                        wofaction.Context.ToString(),
                        string.Empty, // itemType
                        string.Empty, // itemID
                        commodityNames,
                        commodityCategorys,
                        commodityBalances,
                        commodityQuantityChanges,
                        extra);

                    LeanplumService.Instance.Track(
                        "GameTransaction",
                        new Dictionary<string, object>(extra)
                            {
                                { "context", wofaction.Context.ToString() }, 
                                { "transaction_type", wofaction.Type }
                            });

                    var sb = new StringBuilder();
                    foreach(var transaction in transactions)
                    {
                        sb.AppendLine(string.Format(
                            "Transaction: {0} : {1}, Category: {2} Balance: {3}",
                            transaction.Name,
                            transaction.Quantity,
                            transaction.Category,
                            transaction.Balance));
                    }
                    AnalyticsBaseManager.DebugLogExtras(
                        string.Format(
                            "TrackGameTransaction {0} {1}\n{2}",
                            wofaction.Type,
                            wofaction.Context,
                            sb),
                        extra);
                }
                else
                {
                    WoFDebug.LogWarning("No transactions, skipping TrackGameTransactions");
                }
            }

            this.TransactionData.Clear();
            this._inventoryUpdateEntry = null;
        }

        /// <summary>
        /// Builds one reported change from an explicit item pair; the balance comes from the
        /// current inventory when it holds the key.
        /// </summary>
        private TitanGameTransaction GetTransaction(KeyValuePair<string, int> kvp)
        {
            var previousState = this.InventoryUpdateEntry.PreviousInventory[kvp.Key];
            if(previousState != null)
            {
                // Cloned so the adjustment below does not change the stored previous inventory.
                previousState = previousState.Clone() as TorneVik.Common.UserInventoryLineItemDto;
            }

            if(previousState != null)
            {
                previousState.Count += Math.Abs(kvp.Value);
            }

            int count = 0;
            var category = kvp.Key.GetCommodityCategory();
            var inventoryItem = this.InventoryUpdateEntry.Inventory[kvp.Key];
            if(inventoryItem != null)
            {
                count = inventoryItem.Count;
            }
            else
            {
                WoFDebug.LogWarning(string.Format("InventoryUpdateEntry.Inventory did not contain key {0}", kvp.Key));
                if(previousState != null)
                {
                    // Fallback balance from the previous count: with previous 10 and a change of
                    // 3, the clone holds 13 and the result is 13 - 6 = 7.
                    count = (previousState).Count - Math.Abs(kvp.Value) * 2;
                }
            }

            return new TitanGameTransaction(kvp.Key, category, kvp.Value, count);
        }

        /// <summary>
        /// For speed reasons we don't want to track with every change that
        /// happens to a user - a common case of this is if we update their chips
        /// balance after every spin, it could track that several thousands of
        /// times during a long play session. Instead we wait till they do an 'action'
        /// that would justify an update. Think 'press spin', 'click on collect', 'click reward'
        /// those are actions but there are others. Whenever we do one of those further handlers should
        /// SET the the data where the updated is coming from(press spin, collect, reward etc) and when
        /// the next inventory update comes in we'll track the last overwritten data (and waiting for the new one).
        /// </summary>
        public void ProcessEntireInventoryUpdate(
            InventoryItems<TorneVik.Common.UserInventoryLineItemDto> inventory,
            InventoryItems<TorneVik.Common.UserInventoryLineItemDto> previousInventory)
        {
            this.InventoryUpdateEntry = new Inventories() { Inventory = inventory, PreviousInventory = previousInventory };
        }

        private class Inventories
        {
            public InventoryItems<TorneVik.Common.UserInventoryLineItemDto> PreviousInventory { get; set; }

            public InventoryItems<TorneVik.Common.UserInventoryLineItemDto> Inventory { get; set; }
        }
    }
}
