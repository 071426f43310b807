/*
 * Fetches gift box and streak configuration from the server, keeps the last usable responses in
 * memory, and works out which box a streak level earns. Each request is built by
 * WheelNetworkRequestFactory and queued on WheelNetworkService. Its handler reports failures
 * through AlertService and then passes a result and the error to the caller's callback.
 * FindGiftBoxByStreakLevel returns "Bronze" until a list has been cached, while GetLootTableData
 * fetches the list when needed. Buying a box chains a store purchase into OpenGiftBox and then
 * adjusts local inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.GiftBox;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.GiftBox
{
    public class GiftBoxService : Singleton<GiftBoxService>
    {
        /// <summary>
        /// Last non-null gift box list from the server; each successful GetGiftBoxList replaces it,
        /// and nothing here clears it.
        /// </summary>
        private GiftBoxListResponse LocalCachedGiftBoxListResponse { get; set; }
        /// <summary>
        /// Holds the data from a successful streak response, or an empty StreakResponse when the
        /// response object itself was null.
        /// </summary>
        private StreakResponse LocalCachedStreakResponse { get; set; }

        /// <summary>
        /// Looks up the box for the next step: currentStreakLevel 2 looks up level 3, subject to
        /// the clamping in FindGiftBoxByStreakLevel.
        /// </summary>
        public string GiftBoxSupposedToWin(int currentStreakLevel, bool isSpecialDestinationShow)
        {
            var nextStepStreakLevel = currentStreakLevel + 1;
            return FindGiftBoxByStreakLevel(nextStepStreakLevel, isSpecialDestinationShow);
        }

        private string FindGiftBoxByStreakLevel(int streakLevel, bool isSpecialDestinationShow)
        {
            if (LocalCachedGiftBoxListResponse == null)
            {
                // In case we didn't get the data, show bronze.
                return "Bronze";
            }

            // Special destination and world tour modes each have their own level-to-box table in
            // the same response.
            var list = isSpecialDestinationShow
                ? LocalCachedGiftBoxListResponse.SpecialDestinationGiftBoxList()
                : LocalCachedGiftBoxListResponse.WorldTourGiftBoxList();

            if (list == null)
            {
                return "Bronze";
            }

            // Levels above the table size map to the last level and negative ones to 0; for
            // example, level 7 with five entries becomes 5, and key 5 is looked up.
            var proveStreakLevel = Mathf.Clamp(streakLevel, 0, list.Count);

            // Level 0, including any negative input, takes the box with the smallest key instead
            // of doing a direct lookup.
            if (proveStreakLevel == 0)
            {
                return list.OrderBy(entry => entry.Key).First().Value;
            }

            // A missing key leaves result null, which trips the assertion below, and that null is
            // returned.
            list.TryGetValue(proveStreakLevel, out var result);

            WoFDebug.AssertFormatted(!result.NullOrEmpty(),
                "It doesn't make sense we cannot find box based on current level. Server data is wrong? \nYour Streak Level is: {0}", streakLevel);
            return result;
        }

        /// <summary>
        /// Casts every SKU in the "PurchaseableGiftBoxes" store front to GiftBoxStoreListing with
        /// as, so an entry of another type appears as null in the list.
        /// </summary>
        public List<GiftBoxStoreListing> GetPurchasableBoxes()
        {
            var purchasableBoxesSkus = PurchaseService.Instance.GetAllStoreFrontStoreListingSkus("PurchaseableGiftBoxes");
            var purchasableBoxes = purchasableBoxesSkus.Select(item => item as GiftBoxStoreListing).ToList();
            return purchasableBoxes;
        }

        /// <summary>
        /// Answers synchronously from the cache when it is present and forceUpdate is false;
        /// otherwise the callback runs later from the network response.
        /// </summary>
        public void GetGiftBoxListCached(Action<GiftBoxListResponse, Error> callback, bool forceUpdate = false)
        {
            if (LocalCachedGiftBoxListResponse != null && !forceUpdate)
            {
                callback.Invoke(LocalCachedGiftBoxListResponse, null);
            }
            else
            {
                GetGiftBoxList(callback);
            }
        }

        /// <summary>
        /// There is no force flag here, so a cached StreakResponse is reused until
        /// GetStreakMechanics is called directly.
        /// </summary>
        public void GetStreakMechanicsCached(Action<StreakResponse, Error> callback)
        {
            if (LocalCachedStreakResponse != null)
            {
                callback.Invoke(LocalCachedStreakResponse, null);
            }
            else
            {
                GetStreakMechanics(callback);
            }
        }
        
        /// <summary>
        /// Resolves a box's config and its loot category from the cached or freshly fetched list. A
        /// config with no LootCategoryName yields a null category with the config. A failed fetch
        /// yields (null, null), and the error is not passed on.
        /// </summary>
        public void GetLootTableData(string commodityKey, Action<LootCategory, GiftBoxConfigDto> callBack)
        {
            GetGiftBoxListCached((response, error) =>
            {
                if (response != null)
                {
                    var giftBoxConfig = response.GiftBoxConfigs[commodityKey];
                    var lootCategory = giftBoxConfig.LootCategoryName != null
                        ? response.LootCategories[giftBoxConfig.LootCategoryName]
                        : null;

                    callBack.Invoke(lootCategory, giftBoxConfig);
                }
                else
                {
                    callBack.Invoke(null, null);
                }
            });
        }

        /// <summary>
        /// The cache is overwritten only when data arrives, so a failed refresh keeps the previous
        /// list; the callback gets this response's data and error, not the cached list.
        /// </summary>
        public void GetGiftBoxList(Action<GiftBoxListResponse, Error> callback = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var meldeVexRequest = WheelNetworkRequestFactory.GetGiftBoxList(response =>
            {
                if (response.Error != null)
                {
                    WoFDebug.LogCommonError(response.Error);
                    AlertService.Instance.AlertGenericNetworkError(response.Error);
                }

                if (response.Data != null)
                {
                    LocalCachedGiftBoxListResponse = response.Data;
                }

                callback.SafeCall(response.Data, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(meldeVexRequest);
        }

        /// <summary>
        /// Buys the box, then opens it on the server at locationId. On a purchase failure the
        /// callback gets the purchase error and no prizes. On an open failure it gets the open
        /// error, or a general networking error if the response is empty. On success it gets null
        /// and the prizes.
        /// </summary>
        public void PurchaseGiftBox(StoreListingSku boxSku, int locationId, Action<Error, StoreListingSku, List<Prize>> callback)
        {
            PurchaseService.Instance.Purchase(boxSku, (error, sku) =>
                {
                    if (error != null)
                    {
                        callback.SafeCall(error, sku, null);
                        return;
                    }

                    var boxCommodityKey = boxSku.FirstCreditedItem.CommodityKey;

                    // The indicator covers only the open request; the open handler hides it first,
                    // on success and on failure alike.
                    UIService.Instance.ShowActivityIndicator("Opening Gift Box", true);
                    Action<GiftBoxOpenResponse, Error> onOpenGiftBox = (openResponse, openError) =>
                    {
                        UIService.Instance.HideActivityIndicator();
                        
                        if (openError != null || openResponse == null)
                        {
                            callback.SafeCall(openError ?? Errors.General.NetworkingError, sku, null);
                        }
                        else
                        {
                            // Removes one of the opened box's commodity from the local inventory
                            // before the caller receives the prizes.
                            InventoryService.Instance.AdjustInventoryLocally(boxCommodityKey, -1);
                            callback.SafeCall(null, sku, openResponse.GiftBoxPrizes);
                        }
                    };

                    OpenGiftBox(boxCommodityKey, locationId, false, onOpenGiftBox);
                }
            );
        }

        /// <summary>
        /// Queues the open request. The alert fires both on an error and on a response with no
        /// data, and the callback then receives both values unchanged.
        /// </summary>
        public void OpenGiftBox(string boxCommodityKey, int locationId, bool incentivizedVideoWatch = false, Action<GiftBoxOpenResponse, Error> callback = null,
            NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = new GiftBoxOpenRequest {
                LocationId = locationId,
                CommodityKey = boxCommodityKey,
                IncentivizedVideoWatch = incentivizedVideoWatch,
            };

            var meldeVexRequest = WheelNetworkRequestFactory.OpenGiftBox(request, response =>
            {
                if (response.Error != null || response.Data == null)
                {
                    AlertService.Instance.AlertGenericNetworkError(response.Error);
                }

                callback.SafeCall(response.Data, response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(meldeVexRequest);
        }

        /// <summary>
        /// There are three outcomes. A null response caches an empty StreakResponse. An error shows
        /// an alert and leaves the cache untouched, so the callback gets the previous cached value,
        /// possibly null, along with the error. Otherwise, non-null data replaces the cache.
        /// </summary>
        public void GetStreakMechanics(Action<StreakResponse, Error> callback = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var meldeVexRequest = WheelNetworkRequestFactory.GetStreakMechanics(response =>
            {
                Error error = null;
                if (response == null)
                {
                    LocalCachedStreakResponse = new StreakResponse();
                }
                else if (response.Error != null)
                {
                    error = response.Error;
                    AlertService.Instance.AlertGenericNetworkError(response.Error);
                }
                else if (response.Data != null)
                {
                    LocalCachedStreakResponse = response.Data;
                }

                callback.SafeCall(LocalCachedStreakResponse, error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(meldeVexRequest);
        }
    }
}
