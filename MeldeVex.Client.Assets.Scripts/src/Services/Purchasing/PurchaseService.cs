/*
 * Sells store listings and delivers what they credit, for both native in-app purchases and
 * purchases paid from the player's own inventory, against a server-defined store. The store
 * response is cached on disk, and each time it is assigned the code rebuilds three things from it:
 * listing facades, lookup tables keyed by store SKU, and a localized-price request to the native
 * store manager. Native purchases become pending transactions that are saved to disk before the
 * server verifies them, so an unverified receipt can be retried later. Purchase outcomes go
 * through PurchaseRequestFinished, which updates inventory, closes the transaction, runs the
 * caller's per-listing callback once and raises a completion or failure domain event. Two
 * storefront selectors come from experiment variables, and a change to either one queues a new
 * store fetch. A logout event clears the store.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cymetec;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Extensions;
using TorneVik.Client.Services;
using TorneVik.Common;
using StoreFrontMappingDto = TorneVik.Common.StoreFrontMappingDto;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public partial class PurchaseService : Singleton<PurchaseService>, IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Receipt data for a purchase that has not yet been confirmed by the server. The protobuf
        /// member numbers 1 to 6 identify the fields in the pending-transaction list cached on
        /// disk, so they must stay stable or saved lists will no longer read back correctly.
        /// </summary>
        [ProtoBuf.ProtoContract]
        public class PendingTransaction
        {
            public override string ToString()
            {
                // Name and IapSku print as the text "null" when unset. TransactionId has no such
                // guard, and string.Format renders a null argument as an empty string.
                return string.Format("[name: {0}, IapSku: {1}, TransactionId: {2}]", Name ?? "null", IapSku ?? "null", TransactionId);
            }

            #region Serialization Members

            [ProtoBuf.ProtoMember(1)]
            public string Name { get; set; }

            [ProtoBuf.ProtoMember(2)]
            public string IapSku { get; set; }

            /// <summary>
            /// Receipt and ReceiptSignature are copied from the native store transaction.
            /// Inventory-paid purchases leave both unset, because their PendingTransaction is built
            /// without them.
            /// </summary>
            [ProtoBuf.ProtoMember(3)]
            public string Receipt { get; set; }

            [ProtoBuf.ProtoMember(4)]
            public string ReceiptSignature { get; set; }

            /// <summary>
            /// Duplicate detection in UnityIapProcessPurchaseEventHandler compares this value, so a
            /// transaction delivered twice is recorded only once.
            /// </summary>
            [ProtoBuf.ProtoMember(5)]
            public string TransactionId { get; set; }

            /// <summary>
            /// CreatePurchaseRequest reads this context to decide whether verification goes to the
            /// subscription endpoint or to the normal purchase endpoint.
            /// </summary>
            [ProtoBuf.ProtoMember(6)]
            public string StoreFrontContext { get; set; }

            #endregion
        }

        /// <summary>
        /// The two storefront selectors passed to every GetStore request, persisted under their own
        /// cache key. Both start as empty strings rather than null, which keeps the NullOrEmpty
        /// checks and the string comparisons in GetStoreIfNeeded well-defined.
        /// </summary>
        [ProtoBuf.ProtoContract]
        public class StoreFrontMappingWrapper
        {
            public StoreFrontMappingWrapper()
            {
                Value = string.Empty;
                ScheduledStoreFront = string.Empty;
            }

            #region Serialization Members

            [ProtoBuf.ProtoMember(1)]
            public string Value { get; set; }

            [ProtoBuf.ProtoMember(2)]
            public string ScheduledStoreFront { get; set; }

            #endregion
        }

        private const string StubStoreReceiptData                                  = "StoreReceiptDataInternal";
        /// <summary>
        /// Name of the experiment variable group that Initialize registers and that the
        /// variables-loaded handler reads back. The two value-name constants that follow are the
        /// keys inside that group.
        /// </summary>
        private const string StoreFrontMappingConfigName                           = "StoreFrontMappingConfig";
        private const string StoreFrontMappingValueName                            = "StoreFrontMappingValue";
        private const string StoreFrontMappingDefaultValue                         = "";
        private const string ScheduledStoreFrontValueName                          = "TargetedScheduledStoreFrontValue";
        private const string ScheduledStoreFrontDefaultValue                       = "";

        /// <summary>
        /// Holds at most one callback per (StoreFrontContext, Name) pair. Dictionary.Add throws on
        /// a duplicate key, so a second registration for the same listing fails until the first one
        /// is unregistered by OnPurchaseComplete or OnPurchaseFailed.
        /// </summary>
        private readonly IDictionary<TorneVik.Common.Tuple<string, string>, Action<Error, StoreListingSku>> _purchaseCallbacks = new Dictionary<TorneVik.Common.Tuple<string, string>, Action<Error, StoreListingSku>>();
        /// <summary>
        /// The constructor writes this backing field directly instead of using the StoreResponse
        /// setter. The setter would run SaveStore and UpdateCollections before the listing
        /// dictionaries and the store manager exist.
        /// </summary>
        private StoreResponseDto                _storeResponse;

        /// <summary>
        /// The order of construction matters. The timer must exist first because UpdateCollections
        /// resets it. The SKU dictionaries and IapStoreManager must exist before UpdateCollections,
        /// because that call reads the dictionaries and initializes the manager. Marking the
        /// constructor obsolete with error set to true makes any direct call from ordinary code a
        /// compile error.
        /// </summary>
        [Obsolete("For serializer use only", true)]
        public PurchaseService()
        {
            StoreExpirationTimer         =  new DateTimeTimerModel(" : ");
            StoreExpirationTimer.TimerExpired                         += TimerExpiredHandler;

            // This is null when nothing is cached. In that case UpdateCollections produces an
            // empty listing set and starts no timer.
            _storeResponse               =  DiskBasedCache.Get<StoreResponseDto>(WheelCacheKeys.Store);
            // GetOrCreate guarantees that StoreFrontMapping is never null. Later code reads its
            // Value and ScheduledStoreFront without checking.
            StoreFrontMapping            =  DiskBasedCache.GetOrCreate(WheelCacheKeys.StoreMapping, () => new StoreFrontMappingWrapper());

            WoFDebug.Log($"Store Front Mapping is set to {(StoreFrontMapping.Value.NullOrEmpty() ? "empty value" : StoreFrontMapping.Value)}");

            SkuToStoreListings      = new Dictionary<string, Dictionary<string, StoreListingSku>>();
            SkuToOriginalListings   = new Dictionary<string, Dictionary<string, StoreListingSku>>();

            // Receipts that were saved but never verified survive a restart here. Purchase or
            // RestorePendingTransactions can then verify them again.
            PendingTransactions      = DiskBasedCache.GetOrCreate(WheelCacheKeys.PendingTransactions, () => new List<PendingTransaction>());

            IapStoreManager          = new UnityIapStoreManager();
            IapStoreManager.ProcessPurchaseEvent     += UnityIapProcessPurchaseEventHandler;
            IapStoreManager.ProductListUpdatedEvent  += UnityIapProductListUpdatedEventHandler;

            // If the cached store cannot be turned into listings, the cache entry is deleted
            // before the exception is rethrown, so the next construction starts from an empty
            // store instead of failing on the same data. When this path is taken, the logout
            // handler is not registered.
            try
            {
                UpdateCollections();
            }
            catch (Exception exception)
            {
                WoFDebug.LogErrorFormatted("PurchaseService.ctor: error on processing of store response cache: {0}", exception);
                WoFDebug.Log("PurchaseService.ctor: remove invalid store cache");
                DiskBasedCache.Remove(WheelCacheKeys.Store);
                throw;
            }

            // After a logout, Handle calls Reset, which clears the store and everything derived
            // from it.
            DomainEvents.RegisterDomainEventHandler<UserLoggedOutEvent>(this);
        }

        /// <summary>
        /// Registers both selectors with empty defaults and subscribes to the variables-loaded
        /// notification. The mapping only changes from the experiment platform once this method has
        /// been called.
        /// </summary>
        public void Initialize()
        {
            Dictionary<string, object> leanplumVariables = new Dictionary<string, object>()
            {
                { StoreFrontMappingValueName, string.Empty },
                { ScheduledStoreFrontValueName, string.Empty}
            };
            CymetecPlatform.Instance.AddExperimentVariable(StoreFrontMappingConfigName, leanplumVariables);
            CymetecPlatform.Instance.OnVariablesLoaded += GetLeanplumConfigurations;
        }

        /// <summary>
        /// Copies each key present in the loaded group over the current value and leaves absent
        /// keys untouched. It then persists the wrapper and refetches the store only if a value
        /// changed. For example, if Value goes from "" to "X", a GetStore request is queued; if the
        /// values are identical, no request is sent. An empty or missing group changes nothing.
        /// </summary>
        private void GetLeanplumConfigurations()
        {
            Dictionary<string, object> leanplumDictionary = CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>(StoreFrontMappingConfigName);
            if (!leanplumDictionary.IsNullOrEmpty())
            {
                string oldStoreFrontMapping    = StoreFrontMapping.Value;
                string oldScheduledStoreFront  = StoreFrontMapping.ScheduledStoreFront;

                if (leanplumDictionary.ContainsKey(StoreFrontMappingValueName))
                {
                    StoreFrontMapping.Value = leanplumDictionary[StoreFrontMappingValueName].ToString();
                }
                if (leanplumDictionary.ContainsKey(ScheduledStoreFrontValueName))
                {
                    StoreFrontMapping.ScheduledStoreFront = leanplumDictionary[ScheduledStoreFrontValueName].ToString();
                }

                // The wrapper is saved before the refetch, so the new selectors are already in the
                // cache even if the store request fails.
                DiskBasedCache.Set(WheelCacheKeys.StoreMapping, StoreFrontMapping);
                WoFDebug.LogFormatted("Received Leanplum configurations.\n" +
                    "Store Front Mapping is changed from {0} to {1}\n" +
                    "Scheduled Store Front is changed from {2} to {3}",
                    oldStoreFrontMapping.NullOrEmpty() ? "empty value" : oldStoreFrontMapping,
                    StoreFrontMapping.Value.NullOrEmpty() ? "empty value" : StoreFrontMapping.Value,
                    oldScheduledStoreFront.NullOrEmpty() ? "empty value" : oldScheduledStoreFront,
                    StoreFrontMapping.ScheduledStoreFront.NullOrEmpty() ? "empty value" : StoreFrontMapping.ScheduledStoreFront);

                GetStoreIfNeeded(oldStoreFrontMapping, oldScheduledStoreFront);
            }
        }

        #region IAP

        private StoreFrontMappingWrapper StoreFrontMapping { get; set; }

        /// <summary>
        /// The facade for every valid listing across all storefronts, including listings without an
        /// IapSku. It is reassigned as a whole by UpdateCollections and never mutated in place.
        /// FindStoreListing and the storefront queries read from it.
        /// </summary>
        private List<StoreListingSku> StoreListings { get; set; }

        /// <summary>
        /// Only listings with a non-empty IapSku appear here. A later listing with the same SKU and
        /// name replaces the earlier one.
        /// </summary>
        private Dictionary<string, Dictionary<string, StoreListingSku>> SkuToStoreListings { get; set; } // skuId (IapSku) -> (StoreListingName -> StoreListingSku)

        /// <summary>
        /// Original listings whose name is not also present as a real listing under the same SKU.
        /// They serve only as fallbacks for price lookup and localized-price updates.
        /// </summary>
        private Dictionary<string, Dictionary<string, StoreListingSku>> SkuToOriginalListings { get; set; }

        /// <summary>
        /// Builds a fresh merged map on every read. The inner dictionaries are copies, but the
        /// StoreListingSku objects are shared, so setting LocalizedPrice on a value reaches the
        /// real listings. For example, if SKU "x" has real listing "A" and originals "A" and "B",
        /// the result holds the real "A" and the original "B".
        /// </summary>
        private Dictionary<string, Dictionary<string, StoreListingSku>> AllSkuToStoreListings
        {
            get
            {
                var dictionary = new Dictionary<string, Dictionary<string, StoreListingSku>>();

                foreach (var kvp in SkuToStoreListings)
                {
                    // Shallow copy
                    dictionary[kvp.Key] = new Dictionary<string, StoreListingSku>(kvp.Value);
                }

                foreach (var skuOriginalsKvp in SkuToOriginalListings)
                {
                    var storeListings = dictionary.GetOrAdd(skuOriginalsKvp.Key, sku => new Dictionary<string, StoreListingSku>());

                    foreach (var originalStoreListing in skuOriginalsKvp.Value)
                    {
                        // If there is no listing, then add the original listing for fallback purposes
                        storeListings.GetOrAdd(originalStoreListing.Key, name => originalStoreListing.Value);
                    }
                }

                return dictionary;
            }
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private UnityIapStoreManager IapStoreManager { get; set; }

        /// <summary>
        /// The listing of the purchase currently in flight. Purchase sets it and
        /// PurchaseRequestFinished clears it. When it is null at the time a native purchase event
        /// arrives, the event handler finds the listing by the transaction's SKU instead.
        /// </summary>
        private StoreListingSku LastPurchasedStoreListing { get; set; }

        /// <summary>
        /// Counts down to the earliest future storefront EndDate. When it expires,
        /// TimerExpiredHandler raises StoreUpdatedEvent and re-arms the timer.
        /// </summary>
        private DateTimeTimerModel StoreExpirationTimer        { get; set; }
        /// <summary>
        /// Every assignment, including null from Reset, writes the cache and rebuilds all derived
        /// collections. Changing fields inside the current response, as PurchaseCompleteHandler
        /// does, bypasses the setter, so those changes need an explicit SaveStore and do not
        /// rebuild the facades.
        /// </summary>
        private StoreResponseDto StoreResponse
        {
            get { return _storeResponse; }
            set
            {

                _storeResponse = value;
                SaveStore();
                UpdateCollections();
            }
        }

        private List<PendingTransaction> PendingTransactions { get; set; }

        // Nothing should be retained from a response that doesn't validate
        private bool HasValidStoreResponse  { get { return IsStoreResponseValid(StoreResponse); } }
        /// <summary>
        /// Sent with each GetStore request. It is null when no store is held.
        /// </summary>
        private string StoreVersion         { get { return StoreResponse != null && StoreResponse.Store != null ? StoreResponse.Store.Version : null; } }

        /// <summary>
        /// A response counts as usable only if the response, its Store and its StoreFronts are all
        /// non-null. Anything less is never assigned by GetStore.
        /// </summary>
        private bool IsStoreResponseValid(StoreResponseDto storeResponseDto)
        {
            return storeResponseDto != null && storeResponseDto.Store != null && storeResponseDto.Store.StoreFronts != null;
        }

        /// <summary>
        /// A non-null response replaces the current store. A null response together with
        /// forceCollectionsUpdate rebuilds the listings and timer from the store already held. Any
        /// other combination does nothing. Both active paths raise StoreUpdatedEvent afterwards, so
        /// listeners see the rebuilt collections.
        /// </summary>
        private void UpdateStoreResponse(StoreResponseDto storeResponse, bool forceCollectionsUpdate = false)
        {
            if (storeResponse != null)
            {
                StoreResponse = storeResponse;
                DomainEvents.Raise(new StoreUpdatedEvent());
            }
            else if (forceCollectionsUpdate)
            {
                UpdateCollections();
                DomainEvents.Raise(new StoreUpdatedEvent());
            }
        }

        /// <summary>
        /// The store and the pending transactions are always written together. Any call made to
        /// persist one of them also persists the other.
        /// </summary>
        private void SaveStore()
        {
            DiskBasedCache.Set(WheelCacheKeys.Store, StoreResponse);
            DiskBasedCache.Set(WheelCacheKeys.PendingTransactions, PendingTransactions);
        }

        /// <summary>
        /// Set just before a native purchase starts and cleared when verification finishes.
        /// UnityIapProcessPurchaseEventHandler verifies a transaction immediately only while this
        /// flag is true; otherwise it only saves the transaction.
        /// </summary>
        private bool IsPlayerInitiatedPurchaseInProgress { get; set; }

        /// <summary>
        /// The native store prices by SKU, so one listing per SKU is enough: the first value of
        /// each inner map. For example, SKU "x" with listings "A" and "B" sends only one of them.
        /// The prices come back through UnityIapProductListUpdatedEventHandler, which writes them
        /// to every listing of that SKU.
        /// </summary>
        private void UpdateLocalizedPrices()
        {
            Dictionary<string, Dictionary<string, StoreListingSku>> skuToStoreListings = AllSkuToStoreListings;

            // With no SKU-bearing listings at all, the store manager is not initialized.
            if (skuToStoreListings.IsNullOrEmpty())
            {
                return;
            }

            List<StoreListingSku> storeListingsSkus = new List<StoreListingSku>();
            foreach (var kvp in skuToStoreListings)
            {
                Dictionary<string, StoreListingSku>.ValueCollection storeListings = kvp.Value.Values;
                if (!storeListings.IsNullOrEmpty())
                {
                    storeListingsSkus.Add(storeListings.First());
                }
            }

            if (storeListingsSkus.IsNullOrEmpty())
            {
                // This case is logged as an error, but execution continues and the manager is
                // initialized with the empty list.
                WoFDebug.LogError("MTX: UpdateLocalizedPrices: no store listings to update");
            }

            WoFDebug.Log("MTX: UpdateLocalizedPrices: call IapStoreManager.Initialize");
            IapStoreManager.Initialize(storeListingsSkus);
        }

        /// <summary>
        /// Rebuilds both SKU tables from scratch. A null or empty input leaves both tables empty.
        /// Original listings are collected only for listings that were themselves added, meaning
        /// those with an IapSku, and they are filtered only after the whole list has been
        /// processed.
        /// </summary>
        private void CreateCommodityDictionary(List<StoreListingSku> storeListingSkus)
        {
            SkuToStoreListings.Clear();
            SkuToOriginalListings.Clear();

            if (storeListingSkus.IsNullOrEmpty())
            {
                return;
            }

            Dictionary<string, Dictionary<string, StoreListingSku>> originalStoreListingSkus = new Dictionary<string, Dictionary<string, StoreListingSku>>();

            foreach (StoreListingSku storeListingSku in storeListingSkus)
            {
                if (AddCommodity(storeListingSku, SkuToStoreListings))
                {
                    var originalListing = storeListingSku.OriginalListing;
                    if (originalListing != null)
                    {
                        // Originals go into a temporary map first so they can be checked against
                        // the complete real table. A real listing that appears later in the input
                        // still wins over an original of the same SKU and name.
                        AddCommodity(originalListing, originalStoreListingSkus, isOriginal: true);
                    }
                }
            }

            // Now that we have traversed all our StoreListingSkus and added potential originals, 
            // we can filter out the originals that have their actual SKU counterparts added to the store.
            foreach (var kvp in originalStoreListingSkus)
            {
                var sku           = kvp.Key;               // Sku of the card or gacha
                var listingsPerSku = kvp.Value;            // Origina; store listings by name

                if (listingsPerSku.IsNullOrEmpty())
                { 
                    continue;
                } 

                // This is null for a SKU with no real listings. In that case every original of
                // that SKU is kept.
                var storeListingsPerSku = SkuToStoreListings.GetValueOrDefault(sku);  // Store listings by name
                foreach (var originalStoreListing in listingsPerSku.Values)
                {
                    var name = originalStoreListing.Name;
                    // The temporary map is already keyed by name within each SKU, so the Add below
                    // cannot meet a duplicate name.
                    if (storeListingsPerSku.IsNullOrEmpty() || !storeListingsPerSku.ContainsKey(name))
                    {
                        // Only add the original listing if the SKU didn't appear as part of normal store listings
                        SkuToOriginalListings.GetOrAdd(sku, (key) => new Dictionary<string, StoreListingSku>()).Add(name, originalStoreListing);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false and adds nothing when the listing has no IapSku. Otherwise it files the
        /// listing under its SKU and name, overwriting any entry with the same name.
        /// </summary>
        private bool AddCommodity(StoreListingSku storeListingSku, Dictionary<string, Dictionary<string,StoreListingSku>> toDictionary, bool isOriginal = false)
        {
            var iapSku = storeListingSku.IapSku;
            if (string.IsNullOrEmpty(iapSku))
            {
                return false;
            }

            var storeListings = toDictionary.GetOrAdd(iapSku, (sku) => new Dictionary<string, StoreListingSku>());
            var name          = storeListingSku.Name;

            // Store items in a normal dictionary, updating or adding
            storeListings[name] = storeListingSku;

            return true;
        }

        /// <summary>
        /// For each product the store reports, one LocalizedPrice is built and assigned to every
        /// real and original listing that shares the product's SKU. A product with a zero price or
        /// an empty formatted price leaves the existing prices unchanged, and a SKU the store does
        /// not list is ignored.
        /// </summary>
        private void UnityIapProductListUpdatedEventHandler(object sender, ProductListUpdatedEventArgs e)
        {
            WoFDebug.LogFormatted("MTX: UnityIapProductListUpdatedEventHandler...");

            var products = e.Products;
            if (products.IsNullOrEmpty())
            {
                WoFDebug.LogFormatted("MTX: ...UnityIapProductListUpdatedEventHandler: skip");
                return;
            }

            Dictionary<string, Dictionary<string, StoreListingSku>> skuToStoreListings = AllSkuToStoreListings;
            foreach (IProduct product in products)
            {
                string                            iapSku        = product.Sku;
                Dictionary<string, StoreListingSku> storeListings = skuToStoreListings.GetValueOrDefault(iapSku);

                WoFDebug.LogFormatted("MTX: product localized price for {0}: FormattedPrice: {1}, currency code: {2}", iapSku, product.FormattedPrice, product.CurrencyCode);
                if (!storeListings.IsNullOrEmpty() && product.PriceInLocalCurrency != 0 && !string.IsNullOrEmpty(product.FormattedPrice))
                {
                    var localizedPrice = new LocalizedPrice(product);

                    foreach (StoreListingSku storeListingSku in storeListings.Values)
                    {
                        storeListingSku.LocalizedPrice = localizedPrice;
                    }
                }
            }

            WoFDebug.LogFormatted("MTX: ...UnityIapProductListUpdatedEventHandler");
        }
        
        /// <summary>
        /// A true return finalizes the native transaction at once, as the assertion text says. A
        /// false return leaves it open until FinalizeTransaction runs after the server responds.
        /// Failures and transactions with no matching listing return true. Every recorded
        /// transaction returns false.
        /// </summary>
        private bool UnityIapProcessPurchaseEventHandler(TransactionCompleteEventArgs e)
        {
            StoreListingSku storeListingSku = LastPurchasedStoreListing;
            if (LastPurchasedStoreListing == null)
            {
                string iapSku = e.Transaction.Sku;
                List<StoreListingSku> storeListingSkus = FindStoreListingSkus(iapSku);
                if (!storeListingSkus.IsNullOrEmpty())
                {
                    if (storeListingSkus.Count > 1)
                    {
                        WoFDebug.LogWarningFormatted("MTX: UnityIapProcessPurchaseEventHandler: for iapSku {0} found multiple store listings", iapSku);
                    }
                    // When several listings share the SKU, the last one returned by
                    // FindStoreListingSkus is used.
                    storeListingSku = storeListingSkus.Last();
                }

                if (storeListingSku == null)
                {
                    WoFDebug.AssertFormatted(false, "MTX: UnityIapProcessPurchaseEventHandler: there is no store listing for iapSku {0}. Delivery is not possible. Finalizing transaction.", iapSku);
                    return true;
                }
            }

            // A failed store transaction is reported to the listing's callback and then closed, so
            // it is never saved as pending.
            if (e.Error != null)
            {
                OnPurchaseFailed(e.Error, storeListingSku);
                return true;
            }

            // Prevent duplicate processing
            if (PendingTransactions.Any(transaction => transaction.TransactionId == e.Transaction.TransactionID))
            {
                // The copy already saved continues through the pending path, and this delivery
                // stays open as well.
                WoFDebug.LogFormatted("MTX: UnityIapProcessPurchaseEventHandler: skip processing because pending transaction already exists. Iap Sku: {0}, Transaction Id: {1}", e.Transaction.Sku, e.Transaction.TransactionID);
                return false;
            }

            // The receipt is captured together with the listing's name and context, so it can be
            // verified later without LastPurchasedStoreListing.
            PendingTransaction pendingTransaction = new PendingTransaction
            {
                Name                 = storeListingSku.Name,                                     
                StoreFrontContext    = storeListingSku.StoreFrontContext,
                IapSku               = e.Transaction.Sku,              
                Receipt              = e.Transaction.Receipt,
                TransactionId        = e.Transaction.TransactionID,   
                ReceiptSignature     = e.Transaction.StoreReceiptSignature
            };  

            PendingTransactions.Add(pendingTransaction);
            // The transaction is saved before verification, so a crash or a lost network response
            // cannot lose the receipt.
            SaveStore();

            // A transaction that arrives with no player purchase in progress is only stored. It is
            // verified later, either by Purchase for the same SKU or by
            // RestorePendingTransactions.
            if (!IsPlayerInitiatedPurchaseInProgress)
            {
                WoFDebug.LogFormatted("MTX: UnityIapProcessPurchaseEventHandler: do not start verification because purchase was not initiated by player. Transaction ID: {1}, iapSku: {2}", e.Transaction.Receipt, e.Transaction.TransactionID, e.Transaction.Sku);
                return false;
            }

            VerifyTransaction(pendingTransaction, PurchaseRequestFinished);
            return false;
        }
        #endregion IAP

        private void VerifyTransaction(PendingTransaction pendingTransaction, Action<PendingTransaction, Response<PurchaseResponse>> callback)
        {
            PurchaseRequest purchaseRequest = CreatePurchaseRequest(pendingTransaction);
            WoFDebug.LogFormatted("MTX: PurchaseService.VerifyTransaction(): sending to verification. pendingTransaction: {0}, purchaseRequest.IsDebug: {1}", pendingTransaction, purchaseRequest.IsDebug);

            QueuePurchaseRequest(purchaseRequest, pendingTransaction, callback);
        }

        /// <summary>
        /// The "Subscriptions" and "SubscriptionOffers" contexts, the same strings that produce
        /// SubscriptionStoreListing facades, get a SubscriptionPurchaseRequest with AutoRenewal on.
        /// For example, context "Subscriptions" leads to the subscription endpoint, while
        /// "DiamondStore" gets a plain PurchaseRequest.
        /// </summary>
        private PurchaseRequest CreatePurchaseRequest(PendingTransaction pendingTransaction)
        {
            var storeFrontContext = pendingTransaction.StoreFrontContext;
            var createSubscriptionPurchaseRequest =
                (storeFrontContext == "Subscriptions") ||
                (storeFrontContext == "SubscriptionOffers")
                ;

            var request = createSubscriptionPurchaseRequest ? new SubscriptionPurchaseRequest() : new PurchaseRequest();

            request.TransactionId           = pendingTransaction.TransactionId;
            request.StoreListingName        = pendingTransaction.Name;
            request.StoreReceiptData        = pendingTransaction.Receipt;
            request.StoreReceiptSignature   = pendingTransaction.ReceiptSignature;

            var subscriptionPurchaseRequest = request as SubscriptionPurchaseRequest;
            if (subscriptionPurchaseRequest != null)
            {
                subscriptionPurchaseRequest.AutoRenewal = true;

                return subscriptionPurchaseRequest;
            }

            return request;
        }

        /// <summary>
        /// Chooses the factory method by the request's runtime type. The caller's callback is
        /// wrapped in CoEx.SafeCall with the pending transaction bound in, so the callback receives
        /// the transaction together with the server response.
        /// </summary>
        private void QueuePurchaseRequest(PurchaseRequest purchaseRequest, PendingTransaction pendingTransaction, Action<PendingTransaction, Response<PurchaseResponse>> callback)
        {
            Action<Response<PurchaseResponse>> networkCallback = response => CoEx.SafeCall(callback, pendingTransaction, response);
            var request = purchaseRequest is SubscriptionPurchaseRequest
                ? WheelNetworkRequestFactory.PurchaseSubscription((SubscriptionPurchaseRequest) purchaseRequest, networkCallback)
                : WheelNetworkRequestFactory.Purchase(purchaseRequest, networkCallback);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        #region Store Facade

        /// <summary>
        /// Returns a new list on each call. A null or empty context gives an empty list without
        /// scanning. StoreListings must already be built, which the constructor guarantees.
        /// </summary>
        public List<StoreListingSku> GetAllStoreFrontStoreListingSkus(string storeFrontContext)
        {
            List<StoreListingSku> storeListingSku = new List<StoreListingSku> ();

            if(!storeFrontContext.NullOrEmpty())
            {
                storeListingSku = StoreListings.FindAll(item => item.StoreFrontContext == storeFrontContext );
            }

            return storeListingSku;
        }

        private IDictionary<TorneVik.Common.Tuple<string, string>, Action<Error, StoreListingSku>> PurchaseCallbacks { get { return _purchaseCallbacks; } }

        /// <summary>
        /// Because the key combines context and name, the same listing name in two storefronts
        /// keeps separate callbacks.
        /// </summary>
        private TorneVik.Common.Tuple<string, string> GetStoreListingSkuCallbackKey(StoreListingSku storeListingSku)
        {
            return new TorneVik.Common.Tuple<string, string>(storeListingSku.StoreFrontContext, storeListingSku.Name);
        }

        private Action<Error, StoreListingSku> GetStoreListingSkuCallback(StoreListingSku storeListingSku)
        {
            var key = GetStoreListingSkuCallbackKey(storeListingSku);

            Action<Error, StoreListingSku> callback = null;
            if (key != null)
            {
                PurchaseCallbacks.TryGetValue(key, out callback);
            }

            return callback;
        }

        /// <summary>
        /// A null callback is not stored. The completion and failure paths then find nothing to
        /// call and skip unregistering.
        /// </summary>
        private void RegisterPurchaseCallback(StoreListingSku storeListingSku, Action<Error, StoreListingSku> callback)
        {
            if (callback == null)
            {
                return;
            }

            var key = GetStoreListingSkuCallbackKey(storeListingSku);

            WoFDebug.Assert( !PurchaseCallbacks.ContainsKey(key), "Trying to register purchase callback duplicate.");
            PurchaseCallbacks.Add(key, callback);
        }

        private void UnregisterPurchaseCallback(StoreListingSku storeListingSku)
        {
            var key = GetStoreListingSkuCallbackKey(storeListingSku);

            WoFDebug.Assert( PurchaseCallbacks.ContainsKey(key), "Trying to unregister unknown purchase callback.");
            PurchaseCallbacks.Remove(key);
        }

        /// <summary>
        /// Shows the activity indicator and registers the callback before any checks, so that even
        /// an early failure hides the indicator and calls the callback through OnPurchaseFailed.
        /// Listings with an IapSku and IsDenominationUSP go through the native store. All others
        /// are paid from inventory and checked locally before the server request.
        /// </summary>
        public void Purchase(StoreListingSku storeListingSku, Action<Error, StoreListingSku> callback = null)
        {
            UIService.Instance.ShowActivityIndicator("Purchasing", true, false);

            RegisterPurchaseCallback(storeListingSku, callback);

            if (!NetworkService.HasNetworkConnectivity)
            {
                var error = Errors.General.NetworkingError;
                OnPurchaseFailed(error, storeListingSku);
                return;
            }

            var cost = storeListingSku.Cost;
            if (cost == null)
            {
                var error = Errors.Economy.InvalidCommodityPrice;
                OnPurchaseFailed(error, storeListingSku);

                return;
            }

            if (!storeListingSku.IapSku.NullOrEmpty() && storeListingSku.IsDenominationUSP)
            {
                LastPurchasedStoreListing = storeListingSku;

                // In case there were errors on previous purchase (for example - network errors), start process here:
                PendingTransaction pendingTransaction = PendingTransactions.Find(transaction => transaction.IapSku == storeListingSku.IapSku);
                // An unverified receipt for the same SKU is verified again instead of charging the
                // player a second time. The match is by SKU only, so it can belong to a different
                // listing name than the one being bought.
                if (pendingTransaction != null)
                {
                    WoFDebug.LogFormatted("MTX: PurchaseService.Purchase(): handle already existing pending transaction: {0} instead of purchasing: {1}", pendingTransaction, storeListingSku);
                    VerifyTransaction(pendingTransaction, PurchaseRequestFinished);
                }
                else
                {
                    // The analytics event is tracked only when a new native purchase is actually
                    // started.
                    Singleton<AnalyticsService>.Instance.TrackPurchaseInitiated(storeListingSku);
                    ProcessNativeStoreIAP(storeListingSku);
                }
            }
            else
            {
                // A missing inventory item counts as a balance of zero. For example, a cost of 100
                // against a Count of 80 fails with InsufficientFunds before any request is sent.
                UserInventoryLineItemDto inventoryItem = InventoryService.Instance.FindInventoryItem(cost.CommodityKey);
                if (inventoryItem == null || inventoryItem.Count < cost.Quantity)
                {
                    var error = Errors.Economy.InsufficientFunds;
                    OnPurchaseFailed(error, storeListingSku);
                    return;
                }

                LastPurchasedStoreListing = storeListingSku;

                // This transaction is never added to PendingTransactions or saved to disk. It only
                // carries the name and context to PurchaseRequestFinished.
                PendingTransaction pendingTransaction = new PendingTransaction
                {
                    Name              = storeListingSku.Name,           
                    StoreFrontContext = storeListingSku.StoreFrontContext,
                    IapSku            = storeListingSku.IapSku
                };

                var request = WheelNetworkRequestFactory.PurchaseInternal(pendingTransaction.Name, response => PurchaseRequestFinished(pendingTransaction, response));
                WheelNetworkService.QueueNetworkRequest(request);
            }
        }

        /// <summary>
        /// The flag is raised before PurchaseProduct, so the purchase event handler sees it
        /// whenever the store reports the transaction.
        /// </summary>
        private void ProcessNativeStoreIAP(StoreListingSku storeListingSku)
        {
            WoFDebug.LogFormatted("MTX: PurchaseService.Purchase(): storeListingSku: {0}", storeListingSku);

            IsPlayerInitiatedPurchaseInProgress = true;
            IapStoreManager.PurchaseProduct(storeListingSku.IapSku);
        }

        /// <summary>
        /// Clears the in-flight state first, so a new purchase can start even if later steps fail.
        /// A non-null Data counts as success: inventory is replaced from the response and the
        /// transaction completes. Otherwise the transaction may be dropped, depending on the error
        /// code, and the failure is reported for the remembered listing.
        /// </summary>
        private void PurchaseRequestFinished(PendingTransaction pendingTransaction, Response<PurchaseResponse> response)
        {
            IsPlayerInitiatedPurchaseInProgress = false;
            StoreListingSku storeListingSku = LastPurchasedStoreListing;
            LastPurchasedStoreListing = null;

            if (response.Data != null)
            {
                WoFDebug.AssertFormatted(response.Error == null, "MTX: PurchaseService.PurchaseRequestFinished() error is not expected on success: error: {0}, pendingTransaction: {1}, purchased store listing: {2}", response.Error, pendingTransaction, response.Data.PurchasedStoreListing);
                WoFDebug.LogFormatted("MTX: PurchaseService.PurchaseRequestFinished() success: pendingTransaction: {0}, purchased store listing: {1}", pendingTransaction, response.Data.PurchasedStoreListing);

                InventoryService.Instance.UpdateInventory(response.Data.TransactionResponse.Inventory.OwnedItems);

                WoFDebug.Assert(storeListingSku != null, "LastPurchasedStoreListing is null.");
                WoFDebug.Assert(storeListingSku.Name == response.Data.PurchasedStoreListing.Name, "LastPurchasedStoreListing is not equal to a purchased item.");

                OnPurchaseComplete(pendingTransaction, storeListingSku);
            }
            else
            {
                var error = response.Error;
                WoFDebug.LogFormatted("MTX: PurchaseService.PurchaseRequestFinished() error: pendingTransaction: {0}, error: {1}", pendingTransaction, error);

                UpdatePendingTransactionsOnReceiptVerificationError(pendingTransaction, error);

                OnPurchaseFailed(error, storeListingSku);
            }
        }

        /// <summary>
        /// Only positive error codes close the transaction. Zero and negative codes keep it for a
        /// retry. For example, code 0 keeps the receipt, while code 5 finalizes it with the store
        /// and removes it.
        /// </summary>
        private void UpdatePendingTransactionsOnReceiptVerificationError(PendingTransaction pendingTransaction, Error error)
        {
            // ErrorCode = 0 is Errors.General.NetworkingError and there is sense to save all others
            if (error.ErrorCode > 0)
            {
                FinalizeTransaction(pendingTransaction);
            }
        }

        /// <summary>
        /// A transaction with no IapSku, such as an inventory-paid purchase, returns before
        /// touching the store. Removal is by reference, and the cache is written only when
        /// something was actually removed.
        /// </summary>
        private void FinalizeTransaction(PendingTransaction pendingTransaction)
        {
            if (string.IsNullOrEmpty(pendingTransaction.IapSku))
            {
                return;
            }

            IapStoreManager.FinalizePurchase(pendingTransaction.IapSku);

            bool removed = PendingTransactions.Remove(pendingTransaction);
            if (removed)
            {
                SaveStore();
            }
        }

        /// <summary>
        /// Bookkeeping and events run first, then the indicator is hidden, then the caller's
        /// callback runs with a null error. The callback is unregistered only after it returns.
        /// </summary>
        private void OnPurchaseComplete(PendingTransaction pendingTransaction, StoreListingSku purchasedStoreListing)
        {
            PurchaseCompleteHandler(pendingTransaction, purchasedStoreListing);

            UIService.Instance.HideActivityIndicator();

            var callback = GetStoreListingSkuCallback(purchasedStoreListing);
            if (callback != null)
            {
                CoEx.SafeCall(callback, null, purchasedStoreListing);
                UnregisterPurchaseCallback(purchasedStoreListing);
            }
        }

        /// <summary>
        /// Used by both player purchases and restored transactions. It finalizes the transaction,
        /// then adds one to the local purchase count for the transaction's name so that limits
        /// persist. For example, a count of 2 for "A" becomes 3, and a missing entry starts at 1. A
        /// null listing, as can happen on restore, skips the listing notification and the event.
        /// </summary>
        private void PurchaseCompleteHandler(PendingTransaction pendingTransaction, StoreListingSku purchasedStoreListing)
        {
            WoFDebug.LogFormatted("MTX: PurchaseService.PurchaseCompleteHandler(): storeListingSku: {0}", purchasedStoreListing != null ? purchasedStoreListing.ToString() : "null");

            FinalizeTransaction(pendingTransaction);

            // The facades are not rebuilt here, so purchaseCountLeft on the existing listings
            // stays as it was until the next UpdateCollections.
            if (StoreResponse.PurchaseCounts != null)
            {
                if (StoreResponse.PurchaseCounts.UserStoreListingPurchaseCounts == null)
                {
                    StoreResponse.PurchaseCounts.UserStoreListingPurchaseCounts = new Dictionary<string, int>();
                }

                StoreResponse.PurchaseCounts.UserStoreListingPurchaseCounts.AddOrUpdate(pendingTransaction.Name, 
                    (value) => value += 1, 1);
            }

            SaveStore();

            if (purchasedStoreListing == null)
            {
                return;
            }

            purchasedStoreListing.NotifyPurchasedInternal();
            DomainEvents.Raise(new PurchaseCompleteEvent(purchasedStoreListing));
        }

        /// <summary>
        /// Hides the indicator and runs the registered callback once with the error.
        /// PurchaseFailedEvent is raised whether or not a callback was registered.
        /// </summary>
        private void OnPurchaseFailed(Error error, StoreListingSku storeListingSku)
        {
            WoFDebug.LogFormatted("MTX: PurchaseService.OnPurchaseFailed(): error: {0}, storeListingSku: {1}", error, storeListingSku);

            UIService.Instance.HideActivityIndicator();

            var callback = GetStoreListingSkuCallback(storeListingSku);
            if (callback != null)
            {
                CoEx.SafeCall(callback, error, storeListingSku);
                UnregisterPurchaseCallback(storeListingSku);
            }
            DomainEvents.Raise(new PurchaseFailedEvent(error, storeListingSku));
        }

        /// <summary>
        /// With no pending transactions or no connectivity, onComplete receives null rather than an
        /// empty list. Otherwise every pending receipt is verified, and the listings that were
        /// found are collected. Restored purchases go through PurchaseCompleteHandler directly, so
        /// no registered callback runs and the indicator is not touched.
        /// </summary>
        public void RestorePendingTransactions(Action<List<StoreListingSku>> onComplete = null)
        {
            if (PendingTransactions.IsNullOrEmpty() || !NetworkService.HasNetworkConnectivity)
            {
                CoEx.SafeCall(onComplete, null);
                return;
            }

            var completedPurchases = new List<StoreListingSku>();
            var callbackCollector  = new CoEx.CallbackCollector();

            // The loop works on a copy, because successful completions remove entries from
            // PendingTransactions while it runs.
            foreach (PendingTransaction transaction in new List<PendingTransaction>(PendingTransactions))
            {
                VerifyTransaction(transaction, callbackCollector.AddCallback<PendingTransaction, Response<PurchaseResponse>>((pendingTransaction, response) =>
                {
                    var error = response.Error;
                    if (error == null)
                    {
                        var purchaseResponse = response.Data;
                        if (purchaseResponse != null)
                        {
                            InventoryService.Instance.UpdateInventory(purchaseResponse.TransactionResponse.Inventory.OwnedItems);
                        }

                        // This is need for logging with parameters while processing unfinished transaction
                        // We don't know which were the parameters used to start the un finished transaction
                        Singleton<AnalyticsService>.Instance.LastStoreOpenningContext = StoreEnterInfo.StoreEnterContext.RestorePurchase;
                        Singleton<AnalyticsService>.Instance.LastTransactionContext = TransactionInfo.TransactionContext.RestorePurchase;
                        Singleton<AnalyticsService>.Instance.LastGameTransactionContext = GameTransactionContext.RestorePurchase;

                        // The listing is looked up by name among the current facades. A listing no
                        // longer in the store yields null, so only inventory is refreshed and the
                        // purchase is not added to the result.
                        StoreListingSku purchasedStoreListing = FindStoreListing(pendingTransaction.Name);
                        if (purchasedStoreListing != null)
                        {
                            completedPurchases.Add(purchasedStoreListing);
                        }
                        else
                        {
                            // Inventory changes not yet fetched, force Inventory update.
                            Singleton<InventoryService>.Instance.UpdateInventory(null, NetworkRequestPriority.High);
                        }

                        PurchaseCompleteHandler(pendingTransaction, purchasedStoreListing);
                    }
                    else
                    {
                        UpdatePendingTransactionsOnReceiptVerificationError(pendingTransaction, error);
                    }
                }));
            }

            // The action passed to SetReady makes the final onComplete call. If any restored
            // listing has a purchase limit, the store is refetched first so that the limits
            // reflect the purchase. The refetch's error is ignored, and onComplete gets the list
            // in either case.
            callbackCollector.SetReady(() =>
            {
                if (completedPurchases.Exists(p => p.HasPurchaseLimit))
                {
                    GetStore(error => CoEx.SafeCall(onComplete, completedPurchases));
                }
                else
                {
                    CoEx.SafeCall(onComplete, completedPurchases);
                }
            });
        }
        #endregion Store Facade

        /// <summary>
        /// Refetches only when either selector differs from the values passed in. The response
        /// handler in GetStore also calls this, so a selector change that arrives while a request
        /// is in flight triggers one more fetch. For example, a request sent with "A" whose mapping
        /// becomes "B" before the reply queues a fetch for "B".
        /// </summary>
        private void GetStoreIfNeeded(string oldStoreFrontMapping, string oldScheduledStoreFront)
        {
            if (oldStoreFrontMapping != StoreFrontMapping.Value || oldScheduledStoreFront != StoreFrontMapping.ScheduledStoreFront)
            {
                GetStore(null, false);
            }
        }

        /// <summary>
        /// Uses the current selectors and returns the queued request.
        /// </summary>
        public WheelNetworkRequest GetStore(Action<Error> callback, bool isStoreOutDated = false, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            string storeFrontMapping = StoreFrontMapping.Value;
            string scheduledStoreFront = StoreFrontMapping.ScheduledStoreFront;
            return GetStore(storeFrontMapping, scheduledStoreFront, callback, isStoreOutDated, priority);
        }

        /// <summary>
        /// A valid response replaces the store. An invalid response, when the caller marked the
        /// store outdated and a valid store is held, rebuilds from the store already held. Any
        /// other invalid response leaves the store unchanged. The callback always receives
        /// response.Error before the selector recheck runs.
        /// </summary>
        private WheelNetworkRequest GetStore(string storeFrontMapping, string scheduledStoreFront, Action<Error> callback, bool isStoreOutDated = false, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetStore(storeFrontMapping, scheduledStoreFront, StoreVersion, (response) =>
            {
                if (IsStoreResponseValid(response.Data))
                {
                    UpdateStoreResponse(response.Data);
                }
                else if (isStoreOutDated && HasValidStoreResponse)
                {
                    UpdateStoreResponse(null, forceCollectionsUpdate: true);
                }

                if (callback != null)
                {
                    callback(response.Error);
                }

                GetStoreIfNeeded(storeFrontMapping, scheduledStoreFront);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        public void Reset()
        {
            // Going through the setter writes null to the store cache and empties every listing
            // collection and the timer. Pending transactions are saved unchanged, and the
            // storefront selectors are kept.
            StoreResponse = null;
        }

        #region Queries

        /// <summary>
        /// Returns an empty string when there is no valid store or the context is not one of its
        /// storefronts.
        /// </summary>
        public string GetStoreFrontName(string storeFrontContext)
        {
            string storeFrontName = string.Empty;
            if(HasValidStoreResponse && StoreResponse.Store.StoreFronts.ContainsKey(storeFrontContext))
            {
                storeFrontName = StoreResponse.Store.StoreFronts[storeFrontContext].StoreFront.Name;
            }

            return storeFrontName;
        }

        public List<StoreListingSku> FindStoreListingSkus(string storeFrontContext, string creditedItemCommodityKey)
        {
            List<StoreListingSku> storeListingSkus = GetAllStoreFrontStoreListingSkus(storeFrontContext);
            
            // Filters one storefront's listings down to those that credit the given commodity. An
            // unknown or empty context gives an empty list.
            return storeListingSkus.FindAll(item => item.FindCreditedItem(creditedItemCommodityKey) != null);
        }

        /// <summary>
        /// Searches only real SKU listings, not originals. ToEmptyIfNull makes a SKU with no
        /// listings return an empty list.
        /// </summary>
        public List<StoreListingSku> FindStoreListingSkus(string iapSku)
        {
            var storeListings = SkuToStoreListings.GetValueOrDefault(iapSku);
            return (!storeListings.IsNullOrEmpty()
                ? new List<StoreListingSku>(storeListings.Values)
                : null).ToEmptyIfNull();
        }

        /// <summary>
        /// Searches all storefronts by name. If two storefronts use the same name, the first in
        /// StoreListings order wins.
        /// </summary>
        public StoreListingSku FindStoreListing(string storeListingName)
        {
            return StoreListings.FirstOrDefault(sku => sku.Name == storeListingName);
        }

        public StoreListingSku FindStoreFrontStoreListing(string storeFrontContext, string storeFrontListingName)
        {
            List<StoreListingSku> storeListingSkus = GetAllStoreFrontStoreListingSkus(storeFrontContext);

            return storeListingSkus.FirstOrDefault(sku => sku.StoreFrontListingName == storeFrontListingName);
        }

        #endregion Queries

        #region IUserLoggedOutEventHandler Implementation

        public void Handle(UserLoggedOutEvent evt) { Reset(); }

        #endregion IUserLoggedOutEventHandler Implementation

        /// <summary>
        /// The order matters: the SKU tables must be filled before UpdateLocalizedPrices reads them
        /// through AllSkuToStoreListings. StoreListings is replaced only after that, and the timer
        /// is re-armed from the current response last.
        /// </summary>
        private void UpdateCollections()
        {
            List<StoreListingSku> purchasableStoreListings = CreateStoreListingsFacades();
            CreateCommodityDictionary(purchasableStoreListings);
            UpdateLocalizedPrices();
            StoreListings = purchasableStoreListings;
            UpdateStoreExpirationTimer();
        }

        /// <summary>
        /// Starts the timer for the earliest storefront EndDate that is still in the future,
        /// ignoring null and past dates. For example, ends at one hour ago, in two hours and in
        /// thirty minutes arm it for thirty minutes. With no future date, the timer stays reset.
        /// </summary>
        private void UpdateStoreExpirationTimer()
        {
            StoreExpirationTimer.Reset();
            if (StoreResponse == null || StoreResponse.Store == null || StoreResponse.Store.StoreFronts == null)
            {
                return;
            }

            DateTime? nearlyExpiredStoreFrontDate = null;
            DateTime currentDate = DateTime.UtcNow;

            foreach (var kvp in StoreResponse.Store.StoreFronts)
            {
                StoreFrontMappingDto storeFrontMapping = kvp.Value;
                if (storeFrontMapping.EndDate == null)
                {
                    continue;
                }

                if (storeFrontMapping.EndDate.Value > currentDate &&
                    (nearlyExpiredStoreFrontDate == null || storeFrontMapping.EndDate.Value < nearlyExpiredStoreFrontDate))
                {
                    nearlyExpiredStoreFrontDate = storeFrontMapping.EndDate;
                }
            }

            if (nearlyExpiredStoreFrontDate != null)
            {
                StoreExpirationTimer.Start(nearlyExpiredStoreFrontDate.Value);
            }
        }

        /// <summary>
        /// Only notifies listeners and re-arms the timer for the next end date. It neither
        /// refetches the store nor rebuilds the listings.
        /// </summary>
        private void TimerExpiredHandler(object sender, EventArgs args)
        {
            DomainEvents.Raise(new StoreUpdatedEvent());

            UpdateStoreExpirationTimer();
        }

        /// <summary>
        /// Returns an empty list when the store is invalid or has no storefronts. Misconfigured
        /// listings are asserted and skipped: those with no credit adjustments, an original without
        /// credits, or a secondary listing without credits or with a different first credited
        /// commodity.
        /// </summary>
        private List<StoreListingSku> CreateStoreListingsFacades()
        {
            var skus = new List<StoreListingSku>();

            if(!HasValidStoreResponse || StoreResponse.Store.StoreFronts.IsNullOrEmpty())
            {
                return skus;
            }

            // Counts come from the server and are then incremented locally by
            // PurchaseCompleteHandler. An absent or empty map counts as no purchases.
            Dictionary<string, int> userStoreListingPurchaseCounts = StoreResponse.PurchaseCounts != null && !StoreResponse.PurchaseCounts.UserStoreListingPurchaseCounts.IsNullOrEmpty() 
                ? StoreResponse.PurchaseCounts.UserStoreListingPurchaseCounts 
                : new Dictionary<string, int>();

            foreach (var kvp in StoreResponse.Store.StoreFronts)
            {
                string                     storeFrontContext  = kvp.Key;
                StoreFrontMappingDto       storeFrontMapping  = kvp.Value;
                List<StoreFrontStoreListingDto> storeFrontListings = storeFrontMapping.StoreFront.Listings;

                foreach (StoreFrontStoreListingDto storeFrontListing in storeFrontListings)
                {
                    if (storeFrontListing.StoreListing.Credit.Adjustments.IsNullOrEmpty())
                    {
                        WoFDebug.AssertFormatted(false, "Store front listing \"{0}\" doesn't have items to credit. That means the Store is configured incorrectly.", storeFrontListing.Name);
                        continue;
                    }

                    // OriginalListing adjustments check.
                    if (storeFrontListing.StoreListing.OriginalListing != null
                        && storeFrontListing.StoreListing.OriginalListing.Credit.Adjustments.IsNullOrEmpty())
                    {
                        WoFDebug.AssertFormatted(false, "Original listing for store front listing \"{0}\" doesn't have items to credit. That means the Store is configured incorrectly.", storeFrontListing.Name);
                        continue;
                    }

                    if (storeFrontListing.StoreListing.SecondaryListing != null)
                    {
                        var secondaryListing = storeFrontListing.StoreListing.SecondaryListing;
                        if (secondaryListing.Credit.Adjustments.IsNullOrEmpty())
                        {
                            WoFDebug.AssertFormatted(false, "Secondary listing for store front listing \"{0}\" doesn't have items to credit. That means the Store is configured incorrectly.", storeFrontListing.Name);
                            continue;
                        }

                        // Only the first adjustment of each listing is compared. For example, a
                        // main listing crediting "gems" with a secondary crediting "coins" is
                        // skipped.
                        if (secondaryListing.Credit.Adjustments.First().CommodityKey != storeFrontListing.StoreListing.Credit.Adjustments.First().CommodityKey)
                        {
                            WoFDebug.AssertFormatted(false, "\"{0}\" store listing error: secondary listing's credit commodity does not match main listing's credit commodity. That means the Store is configured incorrectly.", storeFrontListing.Name);
                            continue;
                        }
                    }

                    int purchaseCountLeft = GetPurchaseCountLeft(storeFrontListing, userStoreListingPurchaseCounts);
                    bool storeListingIsLimitedTimeOffer = storeFrontListing.StoreListing.GetMetaDataBool("IsLimitedTimeOffer");
                    // Only listings flagged IsLimitedTimeOffer receive the storefront's EndDate as
                    // their expiry. All others get null.
                    DateTime? limitedTimeStoreListingOfferExpirationDate = storeListingIsLimitedTimeOffer ? storeFrontMapping.EndDate : null;
                    StoreListingSku facade = GetFacadeOrFallbackIfNeeded(storeFrontListing, storeFrontContext, purchaseCountLeft, limitedTimeStoreListingOfferExpirationDate);

                    skus.Add(facade);
                }
            }

            return skus;
        }

        /// <summary>
        /// Switches to the FallbackListing only when a per-customer limit exists, none are left,
        /// and a fallback is defined. For example, a limit of 1 with 1 already bought in
        /// "DiamondStore" builds a DiamondStoreListing from the fallback. "StoreFallBackBanner" and
        /// unknown contexts never switch, and the banner and starter-pack facades are built without
        /// an expiry.
        /// </summary>
        private StoreListingSku GetFacadeOrFallbackIfNeeded(StoreFrontStoreListingDto storeFrontListing, string storeFrontContext, int purchaseCountLeft, DateTime? expiry)
        {
            StoreListingSkuDto storeListing           = storeFrontListing.StoreListing;
            bool               noStoreItemsLeftForUser = storeListing.PurchaseLimitPerCustomer != null && purchaseCountLeft <= 0;

            bool isFallBackCandidate = noStoreItemsLeftForUser && storeListing.FallbackListing != null;

            switch (storeFrontContext)
            {
                case "DiamondStore":
                    return isFallBackCandidate ? new DiamondStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext, null,    null) : new DiamondStoreListing(storeFrontListing, purchaseCountLeft, expiry);

                case "CraftingGachaStore":
                    return isFallBackCandidate ? new CraftingGachaStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext, null,    null) : new CraftingGachaStoreListing(storeFrontListing, purchaseCountLeft, expiry);

                case "CraftingGachaBanner":
                    return isFallBackCandidate ? new CraftingGachaBannerStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext, null,    null) : new CraftingGachaBannerStoreListing(storeFrontListing);

                case "StarterPack":
                    return isFallBackCandidate ? new StarterPackStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext, null,    null) : new StarterPackStoreListing(storeFrontListing, purchaseCountLeft);

                case "Subscriptions":
                case "SubscriptionOffers":
                    return isFallBackCandidate ? new SubscriptionStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext, null,    null) : new SubscriptionStoreListing(storeFrontListing, storeFrontContext, purchaseCountLeft, expiry);

                case "GiftBoxOneTimeOffer":
                case "HintsOneTimeOffer":
                    return isFallBackCandidate ? new OneTimeOfferStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext,  null,    null) : new OneTimeOfferStoreListing(storeFrontListing, storeFrontContext, purchaseCountLeft);

                case "PurchaseableGiftBoxes":
                    return isFallBackCandidate ? new GiftBoxStoreListing(storeFrontListing.StoreListing.FallbackListing, storeFrontContext, null, null) : new GiftBoxStoreListing(storeFrontListing, purchaseCountLeft, expiry);

                case "StoreFallBackBanner":
                    return new StoreFallBackListing(storeFrontListing, purchaseCountLeft, expiry);
                
                default:
                    return new StoreListingSku(storeFrontListing, storeFrontContext, purchaseCountLeft, expiry);
            }
        }
        #region Utility Methods

        /// <summary>
        /// Returns 0 for listings without a limit. The caller tells these apart from used-up
        /// listings by checking PurchaseLimitPerCustomer again. For example, a limit of 3 with 1
        /// bought gives 2, and 5 bought is clamped to 0.
        /// </summary>
        private static int GetPurchaseCountLeft(StoreFrontStoreListingDto storeFrontListing, Dictionary<string, int> userStoreListingPurchaseCounts)
        {
            int purchaseCountLeft = 0;

            if (storeFrontListing.StoreListing.PurchaseLimitPerCustomer != null)
            {
                int userPurchaseCount = userStoreListingPurchaseCounts.ContainsKey(storeFrontListing.StoreListing.Name)
                                        ? userStoreListingPurchaseCounts[storeFrontListing.StoreListing.Name]
                                        : 0;

                purchaseCountLeft = Math.Max(0, storeFrontListing.StoreListing.PurchaseLimitPerCustomer.Value - userPurchaseCount);
            }

            return purchaseCountLeft;
        }
        #endregion Utility Methods
    }
}
