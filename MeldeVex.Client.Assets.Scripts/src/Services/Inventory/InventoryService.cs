using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Snapshots;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.CollectiblePrizes;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
    using GiftBox = MeldeVex.Client.Assets.Scripts.Models.Commodities.GiftBox;
    using Assets.Scripts.Extensions.CymetecExtensions;

    /// <summary>
    /// This is the client side service that manages inventory requests  
    /// </summary>
    public class InventoryService : Singleton<InventoryService>, ISnapshotableService, IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Offset for items with no configured order. It keeps them after every configured
        /// position, in the order they are enumerated.
        /// </summary>
        private const int OrderBase = 10000000;

        // Cached snapshot items
        private Snapshotable<InventoryItems<WheelCommodityDto>> _allRawCommodities;
        private Snapshotable<InventoryItems<UserInventoryLineItemDto>> _inventoryItems;

        // Backing fields
        private CurrentRewardsResponse _rewards;
        private UnseenCollectibles _unseenCollectiblesCount;
        private List<VanityFrame> _unownedVanityFrames;
        private List<VanityFrame> _localOldOwnedVanityFrames;

        [Obsolete("Use instance property to access singleton", true)]
        public InventoryService()
        {
            // Snapshotables are created before their values are restored from disk, because the
            // property setters route through them.
            SnapshotDescription = new SnapshotDescription(null);

            _inventoryItems = new Snapshotable<InventoryItems<UserInventoryLineItemDto>>(this);
            _allRawCommodities = new Snapshotable<InventoryItems<WheelCommodityDto>>(this);
            
            // Restoring through the properties fires the same save and event callbacks as a server
            // update. At startup the old inventory is null, so the global events are skipped.
            InventoryItems = InventoryItems<UserInventoryLineItemDto>.RestoreFromDisc(WheelCacheKeys.InventoryKey);
            AllRawCommodities = InventoryItems<WheelCommodityDto>.RestoreFromDisc(WheelCacheKeys.AllCommoditiesKey);
            _unseenCollectiblesCount = DiskBasedCache.Get<UnseenCollectibles>(WheelCacheKeys.UnseenCollectiblesKey)
                                       ?? new UnseenCollectibles();
            _unownedVanityFrames = DiskBasedCache.Get<List<WheelCommodityDto>>(WheelCacheKeys.UnownedVanityFramesKey).ToVanityFrames();
            _rewards = DiskBasedCache.Get<CurrentRewardsResponse>(WheelCacheKeys.Rewards) ?? new CurrentRewardsResponse();
            _localOldOwnedVanityFrames = DiskBasedCache.Get<List<WheelCommodityDto>>(WheelCacheKeys.LocalOldOwnedVanityFramesKey).ToVanityFrames();
            // The cast picks the UserLoggedOutEvent handler registration so that logout calls
            // Reset.
            DomainEvents.RegisterDomainEventHandler((IDomainEventHandler<UserLoggedOutEvent>)this);
        }

        /// <summary>
        /// Main sorting method for prizes in a single game
        /// </summary>
        public static Comparison<Prize> PrizeSortComparison = (a, b) =>
        {
            // Commodity prizes sort before non-commodity prizes. Ties return 0, so the relative
            // order within each group is not guaranteed by List.Sort.
            if (a.CommodityKey.IsCommodityKeyCommodity() && !b.CommodityKey.IsCommodityKeyCommodity())
            {
                return -1;
            }

            if (b.CommodityKey.IsCommodityKeyCommodity() && !a.CommodityKey.IsCommodityKeyCommodity())
            {
                return 1;
            }

            return 0;
        };

        #region Properties
        public SnapshotDescription SnapshotDescription { get; protected set; }

        private DateTime LastRequestTime { get; set; }

        private DateTime LastManifestRequestTime { get; set; }

        /// <summary>
        /// Cached list of commodities. Represents all commodities in the game along with meta data about each one.
        /// This includes item that a player does not own. When the raw commodity is set, facades are automatically 
        /// created and stored in AllWheelCommodities.
        /// </summary>
        private InventoryItems<WheelCommodityDto> AllRawCommodities
        {
            get { return _allRawCommodities.Value; }
            set 
            { 
                // Null becomes an empty set so the facades and the saved data are never null. The
                // callback saves and rebuilds the facades after the value changes.
                _allRawCommodities.SetValue(
                (value ?? new InventoryItems<WheelCommodityDto>()),
                () =>
                {
                    // Once it is set, save to disk and create the facades
                    _allRawCommodities.Value.SaveToDisk(WheelCacheKeys.AllCommoditiesKey);
                    AllWheelCommodities = new InventoryItems<WheelCommodity>(CreateFacades());
                });
            }
        }

        /// <summary>
        /// List of facade objects created from the raw commodities.
        /// </summary>
        private InventoryItems<WheelCommodity> AllWheelCommodities { get; set; }

        /// <summary>
        /// The cached inventory items. Represents all items that the user has, and all request that modify them as a result
        /// Needs to be in this class for snap shotting the inventory with the server
        /// </summary>
        private InventoryItems<UserInventoryLineItemDto> InventoryItems
        {
            get
            {
                return _inventoryItems.Value;
            }
            set
            {
                // The old inventory is copied before SetValue replaces it, so the per-item
                // comparison below has a before-image. A null old value means no events were
                // compared before.
                var oldInventory = _inventoryItems.Value == null ? null : new InventoryItems<UserInventoryLineItemDto>(_inventoryItems.Value);

                _inventoryItems.SetValue(
                    value,
                    () =>
                    {
                        SaveInventory();

                        if (_inventoryItems.Value != null)
                        {
                            // Fire supplementary events for all inventory updates
                            foreach (var kvp in _inventoryItems.Value)
                            {
                                // Every key whose count changed, or that is new, raises an item
                                // event flagged as part of a whole-inventory update. Keys that
                                // disappeared from the new inventory raise nothing.
                                var oldItem = oldInventory == null ? null : oldInventory[kvp.Key];
                                if (oldItem == null || oldItem.Count != kvp.Value.Count)
                                {                                    
                                    InventoryItemUpdate(kvp.Key, kvp.Value, oldItem.SafeGetCount(), true);
                                }
                            }

                            // Global events run only when an inventory already existed. The first
                            // fill after startup or Reset never triggers level-up processing, so a
                            // first login on another device does not re-award progress.
                            if (oldInventory != null && !oldInventory.IsEmpty)
                            {
                                // Entire inventory was updated, raise a global event to indicate this.
                                DomainEvents.Raise(new EntireInventoryUpdatedEvent());

                                // If this is first one from the server and there was already an inventory,
                                // calculate the global level up. This avoids level earned if logging
                                // in from different devices.
                                GameTransaction.Instance.ProcessEntireInventoryUpdate(_inventoryItems.Value, oldInventory);

                                // One collection event is raised per location, not per
                                // collectible. Five collectibles in the same location raise a
                                // single CollectibleCollectionUpdatedEvent.
                                var locationKeys = new HashSet<LocationKey>();
                                foreach (var key in _inventoryItems.Value.Collectibles.Keys)
                                {
                                    var locKey = FindCommodityDtoRef(key).LocationKey();
                                    if (!locationKeys.Contains(locKey))
                                    {
                                        locationKeys.Add(locKey);
                                        var collection = InventoryManager.Instance.GetCollectibleCollection(locKey);
                                        DomainEvents.Raise(new CollectibleCollectionUpdatedEvent(collection));
                                    }
                                }
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Called when the service has been created, but before any subscriber to its snapshot events has started.
        /// Currently unused.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Called when an inventory item is updated for any reason.
        /// </summary>
        /// <param name="commodityKey">Commodity key for the item being updated.</param>
        /// <param name="inventoryItem">New inventory state for the item being updated.</param>
        /// <param name="previousQuantity">Quantity of the item as previoiusly known on the client.</param>
        static private void InventoryItemUpdate(string commodityKey, UserInventoryLineItemDto inventoryItem, int previousQuantity, bool entireInventoryUpdated = false)
        {
            DomainEvents.Raise(new InventoryItemUpdatedEvent(commodityKey, inventoryItem, previousQuantity, entireInventoryUpdated));

            // For whole-inventory updates the setter raises collection events itself, once per
            // location, so they are skipped here to avoid duplicates.
            if (!entireInventoryUpdated)
            {
                // Single item update..need to directly force a collection update, as they are composite
                var wheelCommodity = Instance.FindCommodity(commodityKey) as Collectible;
                if (wheelCommodity != null)
                {
                    CollectibleCollection collection = InventoryManager.Instance.GetCollectibleCollection(wheelCommodity.LocationKey);
                    DomainEvents.Raise(new CollectibleCollectionUpdatedEvent(collection));
                }
            }
        }
        #endregion

        #region Primary Inventory Methods        
        /// <summary>
        /// Don't add the prize to the list of prizes created by a game if this is an extra golden ticket
        /// and the player already has one of the same type.
        /// </summary>
        public static bool AddPrizeNoDuplicateCommodities(List<Prize> allPrizes, Prize newPrize)
        {
            var isNew = false;

            // Matching is by commodity key. A duplicate key merges into the existing prize's
            // quantity instead of adding a second entry.
            var existingPrize = allPrizes.FirstOrDefault(p => p.CommodityKey == newPrize.CommodityKey);

            if (existingPrize == null)
            {
                // The entry starts at zero so the shared += below handles both the new-entry case
                // and the merge case.
                existingPrize = new Prize(newPrize.CommodityKey, 0);
                allPrizes.Add(existingPrize);
                isNew = true;
            }

            existingPrize.Quantity += newPrize.Quantity;
            return isNew;
        }

        public int DollarQuantity
        {
            get
            {
                return InventoryItems.Dollars.SafeGetCount();
            }
        }

        public int DiamondQuantity
        {
            get
            {
                return InventoryItems.Diamonds.SafeGetCount();
            }
        }

        public int TicketCapIncreaseQuantity
        {
            get
            {
                return InventoryItems.TicketCapIncrease.SafeGetCount();
            }
        }

        public int TicketQuantity
        {
            get
            {
                return InventoryItems.Tickets.SafeGetCount();
            }
        }

        public int HintsQuantity
        {
            get
            {
                return InventoryItems.Hints.SafeGetCount();
            }
        }

        /// <summary>
        /// Returns this value for XP items. This may or may not be actual XP, but whatever the proper value to add
        /// to the player profile upon updating the inventory.
        /// </summary>	
        public int XpQuantity
        {
            get
            {
                return InventoryItems.XP.SafeGetCount();
            }
        }

        /// <summary>
        /// Returns the count of the specified GiftBox
        /// </summary>
        /// <returns>
        /// The gift boxes count.
        /// </returns>
        public int GetGiftBoxesCount(string boxCommodityKey)
        {
            var item = FindInventoryItemRef(boxCommodityKey);
            return item.SafeGetCount();
        }

        /// <summary>
        /// Returns the count of all gift boxes combined
        /// </summary>
        /// <returns>
        /// The gift boxes count.
        /// </returns>
        public int GetAllGiftBoxesCount()
        {
            // Counts are summed without a floor, so a negative count would reduce the total.
            var combinedCountTotal = InventoryItems.GiftBoxes.Sum(box => box.Value.Count);
            
            return combinedCountTotal;
        }

        /// <summary>
        /// Returns a list of all gift box commodity keys that the player owns at least 1
        /// </summary>
        /// <returns>
        /// The list of gift box commodity keys the player owns.
        /// </returns>
        public List<string> GetAllOwnedGiftBoxCommodityKeys()
        {
            var ownedGiftBoxes = InventoryItems.GiftBoxes.Where(pair => pair.Value.Count > 0).Select(pair => pair.Key).ToList();
            return ownedGiftBoxes;
        }

        /// <summary>
        /// Returns all of the ingredients in the inventory
        /// </summary>
        public List<Ingredient> AllIngredients
        {
            get
            {
                return AllWheelCommodities.Ingredients.Values.OfType<Ingredient>().ToList();
            }
        }

        /// <summary>
        /// List of rewards for the current world tour venue
        /// </summary>
        public CurrentRewardsResponse Rewards
        {
            get
            {
                return _rewards;
            }
            private set
            {
                _rewards = value;
                DiskBasedCache.Set(WheelCacheKeys.Rewards, value);
            }
        }

        private Dictionary<LocationKey, int> UnseenCollectiblesCount
        {
            get
            {
                return _unseenCollectiblesCount.UnseenCollectiblesCount;
            }
        }

        public List<VanityFrame> VanityFrames
        {
            get
            {
                return AllWheelCommodities.VanityFrames.Values.OfType<VanityFrame>().Where((item) => item.IsOwned()).ToList();
            }
        }

        /// <summary>
        /// List of all VanityFrames the user doesn't currently own. FIFO.
        /// </summary>
        public List<VanityFrame> UnownedVanityFrames
        {
            get
            {
                return _unownedVanityFrames;
            }
            private set
            {
                _unownedVanityFrames = value;
                DiskBasedCache.Set(WheelCacheKeys.UnownedVanityFramesKey, value.ToWheelCommodityDtos());
            }
        }

        /// <summary>
        /// Local List of all VanityFrames the user owns and has <b>not</b> accessed in the Vanity Frame screen.
        /// This list is not update in real time. It gets updated once the Vanity Frame screen is accessed.
        /// </summary>
        public List<VanityFrame> LocalOldOwnedVanityFrames
        {
            get
            {
                return _localOldOwnedVanityFrames;
            }
            set
            {
                _localOldOwnedVanityFrames = value;
                this.SaveLocalOldOwnedVanityFrames();
            }
        }

        /// <summary>
        /// Saves the <see cref="LocalOldOwnedVanityFrames"/> to disk. 
        /// Useful when the property inside the list is directly modified instead of a 
        /// whole <see cref="LocalOldOwnedVanityFrames"/> value changed.
        /// </summary>
        public void SaveLocalOldOwnedVanityFrames()
        {
            DiskBasedCache.Set(WheelCacheKeys.LocalOldOwnedVanityFramesKey, this.LocalOldOwnedVanityFrames.ToWheelCommodityDtos());
        }

        /// <summary>
        /// Performs the same check to determine if there's enough funds, but doesn't make a call to the server or bump the memory cache timeout.
        /// Useful for tutorials and other temporary currency based behavior that does not need to hit the server.
        /// </summary>
        /// <returns>
        /// Returns an error object if the adjustment would push the user into the negative
        /// </returns>
        public Error AdjustInventoryLocally(string commodityKey, int quantity)
        {
            if (quantity == 0)
            {
                return null;
            }

            var inventoryItem = FindInventoryItemRef(commodityKey);

            // The balance check runs before the null check. A missing item counts as 0, so any
            // negative adjustment on an unowned key fails, and a positive one creates the item.
            if (quantity < 0 && Math.Abs(quantity) > inventoryItem.SafeGetCount())
            {
                return Errors.Economy.InsufficientFunds;
            }

            if (inventoryItem == null)
            {
                // create an inventory item if necessary
                inventoryItem = new UserInventoryLineItemDto {Count = 0, Modified = DateTime.UtcNow, RechargeDate = null};
                this.InventoryItems.Add(commodityKey, inventoryItem);
                // The reference is looked up again after Add, so the object that gets mutated is
                // the one actually stored in InventoryItems.
                inventoryItem = FindInventoryItemRef(commodityKey);
            }

            // Invoke inventory update events
            var prevQuantity = inventoryItem.SafeGetCount();
            // The cached DTO is mutated in place. This bypasses the Snapshotable setter, so no
            // whole-inventory events fire, and SaveInventory below is what persists the change.
            inventoryItem.Count += quantity;
            InventoryItemUpdate(commodityKey, inventoryItem, prevQuantity);

            SaveInventory();

            return null;
        }

        /// <summary>
        /// Adjusts the player inventory with the given prize list. No error is given for insufficient funds, since these prizes are earned
        /// Which is a local action only, not an adjustment that would result in a player "charge"
        /// </summary>
        public Error AdjustInventoryLocally(List<Prize> prizes)
        {
            Error returnError = null;

            foreach (var prize in prizes)
            {
                // After the first error, later prizes are skipped: the ?? short-circuits before
                // calling AdjustInventoryLocally. Prizes before the failing one stay applied.
                returnError = returnError ?? AdjustInventoryLocally(prize.CommodityKey, prize.Quantity);
            }

            return returnError;
        }

        /// <summary>
        /// Adjusts the player inventory locally with line items
        /// </summary>
        public Error AdjustInventoryLocally(List<LineItemAdjustmentDto> adjustments)
        {
            Error returnError = null;

            foreach (var adjustment in adjustments)
            {
                // Same short-circuit as the prize overload. Adjustments stop at the first failure,
                // and earlier ones are not rolled back.
                returnError = returnError ?? AdjustInventoryLocally(adjustment.CommodityKey, adjustment.Quantity);
            }

            return returnError;
        }

        public bool IsFreeVersion
        {
            get
            {
                // Ads are treated as active whenever the inventory or the RemoveAds item is
                // missing, or its count is zero or negative.
                return this.InventoryItems == null || this.InventoryItems.RemoveAds == null || this.InventoryItems.RemoveAds.Count <= 0;
            }
        }

        /// <summary>
        /// Adjusts the inventory according to the specified requests.
        /// </summary>
        public WheelNetworkRequest AdjustInventory(List<InventoryAdjustment> requests, Action<Error> onComplete)
        {
            // An empty or null list completes immediately with no error and no request. Callers
            // must handle a null return.
            if (requests.IsNullOrEmpty())
            {
                onComplete.SafeCall(null);
                return null;
            }

            WheelNetworkRequest finalRequest = null;

            Error responseError = null;
            for (var i = 0; i < requests.Count; i++)
            {
                // Only the last request gets High priority and the only callback that reaches
                // onComplete. Earlier requests just record the first error, which the last
                // callback reports ahead of its own.
                var priority = i == requests.Count - 1 ? NetworkRequestPriority.High : NetworkRequestPriority.Low;
                Action<Error> requestCallback;
                if (i < requests.Count - 1)
                {
                    requestCallback = (error) =>
                    {
                        responseError = responseError ?? error;
                    };
                }
                else
                {
                    requestCallback = (error) =>
                    {
                        onComplete.SafeCall(responseError ?? error);
                    };
                }

                // Each request depends on the previous one, so the server sees them in list order.
                // Every request except the last is flagged as part of a batch, so its successful
                // response does not overwrite the inventory.
                finalRequest = this.AdjustInventory(requests[i].CommodityKey, requests[i].Quantity,
                    requests[i].LedgerEntryType, requests[i].ReferenceType, requests[i].Memo, requests[i].ReferenceId,
                    requestCallback, finalRequest, priority, priority == NetworkRequestPriority.High);
            }

            return finalRequest;
        }

        /// <summary>
        /// Requests that the specified quantity should be added to the specified commodity from the inventory.
        /// Results are delivered to the provided callback. Pass in null to this method to just update the server
        /// and take no further action.
        /// </summary>
        public WheelNetworkRequest AdjustInventory(string commodityKey, int quantity,
                                                   LedgerEntryType ledgerEntryType, ReferenceType referenceType,
                                                   string memo, string referenceId,
                                                   Action<Error> onComplete = null,
                                                   WheelNetworkRequest dependsOnRequest = null,
                                                   NetworkRequestPriority priority = NetworkRequestPriority.High,
                                                   bool partOfInventoryBatch = false)
        {
            WheelNetworkRequest request = null;
            Action<Response<InventoryTransactionResponse>> callback = null;

            var adjustRequest = PrepareAdjustRequest(commodityKey, quantity, ledgerEntryType, referenceType, memo,
                referenceId, onComplete, partOfInventoryBatch, out callback);

            if (adjustRequest != null)
            {
                request = WheelNetworkRequestFactory.AdjustInventory(adjustRequest, callback, priority);
                request.DependsOn = dependsOnRequest;
                WheelNetworkService.QueueNetworkRequest(request);
            }

            return request;
        }

        /// <summary>
        /// refills tickets to the game state. (rather than specific commands like use gold, purchase something, etc)
        /// Results are delivered to the provided callback. Pass in null to this method to just update the server
        /// and take no further action.
        /// </summary>
        public WheelNetworkRequest RefillTickets(int quantity, LedgerEntryType ledgerEntryType, ReferenceType referenceType,
                                                 string memo, string referenceId,
                                                 Action<Error> onComplete = null,
                                                 WheelNetworkRequest dependsOnRequest = null,
                                                 NetworkRequestPriority priority = NetworkRequestPriority.High,
                                                 bool partOfInventoryBatch = false)
        {
            WheelNetworkRequest request = null;
            Action<Response<InventoryTransactionResponse>> callback = null;

            var adjustRequest = PrepareAdjustRequest("Energy", quantity, ledgerEntryType, referenceType, memo,
                referenceId, onComplete, partOfInventoryBatch, out callback);

            if (adjustRequest != null)
            {
                request = WheelNetworkRequestFactory.RefillTickets(adjustRequest, callback, priority);
                request.DependsOn = dependsOnRequest;
                WheelNetworkService.QueueNetworkRequest(request);
            }

            return request;
        }

        /// <summary>
        /// Returns hints and the associated int value e.g. 0 for NoHint, 1, 2, 3 etc
        /// Results are delivered to the provided callback. Pass in null to this method to just update the server
        /// and take no further action.
        /// </summary>
        public WheelNetworkRequest UseHint(LedgerEntryType ledgerEntryType, ReferenceType referenceType,
                                                string memo, string referenceId,
                                                Action<Error> onComplete = null,
                                                WheelNetworkRequest dependsOnRequest = null,
                                                NetworkRequestPriority priority = NetworkRequestPriority.High,
                                                bool partOfInventoryBatch = false)
        {
            WheelNetworkRequest request = null;
            Action<Response<InventoryTransactionResponse>> callback = null;

            var adjustRequest = PrepareAdjustRequest("Hints", -1, ledgerEntryType, referenceType, memo,
                referenceId, onComplete, partOfInventoryBatch, out callback);

            if (adjustRequest != null)
            {
                request = WheelNetworkRequestFactory.UseHint(adjustRequest, callback, priority);
                request.DependsOn = dependsOnRequest;
                WheelNetworkService.QueueNetworkRequest(request);
            }

            return request;
        }

        /// <summary>
        /// Adjusts the inventory for a transaction in the bonus round.
        /// </summary>
        /// <param name="isInTournamentShow">If set to <c>true</c>, this Bonus Round belongs to a BigShow.</param>
        /// <param name="locationId">The location id where the bonus round happened. If set to '1', this is a Bonus Round for the tournament show. See each location for ids</param>
        /// <param name="commodityKey">Commodity key.</param>
        /// <param name="quantity">Quantity.</param>
        /// <param name="ledgerEntryType">Ledger entry type.</param>
        /// <param name="referenceType">Reference type.</param>
        /// <param name="memo">Memo.</param>
        /// <param name="referenceId">Reference Id.</param>
        /// <param name="onComplete">On complete.</param>
        /// <param name="dependsOnRequest">Depends on request.</param>
        /// <param name="priority">Priority.</param>
        /// <param name="partOfInventoryBatch">If set to <c>true</c> part of inventory batch.</param>
        public WheelNetworkRequest AdjustBonusRoundInventory(bool isInTournamentShow, int locationId, string commodityKey, int quantity,
                                                   LedgerEntryType ledgerEntryType, ReferenceType referenceType,
                                                   string memo, string referenceId,
                                                   Action<Error> onComplete = null,
                                                   WheelNetworkRequest dependsOnRequest = null,
                                                   NetworkRequestPriority priority = NetworkRequestPriority.High,
                                                   bool partOfInventoryBatch = false)
        {
            WheelNetworkRequest request = null;
            Action<Response<InventoryTransactionResponse>> callback = null;

            var adjustRequest = PrepareAdjustRequest(commodityKey, quantity, ledgerEntryType, referenceType, memo,
                referenceId, onComplete, partOfInventoryBatch, out callback);

            if (adjustRequest != null)
            {

                if (ledgerEntryType.Equals(LedgerEntryType.BonusRoundReplay))
                {
                    request = isInTournamentShow ? 
                        WheelNetworkRequestFactory.ReplayTournamentBonusRound(adjustRequest, callback, priority) 
                            : WheelNetworkRequestFactory.ReplayWorldTourBonusRound(locationId, adjustRequest, callback, priority);
                }
                else if (ledgerEntryType.Equals(LedgerEntryType.BonusRoundAccess))
                {
                    request = isInTournamentShow ? 
                        WheelNetworkRequestFactory.AccessTournamentBonusRound(adjustRequest, callback, priority) 
                            : WheelNetworkRequestFactory.AccessWorldTourBonusRound(locationId, adjustRequest, callback, priority);
                }
                else
                {
                    request = WheelNetworkRequestFactory.AdjustInventory(adjustRequest, callback, priority);
                }

                request.DependsOn = dependsOnRequest;
                WheelNetworkService.QueueNetworkRequest(request);
            }

            return request;
        }

        protected CommodityCreditRequest PrepareAdjustRequest(string commodityKey, int quantity,
                                                LedgerEntryType ledgerEntryType, ReferenceType referenceType,
                                                string memo, string referenceId,
                                                Action<Error> onComplete, bool partOfInventoryBatch,
                                                out Action<Response<InventoryTransactionResponse>> callback)
        {
            // A memo is required for every server adjustment. Calls with an empty memo throw
            // before any local change is made.
            if (string.IsNullOrEmpty(memo))
            {
                throw new ArgumentNullException("memo");
            }

            // A zero quantity completes at once with no request. The out callback is null and
            // callers receive a null request.
            if (quantity == 0)
            {
                onComplete.SafeCall(null);
                callback = null;
                return null;
            }

            // If the calling method asks for no callback, we can update its memory cache directly
            // and save off a future server call. This doesn't apply to replies from the server
            if (onComplete == null)
            {
                // With no callback, the change is applied locally right away. If that would go
                // negative, nothing is sent to the server at all.
                var error = AdjustInventoryLocally(commodityKey, quantity);
                if (error != null)
                {
                    callback = null;
                    return null;
                }
            }

            var request = new CommodityCreditRequest
            {
                CommodityKey = commodityKey,
                Quantity = quantity,
                LedgerEntryType = ledgerEntryType,
                ReferenceType = referenceType,
                Memo = memo,
                ReferenceId = referenceId,
                ItemType = InventoryItemType.Own
            };

            // Captured at send time, so the stale-response check compares when requests were made,
            // not when they returned.
            var requestTime = DateTime.UtcNow;
            callback = new Action<Response<InventoryTransactionResponse>>(response =>
                {
                    // Inventory is overwritten from the response when the caller gave no callback
                    // and the call failed (the local adjustment must be undone), or when this call
                    // is not part of a batch. Without parentheses this parses as (onComplete ==
                    // null && !IsSuccess) || !partOfInventoryBatch.
                    if (onComplete == null && !response.IsSuccess || !partOfInventoryBatch)
                    {
						if (response.Data != null)
						{
							UpdateInventory(response.Data.Inventory.OwnedItems, requestTime);
						}
                    }

                    onComplete.SafeCall(response.Error);
                });

            return request;
        }

        /// <summary>
        /// Updates the inventory with the given items.
        /// </summary>
        /// <param name="updatedOwnedItems">Updated owned items.</param>
        public void UpdateInventory(Dictionary<string, UserInventoryLineItemDto> updatedOwnedItems, DateTime? requestTime = null)
        {
            requestTime = requestTime ?? DateTime.UtcNow;

            // Don't allow old inventory updates to bubble up..this was valid at the time of the request, but its
            // invalid in terms of what the server has responded to more recently.
            if (requestTime.HasValue && LastRequestTime > requestTime.Value)
            {
                return;
            }

            var newInventoryItems = new InventoryItems<UserInventoryLineItemDto>(updatedOwnedItems);

            // remove unowned vanity frames. FIFO
            UnownedVanityFrames = AllWheelCommodities.VanityFrames.Values.OfType<VanityFrame>().Where((uframe) =>
                    {
                        // A frame counts as unowned when its key is absent from the new
                        // inventory's frames. The frame order of the facade catalogue is kept.
                        return newInventoryItems.VanityFrames.All((frame) => { return frame.Key != uframe.Key; });
                    }).ToList();

            // Update the cache
            InventoryItems = newInventoryItems;

            // Record this as the last update..we won't accept any responses from the server
            // that occured before this point
            LastRequestTime = requestTime.Value;
        }

        public WheelNetworkRequest RedeemTutorialReward(TutorialCategory tutorialCategory, Action<InventoryTransactionResponse, Error> onComplete, WheelNetworkRequest dependsOnRequest = null, NetworkRequestPriority priority = NetworkRequestPriority.High, bool partOfInventoryBatch = false)
        {
            var requestTime = DateTime.UtcNow;

            var request = WheelNetworkRequestFactory.RedeemTutorialReward(tutorialCategory, response =>
                    {
                        var data = response.Data;
                        // Same rule as the adjust callback: && binds tighter than ||, so every
                        // non-batch response with data replaces the inventory, and batch responses
                        // do so only on failure with no callback.
                        if (onComplete == null && !response.IsSuccess || !partOfInventoryBatch)
                        {
                            // Won't update the inventory if the caller didn't request a call back AND all downstream
                            // update happen during batch operations...unless there's an error! Then we have to update
                            if (data != null)
                            {
								UpdateInventory(data.Inventory.OwnedItems, requestTime);
                            }
                        }

                        onComplete.SafeCall(data, response.Error);

                    }, priority);

            request.DependsOn = dependsOnRequest;
            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }
        #endregion



        #region Snapshot Methods
        public void UpdateAllPossibleInventory(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var collector = new CallbackCollector();

            this.UpdateCurrentRewards();
            this.FetchCommodityManifest(collector.AddNetworkCallback(), NetworkRequestPriority.High);
            this.UpdateInventory(collector.AddNetworkCallback(), priority);

            // onComplete fires once both the manifest and the inventory callbacks have reported.
            // Rewards are requested separately and are not waited on.
            collector.SetReady(error => onComplete.SafeCall(error));
        }

        // Fetch the current commodity manifest for assets.
        private void FetchCommodityManifest(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var requestTime = DateTime.UtcNow;

            // Request the commodity manifest
            var request = WheelNetworkRequestFactory.GetCommodityManifest<WheelCommodityDto>(response =>
            {
                // Uses its own ordering clock, so only an older manifest request is dropped.
                // Inventory updates do not affect which manifest responses are accepted.
                if (response.Data != null && LastManifestRequestTime < requestTime)
                {
                    // Fire a commodities updated event to let subscribers know it might have changed.
                    AllRawCommodities = new InventoryItems<WheelCommodityDto>(response.Data.AllCommodities);

                    LastManifestRequestTime = requestTime;
                }

                if (response.Error != null)
                {
                    WoFDebug.LogError(response.Error.Message + " " + response.Error.StackTrace);
                }

                onComplete.SafeCall(response.Error);

            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public WheelNetworkRequest UpdateInventory(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            // Request the payer inventory
            var request = WheelNetworkRequestFactory.GetMyInventory(response =>
            {
                // Inventory could be null if there was an error
                if (response.Data != null)
                {
                    this.UpdateInventory(response.Data.OwnedItems);
                }

                if (response.Error != null)
                {
                    WoFDebug.LogError(response.Error.Message + " " + response.Error.StackTrace);
                }

                onComplete.SafeCall(response.Error);

            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }
        #endregion

        #region Collectible Collection Methods
        private void ExchangeCollectibleSet(LocationKey locationKey, Action<ExchangeCollectibleSetResponse, Error> onComplete)
        {
            // Create request
            var request = WheelNetworkRequestFactory.ExchangeCollectibleSet(locationKey, response =>
            {
                if (response.Error == null)
                {
                    // on completion of an exchange set, fire off an event that tells subscribers the collection has been redeemed
                    DomainEvents.Raise(new RedeemCollectionEvent(locationKey));
                }

                // Pass along the response to the external handler
                if (onComplete != null)
                {
                    onComplete(response.Data, response.Error);
                }
            });

            // queue it
            WheelNetworkService.QueueNetworkRequest(request);
        }

        public CollectibleRewardCollection GetRewardCollectionForLocation(LocationKey locationKey)
        {
            // A location with no reward entry returns null, not an empty collection.
            return this.Rewards.Rewards.ContainsKey(locationKey) ? this.Rewards.Rewards[locationKey] : null;
        }

        public List<Collectible> GetNewlyUnlockedCollectibles(List<Reward> rewards, LocationKey locationKey)
        {
            var collection = InventoryManager.Instance.GetCollectibleCollection(locationKey);
            var alreadyOwnedCollectibles = collection.UnownedCollectibleCommodityKeys;

            var newlyAwardedCollectibles = new List<Collectible>();
            foreach(var reward in rewards)
            {
                // Only add it if we don't already own it. Duplicate checks come back negative
                if (alreadyOwnedCollectibles.Contains(reward.Commodity.Key) && newlyAwardedCollectibles.Count((c) => c.Key == reward.Commodity.Key) == 0)
                {
                    newlyAwardedCollectibles.Add(reward.Commodity as Collectible);
                }
            }

            return newlyAwardedCollectibles;
        }


        public bool WillCollectionBeComplete(List<Prize> prizes, LocationKey locationKey)
        {
            var collection = InventoryManager.Instance.GetCollectibleCollection(locationKey);
            // An already complete collection or no prizes always returns false, so completion is
            // reported only on the transition to complete.
            if (prizes.IsNullOrEmpty() || collection.IsComplete)
            {
                return false;
            }

            return collection.WouldCollectionBeCompletedBy(prizes);
        }

        public void ClaimCollectibleCollection(CollectibleCollection collection, Action<Error> onComplete, bool controlActivityIndicator = true)
        {
            if (controlActivityIndicator)
            {
                UIService.Instance.ShowActivityIndicator("Redeeming Your Collection", blockUserInput: true);
            }

            ExchangeCollectibleSet(collection.LocationKey, (response, error) =>
            {
                if (controlActivityIndicator)
                {
                    UIService.Instance.HideActivityIndicator();
                }

                if (error != null)
                {
                    AlertService.Instance.AlertGenericNetworkErrorWithRetryDecision(error, alertResponse =>
                        {
                            if (alertResponse.ButtonTypePressed == AlertButtonType.Accept)
                            {
                                // Accepting the retry re-runs the whole claim, including the
                                // activity indicator. onComplete is called only once, after the
                                // final outcome.
                                this.ClaimCollectibleCollection(collection, onComplete, controlActivityIndicator);
                            }
                            else
                            {
                                onComplete.SafeCall(error);
                            }
                        });
                }
                else
                {
                    AnalyticsService.Instance.TrackCollectionRedeem(collection);
                    onComplete.SafeCall(null);
                }
            });
        }
        #endregion

        #region Unseen Badge Methods
        public int GetUnseenCollectibles(LocationKey locationKey)
        {
            return UnseenCollectiblesCount.ContainsKey(locationKey) ? UnseenCollectiblesCount[locationKey] : 0;
        }

        public void AddUnseenCollectibles(LocationKey locationKey, List<Prize> prizesWon)
        {
            if (!UnseenCollectiblesCount.ContainsKey(locationKey))
            {
                // The entry is created even when none of the prizes is a collectible, so the
                // location then shows 0 rather than being absent.
                UnseenCollectiblesCount[locationKey] = 0;
            }

            foreach (var prize in prizesWon)
            {
                if (prize.IsCollectible())
                {
                    UnseenCollectiblesCount[locationKey]++;
                }
            }

            // The whole unseen-count container is saved after each change, so badge counts survive
            // a restart.
            DiskBasedCache.Set(WheelCacheKeys.UnseenCollectiblesKey, _unseenCollectiblesCount);
        }

        public void ResetUnseenCollectibles(LocationKey locationKey)
        {
            UnseenCollectiblesCount[locationKey] = 0;
            DiskBasedCache.Set(WheelCacheKeys.UnseenCollectiblesKey, _unseenCollectiblesCount);
        }
        #endregion

        #region Supplemental Methods
        /// <summary>
        /// Returns a commodity object that contains meta data about the specified commodity and whether or not the player owns it.
        /// </summary>
        public WheelCommodity FindCommodity(string commodityKey)
        {
            // PASSES AND ENERGY ARE STORED IN THE INVENTORY, HARDCODED IDS
            WheelCommodity wheelCommodity = null;

            switch (commodityKey)
            {
                case "Passports":
                    // Passports and Energy are not in the facade catalogue (CreateFacades skips
                    // them), so they are built from the raw DTO on every call.
                    wheelCommodity = AllRawCommodities[commodityKey].ToPassport();
                    break;

                case "Energy":
                    wheelCommodity = AllRawCommodities[commodityKey].ToTickets();
                    break;

                default:
                    wheelCommodity = AllWheelCommodities[commodityKey];
                    break;
            }
            return wheelCommodity;
        }

        public UserInventoryLineItemDto FindInventoryItem(string commodityKey)
        {
            var inventoryItem = InventoryItems[commodityKey];
            // Callers get a clone, so changes they make do not touch the cached inventory. An
            // absent key returns null.
            return inventoryItem != null ? inventoryItem.Clone() as UserInventoryLineItemDto : null;
        }

        public int GetInventoryItemQuantity(string commodityKey)
        {
            var inventoryItem = InventoryItems[commodityKey];
            return inventoryItem.SafeGetCount();
        }

        /// <summary>
        /// Internal method only:
        /// Provides a reference to the wheel commodity, not a clone!  Don't expose this
        /// outside of this class, and don't be stupid!
        /// </summary>
        internal WheelCommodityDto FindCommodityDtoRef(string commodityKey)
        {
            return AllRawCommodities[commodityKey];
        }

        /// <summary>
        /// Internal method only:
        /// Provides a reference to the wheel inventory item, not a clone!  Don't expose this
        /// outside of this class, and don't be stupid!
        /// </summary>
        internal UserInventoryLineItemDto FindInventoryItemRef(string commodityKey)
        {
            return InventoryItems[commodityKey];
        }
		#endregion

		private void UpdateCurrentRewards()
		{
			// Request the current rewards
			var request = WheelNetworkRequestFactory.GetCurrentRewards(response =>
			{
				if (response.IsSuccess)
				{
					this.Rewards = response.Data;
				}
			}, NetworkRequestPriority.High);

			WheelNetworkService.QueueNetworkRequest(request);
		}

        public List<Collectible> GetAllPossibleCollectibles(LocationKey locationKey)
        {
            if (this.InventoryItems == null)
            {
                WoFDebug.LogError("Inventory is somehow null! How did you manage to make this happen?");
                return new List<Collectible>();
            }

            var order = GetOrderList(GameConfigurations.PlayerProfile.CollectibleOrder(locationKey));

            var collectibles = AllWheelCommodities.Collectibles.Values.OfType<Collectible>().ToList();

            var i = 0;
            // Configured keys sort by their index. The others get OrderBase+0, +1, … in
            // enumeration order, so with 3 configured keys an unlisted collectible gets 10000000
            // and follows them. The counter depends on OrderBy evaluating the key once per
            // element.
            return collectibles.Where(c => c.LocationKey == locationKey).OrderBy(c => order.ContainsKey(c.Key) ? order[c.Key] : OrderBase + i++).ToList();
        }

        public List<VanityFrame> GetAllPossibleVanityFrames()
        {
            var vanityFrames = AllWheelCommodities.VanityFrames.Values.OfType<VanityFrame>();

            var i = 0;
            // Frames without FrameOrder sort after ordered ones, in enumeration order, using the
            // same counter scheme as collectibles.
            return vanityFrames.OrderBy( frame => frame.FrameOrder ?? OrderBase + i++ ).ToList();
        }

        private static Dictionary<string, int> GetOrderList(IList<string> list)
        {
            var dict = new Dictionary<string, int>();
            for (var i = 0; i < list.Count; i++)
            {
                // With a duplicate key, its last index wins.
                dict[list[i]] = i;
            }

            return dict;
        }

        #region Assertions
        private Dictionary<string, WheelCommodity> CreateFacades()
        {
            var resultList = new Dictionary<string, WheelCommodity>();

            foreach (var keyValuePair in AllRawCommodities)
            {
                // Do not register passport and energy
                if (keyValuePair.Value.CategoryKey == "Passports" || keyValuePair.Value.CategoryKey == "Energy")
                {
                    continue;
                }

                WheelCommodity result = null;
                // Must clone to allow for commodity dto updates without affecting the whole system.
                var clonedCommodity = keyValuePair.Value.Clone() as WheelCommodityDto;

                switch (keyValuePair.Value.CategoryKey)
                {
                    case "Diamonds": result = new Diamond(clonedCommodity); break;
                    case "Coins": result = new Dollar(clonedCommodity); break;
                    case "EventCurrency": result = new H2HCurrency(clonedCommodity); break;
                    case "GiftBoxes": result = new GiftBox(clonedCommodity); break;
                    case "Hints": result = new Hint(clonedCommodity); break;
                    case "Collectibles": result = new Collectible(clonedCommodity); break;
                    case "VanityFrames": result = new VanityFrame(clonedCommodity); break;
                    case "Letters": result = new Ingredient(clonedCommodity); break;
                    case "Gachas": result = new CraftingGacha(clonedCommodity); break;
                }

                // Items whose category matched no case fall back to key-based types. Anything
                // still unknown becomes a plain WheelCommodity.
                if (result == null)
                {
                    switch (keyValuePair.Key)
                    {
                        case "NoAds":
                            result = new RemoveAds(clonedCommodity);
                            break;
                        case "Stars":
                            result = new XP(clonedCommodity);
                            break;
                        default:
                            result = new WheelCommodity(clonedCommodity);
                            break;
                    }
                }

                // Dictionary.Add throws on a duplicate key. This is not expected here, since the
                // source dictionary keys are unique.
                resultList.Add(keyValuePair.Key, result);
            }

            return resultList;
        }

        private void SaveInventory()
        {
            _inventoryItems.Value.SaveToDisk(WheelCacheKeys.InventoryKey);
        }
        #endregion

        public void Reset()
        {
            // Going through the setters persists each empty value to disk. Replacing
            // InventoryItems with an empty set raises no item events, because it has no entries.
            this.InventoryItems = new InventoryItems<UserInventoryLineItemDto>();
            this.UnownedVanityFrames = new List<VanityFrame>();
            this.LocalOldOwnedVanityFrames = new List<VanityFrame>();
            this.Rewards = new CurrentRewardsResponse();
        }


        public void Handle(UserLoggedOutEvent evt)
        {
            this.Reset();
        }
    }
}
