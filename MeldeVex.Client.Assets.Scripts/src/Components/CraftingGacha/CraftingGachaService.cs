/*
 * Keeps a client-side record of the player's owned crafting gachas and wraps the network calls
 * that refresh, buy and open them. UpdateUserGachas rebuilds two views of the same data: the prize
 * boxes grouped by commodity category, and a count per commodity key. Opening, buying and
 * inventory-update events then adjust both views locally rather than refetching. Initialize must
 * run before any other member, because it creates both dictionaries and registers the class for
 * inventory events. Every path that changes the counts raises OwnedCraftingGachasCountUpdatedEvent
 * so listeners can redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Constants;
using TorneVik.Client.Services;
using TorneVik.Common;
using TorneVik.Common.PrizeBoxes;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using PurchaseInfo =
    MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase.PurchaseInfo;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
    public class CraftingGachaService : TorneVik.Common.Singleton<CraftingGachaService>, IDomainEventHandler<InventoryItemUpdatedEvent>
    {
        /// <summary>
        /// Prize boxes grouped by the commodity's Category, not by commodity key; one category list
        /// can hold boxes of several commodity types.
        /// </summary>
        private Dictionary<string, List<PrizeBoxDto>> OwnedCraftingGachas { get; set; }
        /// <summary>
        /// Owned quantity per commodity key. It can drift from the box lists, because inventory
        /// events and opens change it without touching OwnedCraftingGachas.
        /// </summary>
        private Dictionary<string, int> OwnedCraftingGachasCount { get; set; }

        public void Initialize()
        {
            OwnedCraftingGachas = new Dictionary<string, List<PrizeBoxDto>>();
            OwnedCraftingGachasCount = new Dictionary<string, int>();

            DomainEvents.RegisterDomainEventHandler<InventoryItemUpdatedEvent>(this);
        }

        public int GetPlayerCraftingGachaCount()
        {
            // Sums the counts over all commodity keys; an empty dictionary gives 0.
            return OwnedCraftingGachasCount.Sum(ownedGachasCountKvp => ownedGachasCountKvp.Value);
        }

        public int GetPlayerCraftingGachaCountByCategory(string category)
        {
            var count = 0;

            // Each key is resolved to its commodity so its category can be compared. Example:
            // counts {a:2, b:3}, where only a is in the requested category, give 2.
            foreach (var kvp in OwnedCraftingGachasCount)
            {
                // A single key that does not resolve to a CraftingGacha makes the whole call
                // return 0, even if other keys had already matched.
                if (!(Singleton<InventoryService>.Instance.FindCommodity(kvp.Key) is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha craftingGachaCommodity))
                {
                    WoFDebug.Assert(false, "Gacha commodity is null!");
                    return 0;
                }

                if (craftingGachaCommodity.Category == category)
                {
                    count += kvp.Value;
                }
            }

            return count;
        }

        public int GetPlayerCraftingGachaCountByCommodityKey(string craftingGachaCommodityKey)
        {
            if (OwnedCraftingGachasCount.TryGetValue(craftingGachaCommodityKey, out var count))
            {
                return count;
            }

            return 0;
        }

        /// <summary>
        /// Asks the server for the full list of owned gachas and replaces the local state with it.
        /// The request defaults to low priority.
        /// </summary>
        public void UpdateUserGachas(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.Low)
        {
            var request = WheelNetworkRequestFactory.GetUserGachas((response =>
            {
                if (response.Error == null)
                {
                    // Both views are cleared only on success, so a failed request leaves the
                    // previous data in place.
                    OwnedCraftingGachas.Clear();
                    OwnedCraftingGachasCount.Clear();
                    if (response.Data != null)
                    {
                        foreach (var craftingGacha in response.Data)
                        {
                            // Boxes whose type id does not resolve to a CraftingGacha commodity
                            // are logged and skipped. They are left out of both the counts and the
                            // category lists.
                            if (!(Singleton<InventoryService>.Instance.FindCommodity(craftingGacha.PrizeBoxTypeId) is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha commodity))
                            {
                                WoFDebug.LogError("Gacha commodity is null!");
                                continue;
                            }

                            // Passes 1 as the value for a key seen for the first time, and an
                            // update that yields the previous count plus one. Three boxes of the
                            // same type therefore end at 3.
                            OwnedCraftingGachasCount.AddOrUpdate(commodity.Key, value => value += 1, 1);
                            // The category list is created on first use and then filled through
                            // the same reference.
                            if (!OwnedCraftingGachas.TryGetValue(commodity.Category, out var gachaArray))
                            {
                                gachaArray = new List<PrizeBoxDto>();
                                OwnedCraftingGachas.Add(commodity.Category, gachaArray);
                            }

                            gachaArray.Add(craftingGacha);
                        }
                    }
                }
                else
                {
                    AlertService.Instance.AlertGenericNetworkError(response.Error);
                }

                // Raised on both success and failure, so listeners refresh even when the data is
                // unchanged.
                DomainEvents.Raise(new OwnedCraftingGachasCountUpdatedEvent());
                onComplete.SafeCall(response.Error);
            }), priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Low-level open of one specific owned box, identified by its category and box id. It only
        /// logs errors and passes the response data and the error to the caller. It defaults to
        /// high priority.
        /// </summary>
        private void OpenGacha(string categoryKey, string ownedGachaId, Action<InventoryTransactionResponse, Error> onComplete = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.OpenGacha(categoryKey, ownedGachaId, (response =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                }

                onComplete.SafeCall(response.Data, response.Error);
            }), priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Buys a store SKU and then opens the gachas it credited. The callback receives the error,
        /// the SKU and the inventory adjustments; on any failure before opening starts, the
        /// adjustments are null.
        /// </summary>
        public void PurchaseGacha(StoreListingSku gachaSku, Action<Error, StoreListingSku, List<InventoryAdjustmentDto>> onComplete = null)
        {
            PurchaseService.Instance.Purchase(gachaSku, ((error, sku) =>
            {
                if (error != null)
                {
                    // Insufficient funds shows the cannot-afford popup. Every other purchase error
                    // goes to the shared purchase error handling.
                    if (error.ErrorCode == TorneVik.Common.Errors.Economy.InsufficientFunds.ErrorCode)
                    {
                        UIService.Instance.ShowCannotAffordPopup(new PurchaseInfo.PriceOption(sku,
                        PurchaseInfo.CurrencyAdjustmentType.Normal, PurchaseInfo.StoreTriggerSource.CraftingGachaPurchase));
                    }
                    else
                    {
                        error.HandleStandardPurchaseErrors();
                    }
                
                    onComplete.SafeCall(error, sku, null);
                    return;
                }

                UIService.Instance.ShowActivityIndicator("Opening");
                
                // Refetches owned gachas before opening, so the newly bought boxes are present in
                // OwnedCraftingGachas with their server ids.
                UpdateUserGachas(refreshError =>
                {
                    UIService.Instance.HideActivityIndicator();
                    if (refreshError != null)
                    {
                        onComplete.SafeCall(refreshError, sku, null);
                    }
                    else
                    {
                        OpenGachasAfterPurchasing(gachaSku, onComplete);
                    }
                });
            }));
        }

        /// <summary>
        /// Opens as many owned boxes of the SKU's first credited commodity as that item's Quantity,
        /// sending all open requests at once.
        /// </summary>
        private void OpenGachasAfterPurchasing(StoreListingSku gachaSku, Action<Error, StoreListingSku, List<InventoryAdjustmentDto>> onComplete = null)
        {
            var craftingGachaCommodity = Singleton<InventoryService>.Instance.FindCommodity(gachaSku.FirstCreditedItem.CommodityKey) as MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha;
            if (craftingGachaCommodity == null)
            {
                WoFDebug.Assert(false, "Crafting Gacha Commodity couldn't be null");
                onComplete.SafeCall(MeldeVex.Common.Constants.Errors.General.NetworkingError, gachaSku, null);
                return;
            }
            
            // Collects every owned box of this commodity type in its category. The first Quantity
            // of them are the ones opened.
            var ownedGachas = OwnedCraftingGachas[craftingGachaCommodity.Category].FindAll((prizeBox => prizeBox.PrizeBoxTypeId == craftingGachaCommodity.Key));
            // Fewer owned boxes than the purchased quantity means the refresh did not show the
            // purchase, so the method reports a networking error instead of opening.
            if (ownedGachas.Count < gachaSku.FirstCreditedItem.Quantity)
            {
                WoFDebug.Assert(false, "Owned gachas count can't be less than gachas quantity!");
                onComplete.SafeCall(MeldeVex.Common.Constants.Errors.General.NetworkingError, gachaSku, null);
                return;
            }

            Error openError = null;
            var inventoryAdjustments = new List<InventoryAdjustmentDto>();
            // The collector wraps each per-request callback, and the step given to SetReady
            // handles the gathered results together.
            var collector = new Utilities.CoEx.CallbackCollector();
            UIService.Instance.ShowActivityIndicator("Opening");
            for (var i = 0; i < gachaSku.FirstCreditedItem.Quantity; ++i)
            {
                OpenGacha(craftingGachaCommodity.Category, ownedGachas[i].Id,
                    collector.AddNetworkCallback<InventoryTransactionResponse>((response, error) =>
                    {
                        if (error == null)
                        {
                            inventoryAdjustments.Add(response.Adjustments);
                        }
                        else
                        {
                            // Only the first failure is kept; later failures are dropped.
                            // Successful results are still collected alongside it.
                            openError = openError ?? error;
                        }
                    }));
            }

            collector.SetReady(() =>
            {
                UIService.Instance.HideActivityIndicator();
                // The counter drops by the number of successful opens, not by the requested
                // quantity. Example: Quantity 3 with one failure lowers the count by 2, and the
                // two successful adjustments are still applied to local inventory.
                AdjustGachaCounter(gachaSku.FirstCreditedItem.CommodityKey, -inventoryAdjustments.Count);
                
                foreach (var inventoryAdjustment in inventoryAdjustments)
                {
                    Singleton<InventoryService>.Instance.AdjustInventoryLocally(inventoryAdjustment.Adjustments);
                }

                if (openError == null)
                {
                    // Only on full success does this remove every box in ownedGachas from the
                    // category list.
                    foreach (var prizeBox in ownedGachas)
                    {
                        OwnedCraftingGachas[craftingGachaCommodity.Category].Remove(prizeBox);
                    }
                }
                else
                {
                    // Accept reruns the whole open step for the same SKU. Cancel reports the first
                    // error along with the adjustments that did succeed. In both cases the
                    // count-updated event below is skipped.
                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(openError, alertResponse =>
                    {
                        switch (alertResponse.ButtonTypePressed)
                        {
                            case Assets.Scripts.Enums.Alerts.AlertButtonType.Accept:
                                OpenGachasAfterPurchasing(gachaSku, onComplete);
                                break;
                            case Assets.Scripts.Enums.Alerts.AlertButtonType.Cancel:
                                onComplete.SafeCall(openError, gachaSku, inventoryAdjustments);
                                break;
                        }
                    });

                    return;
                }

                DomainEvents.Raise(new OwnedCraftingGachasCountUpdatedEvent());
                onComplete.SafeCall(openError, gachaSku, inventoryAdjustments);
            });
        }

        /// <summary>
        /// Opens one owned box of the given commodity and applies the result locally. Each guard
        /// below reports NetworkingError and returns without sending a request.
        /// </summary>
        public void OpenGacha(string commodityKey, Action<Error, InventoryAdjustmentDto> onComplete)
        {
            var craftingGachaCommodity = Singleton<InventoryService>.Instance.FindCommodity(commodityKey) as MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha;
            if (craftingGachaCommodity == null)
            {
                WoFDebug.Assert(false, "Crafting Gacha Commodity couldn't be null");
                onComplete.SafeCall(MeldeVex.Common.Constants.Errors.General.NetworkingError, null);
                return;
            }

            // The category must already exist, which normally means UpdateUserGachas has loaded at
            // least one box in it.
            if (!OwnedCraftingGachas.ContainsKey(craftingGachaCommodity.Category))
            {
                WoFDebug.Assert(false, "There is no such gacha category!");
                onComplete.SafeCall(MeldeVex.Common.Constants.Errors.General.NetworkingError, null);
                return;
            }

            // Takes the first matching box in the category list; which box is chosen depends on
            // list order.
            var ownedGacha = OwnedCraftingGachas[craftingGachaCommodity.Category].Find((prizeBox => prizeBox.PrizeBoxTypeId == commodityKey));
            if (ownedGacha == null)
            {
                WoFDebug.Assert(false, "Owned gacha can't be null");
                onComplete.SafeCall(MeldeVex.Common.Constants.Errors.General.NetworkingError, null);
                return;
            }

            OpenGacha(craftingGachaCommodity.Category, ownedGacha.Id, ((response, error) =>
            {
                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(error, alertResponse =>
                    {
                        switch (alertResponse.ButtonTypePressed)
                        {
                            case Assets.Scripts.Enums.Alerts.AlertButtonType.Accept:
                                // Retrying calls this public method again, so the box lookup is
                                // redone before the request is resent.
                                OpenGacha(commodityKey, onComplete);
                                break;
                            case Assets.Scripts.Enums.Alerts.AlertButtonType.Cancel:
                                onComplete.SafeCall(error, null);
                                break;
                        }
                    });

                    return;
                }

                // On success: apply the server's inventory adjustments, lower the count by one,
                // drop the opened box from its category list, and notify listeners.
                Singleton<InventoryService>.Instance.AdjustInventoryLocally(response.Adjustments.Adjustments);
                AdjustGachaCounter(commodityKey, -1);
                OwnedCraftingGachas[craftingGachaCommodity.Category].Remove(ownedGacha);

                DomainEvents.Raise(new OwnedCraftingGachasCountUpdatedEvent());
                onComplete.SafeCall(error, response.Adjustments);
            }));
        }

        /// <summary>
        /// Refreshes store listings and then returns the items for the "CraftingGachaStore"
        /// context.
        /// </summary>
        public void GetPurchasableCraftingGachas(Action<List<CraftingGachaStoreListing>, Error> onComplete)
        {
            Singleton<StoreManager>.Instance.UpdateStoreListings(error =>
            {
                if (error == null)
                {
                    var storeItems = Singleton<StoreManager>.Instance.GetStoreItemsForContext("CraftingGachaStore");
                    // The as cast turns any listing that is not a CraftingGachaStoreListing into a
                    // null entry; it does not remove it.
                    var purchasableGachas = storeItems.Select(item => item as CraftingGachaStoreListing).ToList();
                    onComplete.SafeCall(purchasableGachas, error);
                }
                else
                {
                    // On failure the list is null and only the error is passed on.
                    onComplete.SafeCall(null, error);
                }
            });
        }

        /// <summary>
        /// Returns one commodity per owned commodity key, built from the regrouped box lists rather
        /// than from the counts. Keys that do not resolve to a CraftingGacha are dropped by OfType.
        /// </summary>
        public List<MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha> GetOwnedUniqueGachas()
        {
            var ownedGachasByCommoditiesKeys = GetOwnedGachasByCommodityKey();
            return ownedGachasByCommoditiesKeys.Select(gachasKvp => Singleton<InventoryService>.Instance.FindCommodity(gachasKvp.Key)).OfType<MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha>().ToList();
        }
        
        /// <summary>
        /// Regroups the category-keyed box lists into a new dictionary keyed by commodity key. The
        /// returned lists are new, but they hold the same PrizeBoxDto objects.
        /// </summary>
        public Dictionary<string, List<PrizeBoxDto>> GetOwnedGachasByCommodityKey()
        {
            var ownedGachasByCommoditiesKeys = new Dictionary<string, List<PrizeBoxDto>>();

            foreach (var ownedCraftingGachasValue in OwnedCraftingGachas.Values)
            {
                foreach (var prizeBox in ownedCraftingGachasValue)
                {
                    var craftingGachaCommodity = Singleton<InventoryService>.Instance.FindCommodity(prizeBox.PrizeBoxTypeId) as MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha;
                    if (craftingGachaCommodity == null)
                    {
                        WoFDebug.LogError("Gacha commodity is null!");
                        continue;
                    }

                    if (!ownedGachasByCommoditiesKeys.ContainsKey(craftingGachaCommodity.Key))
                    {
                        ownedGachasByCommoditiesKeys.Add(craftingGachaCommodity.Key, new List<PrizeBoxDto>());
                    }

                    ownedGachasByCommoditiesKeys[craftingGachaCommodity.Key].Add(prizeBox);
                }
            }

            return ownedGachasByCommoditiesKeys;
        }

        /// <summary>
        /// Only changes keys that already have an entry; an unknown key is ignored rather than
        /// added. quantity may be negative.
        /// </summary>
        private void AdjustGachaCounter(string commodityKey, int quantity)
        {
            if (OwnedCraftingGachasCount.ContainsKey(commodityKey))
            {
                OwnedCraftingGachasCount[commodityKey] += quantity;
            }
        }

        /// <summary>
        /// Reacts to inventory updates for gacha commodity keys. The key is seeded at 0 first, so
        /// AdjustGachaCounter does not ignore it.
        /// </summary>
        public void Handle(InventoryItemUpdatedEvent evt)
        {
            if (evt.CommodityKey.IsCommodityKeyGacha())
            {
                if (!OwnedCraftingGachasCount.ContainsKey(evt.CommodityKey))
                {
                    OwnedCraftingGachasCount.Add(evt.CommodityKey, 0);
                }

                // Adds the item's Count to the stored count instead of replacing it. Example: a
                // stored 2 plus an event count of 1 gives 3. The box lists are not changed here.
                AdjustGachaCounter(evt.CommodityKey, evt.InventoryItem.Count);
                DomainEvents.Raise(new OwnedCraftingGachasCountUpdatedEvent());
            }
        }
    }
}
