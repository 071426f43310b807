using System;
using System.Collections.Generic;
using UnityEngine;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Holds a client container of items (such as cash for a user) 
    /// This container is meant to be updated during a game such that we pass it up with server 2 server requests
    /// so that transactions don't need to be explicit
    /// </summary>
    public class InventoryService
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first server inventory is always accepted.
        /// </summary>
        private DateTime LastRequestTime { get; set; }

        public Inventory Inventory
        {
            get
            {
                return DiskBasedCache.Get<Inventory>(CacheKeys.InventoryKey);
            }
            private set
            {
                // The old snapshot must be taken before the cache is overwritten, because both
                // snapshots are read from the cache.
                Dictionary<string, InventoryItem> oldInventoryDictionary = CreateInventoryDictionary();

                DiskBasedCache.Set(CacheKeys.InventoryKey, value);

                if (value != null)
                {
                    //Only send new value events
                    Dictionary<string, InventoryItem> newInventoryDictionary = CreateInventoryDictionary();
                    foreach (var item in newInventoryDictionary)
                    {
                        InventoryItem oldInventoryItem = null;
                        oldInventoryDictionary?.TryGetValue(item.Key, out oldInventoryItem);
                        // Only new items or changed quantities raise events. Items that disappear
                        // raise none. Example: old {gold:5}, new {gold:5, gems:2} raises one
                        // event, for gems with previous 0.
                        if (oldInventoryItem == null || oldInventoryItem.Quantity != item.Value.Quantity)
                        {
                            InventoryItemUpdate(item.Value, oldInventoryItem == null ? 0 : oldInventoryItem.Quantity, true);
                        }
                    }
                }
            }
        }

        protected static void InventoryItemUpdate(InventoryItem inventoryItem, int previousQuantity, bool entireInventoryUpdated = false)
        {
            DomainEvents.Raise(new InventoryItemUpdatedEvent(inventoryItem, previousQuantity, entireInventoryUpdated));
        }

        private Dictionary<string, InventoryItem> CreateInventoryDictionary()
        {
            return Inventory?.ToDictionary();
        }

        /// <summary>
        /// Should ALWAYS call UpdateInventory immediately after, because a failed server credit request will string.Empty account 
        /// </summary>
        /// <param name="commodityKey"></param>
        /// <param name="quantity"></param>
        public Error AdjustInventoryLocally(string commodityKey, int quantity)
        {
            // Zero is a no-op, so no event and no cache write.
            if (quantity == 0)
            {
                return null;
            }

            // Throws if no inventory has been cached yet, since Inventory would be null.
            var existingInventoryItem = Inventory.Get(commodityKey);
            if (existingInventoryItem == null)
            {
                // HACK - should never be null since minimum credit through server is -1, so don't need to check quantity < 0
                existingInventoryItem = new InventoryItem { Quantity = 0, CommodityKey = commodityKey };
            }

            // A debit may not drive the quantity below zero. Example: holding 3, adjusting by -5
            // returns InsufficientFunds with nothing changed; -3 leaves 0.
            if ((quantity < 0) && (Math.Abs(quantity) > existingInventoryItem.Quantity))
            {
                return Errors.Economy.InsufficientFunds;
            }

            int previousQuantity = existingInventoryItem.Quantity;
            // Changes the item instance returned by Inventory.Get; the write below persists it
            // only if that instance belongs to this.Inventory.
            existingInventoryItem.Quantity += quantity;

            // The event fires before the cache write, so handlers reading Inventory may see the
            // stored state.
            InventoryItemUpdate(existingInventoryItem, previousQuantity);

            // Reads Inventory from the cache again and writes it back, so a new item created above
            // is not added to the stored inventory.
            DiskBasedCache.Set(CacheKeys.InventoryKey, this.Inventory);

            return null;
        }

        /// <summary>
        /// Adjust a series of inventory items
        /// </summary>
        /// <param name="commodityKeyAndQuantityPairs">List of pairs of commodity key and quantity</param>
        /// <param name="onComplete">Called after the FIRST error occurs OR when the last server call is complete</param>
        /// <returns>The last request, or null if nothing was adjusted</returns>
        public NetworkRequest AdjustInventory(List<KeyValuePair<string, int>> commodityKeyAndQuantityPairs, Action<Error> onComplete)
        {
            // A null or empty list still completes, with no error, and returns null.
            if (commodityKeyAndQuantityPairs == null || commodityKeyAndQuantityPairs.Count == 0)
            {
                onComplete?.Invoke(null);
                return null;
            }

            NetworkRequest request = null;

            // Holds the first error from the earlier requests; later errors do not overwrite it.
            Error responseError = null; // Error encountered (if any). Update in each callback

            //batch the service calls, with a dependent chain, so only last service call has a listener instance
            for (int i = 0; i < commodityKeyAndQuantityPairs.Count; i++)
            {
                string commodityKey = commodityKeyAndQuantityPairs[i].Key;
                int quantity = commodityKeyAndQuantityPairs[i].Value;
                // Only the last request runs at high priority and reports back. The earlier ones
                // are low priority and marked as part of a batch.
                NetworkRequestPriority priority = (i == (commodityKeyAndQuantityPairs.Count - 1) ? NetworkRequestPriority.High : NetworkRequestPriority.Low);

                // Callback depends on whether it's the last element of the list   
                var callback = i < (commodityKeyAndQuantityPairs.Count - 1) ? 
                    (Action<Error>)delegate (Error error) { responseError = responseError ?? error; } : 
                    delegate(Error error) { onComplete?.Invoke(responseError ?? error); };

                request = AdjustInventory(
                    commodityKey: commodityKey,
                    quantity: quantity,
                    entryType: LedgerEntryType.Unknown,
                    referenceType: ReferenceType.Game,
                    onComplete: callback,
                    dependsOnRequest: request,
                    priority: priority,
                    partOfInventoryBatch: priority == NetworkRequestPriority.Low);

            }

            // Only the last request is returned. Its dependencies chain back through the rest, and
            // none of them is queued here.
            return request;
        }

        public NetworkRequest AdjustInventory(string commodityKey, int quantity, Action<Error> onComplete = null, NetworkRequest dependsOnRequest = null, NetworkRequestPriority priority = NetworkRequestPriority.High, bool partOfInventoryBatch = false)
        {
            return AdjustInventory(commodityKey, quantity, LedgerEntryType.Unknown, ReferenceType.Game, onComplete, dependsOnRequest, priority, partOfInventoryBatch);
        }

        /// <summary>
        /// Updates the inventory locally, and rectifies with the server properly (or tells caller something went wrong)
        /// </summary>
        /// <param name="commodityKey"></param>
        /// <param name="quantity"></param>
        /// <param name="entryType"></param>
        /// <param name="referenceType"></param>
        /// <param name="onComplete">Called when server response is received</param>
        /// <returns></returns>
        public NetworkRequest AdjustInventory(string commodityKey, int quantity, LedgerEntryType entryType, ReferenceType referenceType, Action<Error> onComplete = null, NetworkRequest dependsOnRequest = null, NetworkRequestPriority priority = NetworkRequestPriority.High, bool partOfInventoryBatch = false)
        {
            // Zero completes at once, with no local change and no request.
            if (quantity == 0)
            {
                onComplete?.Invoke(null);
                return null;
            }
            // If we should assume success
            if (onComplete == null)
            {
                // Adjust the inventory locally and see if we can credit
                var error = AdjustInventoryLocally(commodityKey, quantity);
                if (error != null)
                {
                    // Stop the server call from occuring
                    onComplete?.Invoke(error);
                    return null;
                }
            }

            // If it fails, we need to retrieve current inventory from the server

            var commodityCreditRequest = new CommodityCreditRequest
            {
                UserId = Singleton<UserService>.Instance.User.Id,
                CommodityKey = commodityKey,
                Quantity = quantity,
                LedgerEntryType = entryType,
                ReferenceType = referenceType,
                ItemType = InventoryItemType.Own,
                TransactionId = Guid.NewGuid().ToString("N"), // set the transaction id for retry safety,
                Memo = quantity > 0 ? "In game bonus" : "In game use"
            };

            // Taken before sending, so a response to an older request can't overwrite the result
            // of a newer one.
            DateTime requestTime = DateTime.UtcNow;

            var networkRequest = CommonServiceFactory.GetService<NetworkRequestFactory>().AdjustInventory(commodityCreditRequest, response =>
            {
                if (response == null)
                {
                    UnityEngine.Debug.LogError("Null response to AdjustInventory");
                    return;
                }

                // Update if an error has happened, or has been instructed to not skip
                if ((onComplete == null && response.IsSuccess == false) || partOfInventoryBatch == false)
                {
                    // Update from the item returned if we have it
                    if (response.Data != null)
                    {
                        var inventory = new Inventory(response.Data.Items);
                        UpdateInventory(inventory, requestTime);
                    }
                    else
                    {
                        // Else request the inventory and update
                        NetworkService.QueueNetworkRequest(UpdateInventory(error => { }, NetworkRequestPriority.High));
                    }
                }

                // Callback to any requester for updates
                onComplete?.Invoke(response.Error);
            }, priority);

            networkRequest.DependsOn = dependsOnRequest;
            // The request is returned unqueued, and the caller must queue it.
            return networkRequest;
        }

        public NetworkRequest UpdateInventory(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            DateTime requestTime = DateTime.UtcNow;

            // This overload does not queue the request; the caller must.
            var networkRequest = CommonServiceFactory.GetService<NetworkRequestFactory>().UpdateInventory(response =>
            {
                if (response.IsSuccess)
                {
                    var inventory = new Inventory(response.Data);
                    UpdateInventory(inventory, requestTime);
                }
                onComplete?.Invoke(response.Error);
            }, priority);

            return networkRequest;
        }

        public void UpdateInventory(Inventory updatedInventory, DateTime? requestTime = null)
        {
            requestTime = requestTime ?? DateTime.UtcNow;

            // Discards results from requests sent before the last applied one. Equal times are
            // accepted.
            if (updatedInventory == null || LastRequestTime.ToUniversalTime() > requestTime.Value.ToUniversalTime())
            {
                // discard the updated inventory if it's null or outdated.
                return;
            }

            this.Inventory = updatedInventory;
            // The time of the request is recorded, not the time of the response, to keep the
            // ordering used by the check above.
            this.LastRequestTime = requestTime.Value;
        }

        public NetworkRequest UpdateAllPossibleInventory(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            DateTime requestTime = DateTime.UtcNow;

            var networkRequest = CommonServiceFactory.GetService<NetworkRequestFactory>().AllPossibleInventory(response =>
            {
                if (response.Data != null)
                {
                    // This uses a strict less-than, so a result with the same request time is
                    // dropped, unlike UpdateInventory.
                    if (LastRequestTime < requestTime)
                    {
                        // Applied even when response.Error is set, provided Data is present.
                        this.Inventory = response.Data.Inventory;
                        LastRequestTime = requestTime;
                    }
                }

                onComplete?.Invoke(response.Error);
            }, priority);

            NetworkService.QueueNetworkRequest(networkRequest);
            return networkRequest;
        }
    }
}
