/*
 * Tracks the player's subscription catalogue, their active subscriptions and which subscription
 * offers to show them. Cached copies are loaded from disk at construction, and network responses
 * later replace them and are written back. Offer rules arrive as remote configuration once
 * variables load, are sorted by level gate and filtered by player level, purchasability and the
 * plan already owned. Shown-offer names persist on disk so the popup skips them, and they are
 * cleared on logout. Purchases go through the store, or through a tutorial reward for trials, then
 * refresh subscriptions and buffs before the reward popups close the flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cymetec;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.LeanplumConfigurations;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Client.Services;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace MeldeVex.Client.Assets.Scripts.Services.Subscriptions
{
    /// <summary>
    /// Created once through the singleton; it registers itself for domain events so achievement and
    /// logout events reach the two Handle methods.
    /// </summary>
    public class SubscriptionsService : Singleton<SubscriptionsService>, IDomainEventHandler,
        IDomainEventHandler<AchievementsUpdatedEvent>, IDomainEventHandler<UserLoggedOutEvent>
    {
        private const string SubscriptionOffersLeanplumConfigName = "Subscription Offers";

        /// <summary>
        /// Written only through the SubscriptionsManifest property after construction, so every
        /// change is saved to disk and rebuilds the Subscription list.
        /// </summary>
        private SubscriptionsManifest _subscriptionsManifest;
        private List<UserSubscriptionDto> _userSubscriptions;

        [Obsolete("Use instance property to access singleton", true)]
        public SubscriptionsService()
        {
            // The fields are set directly rather than through the setters, so loading from disk
            // does not write the same data straight back.
            _subscriptionsManifest = DiskBasedCache.Get<SubscriptionsManifest>(WheelCacheKeys.Subscriptions.SubscriptionsManifest) ?? new SubscriptionsManifest();
            _userSubscriptions = DiskBasedCache.Get<List<UserSubscriptionDto>>(WheelCacheKeys.Subscriptions.UserSubscriptions) ?? new List<UserSubscriptionDto>();
            // Must be created before CreateSubscriptionFacades, which clears and fills this list.
            Subscriptions = new List<Subscription>();
            CreateSubscriptionFacades();
            ResetInventoryPeriodicGrants();

            // GetOrCreate gives an empty list the first time; the list then stays in memory and is
            // rewritten to disk on each change.
            ShownSubscriptionOffers = DiskBasedCache.GetOrCreate(WheelCacheKeys.ShownSubscriptionOffers,
                () => new List<string>());
            AvailableSubscriptionOffers = new List<SubscriptionStoreListing>();

            DomainEvents.RegisterDomainEventHandler((IDomainEventHandler)this);
        }

        public SubscriptionsManifest SubscriptionsManifest
        {
            get
            {
                return _subscriptionsManifest;
            }
            private set
            {
                _subscriptionsManifest = value;
                SaveSubscriptionManifest();
                CreateSubscriptionFacades();
            }
        }
        
        public List<Subscription> Subscriptions { get; private set; }

        public List<UserSubscriptionDto> UserSubscriptions
        {
            get
            {
                return _userSubscriptions;
            }
            private set
            {
                _userSubscriptions = value;
                SaveUserSubscriptions();
            }
        }

        private StoreOffersLeanplumConfiguration SubscriptionOffersConfig { get; set; }

        /// <summary>
        /// An active subscription always enables offers, whatever the remote configuration says.
        /// Otherwise the configuration must be enabled and hold an offer gated at or below the
        /// player's level; with gates 5 and 10, a level 7 player passes, and a level 3 player does
        /// not.
        /// </summary>
        public bool AreSubscriptionOffersEnabled
        {
            get
            {
                if (GetActiveUserSubscription() != null)
                {
                    return true;
                }

                if (SubscriptionOffersConfig != null && !SubscriptionOffersConfig.Offers.IsNullOrEmpty())
                {
                    var playerLevel = AchievementService.Instance.AchievementData.Level;
                    var hasOffersAvailable = SubscriptionOffersConfig.Offers.Any(offer => offer.LevelGate <= playerLevel);

                    return SubscriptionOffersConfig.IsEnabled
                        && hasOffersAvailable;
                }

                return false;
            }
        }

        private List<SubscriptionStoreListing> AvailableSubscriptionOffers { get; set; }

        /// <summary>
        /// The offer list is rebuilt on each read, so the result follows the current level and
        /// shown names. Offers are sorted by level gate when the configuration loads, so this
        /// returns the lowest-gated offer that is not yet shown and can be bought.
        /// </summary>
        public SubscriptionStoreListing SubscriptionForPopup
        {
            get
            {
                if (!AreSubscriptionOffersEnabled)
                {
                    return null;
                }

                UpdateAvailableSubscriptionOffers();
                return AvailableSubscriptionOffers.Find(x => !ShownSubscriptionOffers.Contains(x.Name) && x.CanBePurchased);
            }
        }

        /// <summary>
        /// Every listing in the "Subscriptions" storefront is expected to be a
        /// SubscriptionStoreListing; the explicit cast throws for any other type.
        /// </summary>
        public List<SubscriptionStoreListing> SubscriptionsForStore
        {
            get
            {
                return AreSubscriptionOffersEnabled
                    ? PurchaseService.Instance.GetAllStoreFrontStoreListingSkus("Subscriptions")
                        .ConvertAll((storeListingSku) => (SubscriptionStoreListing)storeListingSku)
                    : new List<SubscriptionStoreListing>();
            }
        }

        public bool HasTicketCapIncreaseBuff
        {
            get
            {
                var sub = GetActiveSubscription();
                // Both the active plan and its grant list may be null; either case reports no
                // buff.
                return sub != null && sub.Grants != null && sub.Grants.Exists(grant => grant.CommodityKey == "EnergyCap_11"); // "EnergyCap_11" is the Buff that increases the energy cap
            }
        }
        
        /// <summary>
        /// Null means either not fetched yet or last fetched with no grants, since only non-empty
        /// results are stored; UpdateInventoryPeriodicGrants requests again in both cases.
        /// </summary>
        public PeriodicGrantsResponse InventoryPeriodicGrants { get; private set; }

        /// <summary>
        /// Offer names, matched against SubscriptionStoreListing.Name.
        /// </summary>
        private List<string> ShownSubscriptionOffers { get; set; }

        public void OpenNativeSubscriptionSettings()
        {
            // Opens the platform store's account page, where the user manages subscriptions
            // outside the app.
            Application.OpenURL("https://play.google.com/store/account");
        }

        /// <summary>
        /// The default is registered before the handler is attached, so reading the variable always
        /// has a fallback value.
        /// </summary>
        public void Initialize()
        {
            InitDefaultLeanplumConfigurations();
            CymetecPlatform.Instance.OnVariablesLoaded += GetLeanplumConfigurationsHandler;
        }

        private void SaveSubscriptionManifest()
        {
            DiskBasedCache.Set(WheelCacheKeys.Subscriptions.SubscriptionsManifest, _subscriptionsManifest);
        }

        private void SaveUserSubscriptions()
        {
            DiskBasedCache.Set(WheelCacheKeys.Subscriptions.UserSubscriptions, _userSubscriptions);
        }

        /// <summary>
        /// Rebuilds the list in place, so callers holding the Subscriptions reference see the new
        /// contents. Each manifest entry becomes one Subscription, keyed by its commodity key.
        /// </summary>
        private void CreateSubscriptionFacades()
        {
            Subscriptions.Clear();

            if (!SubscriptionsManifest.Subscriptions.IsNullOrEmpty())
            {
                foreach (var subscription in SubscriptionsManifest.Subscriptions)
                {
                    var commodityKey = subscription.Key;
                    var dto = subscription.Value;
                    Subscriptions.Add(new Subscription(commodityKey, dto));
                }
            }
        }

        private void InitDefaultLeanplumConfigurations()
        {
            CymetecPlatform.Instance.AddExperimentVariable(SubscriptionOffersLeanplumConfigName, LeanplumConfigurationsHelperService.Instance.GetDefaultStoreOffersConfig());
        }

        private void GetLeanplumConfigurationsHandler()
        {
            // Runs each time remote variables load. Any previous configuration is replaced, and
            // the offers are then rebuilt for the current level.
            SubscriptionOffersConfig = LeanplumConfigurationsHelperService.Instance.GetStoreOffersConfiguration(CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>(SubscriptionOffersLeanplumConfigName), "SubscriptionOffers");
            if (SubscriptionOffersConfig != null)
            {
                var offers = SubscriptionOffersConfig.Offers;
                if (!offers.IsNullOrEmpty())
                {
                    // Sorts in place by ascending level gate; the available list, and so
                    // SubscriptionForPopup, follow this order.
                    offers.Sort((x, y) => x.LevelGate.CompareTo(y.LevelGate));
                }
            }

            UpdateAvailableSubscriptionOffers();
        }

        /// <summary>
        /// Empties the list first, so on missing configuration or missing achievement data no
        /// offers remain.
        /// </summary>
        private void UpdateAvailableSubscriptionOffers()
        {
            AvailableSubscriptionOffers.Clear();

            if (SubscriptionOffersConfig == null || SubscriptionOffersConfig.Offers.IsNullOrEmpty() || !AchievementService.Instance.IsAchievementDataAvailable())
            {
                return;
            }

            var playerLevel = AchievementService.Instance.AchievementData.Level;
            var userSubscription = GetActiveUserSubscription();

            foreach (var offer in SubscriptionOffersConfig.Offers)
            {
                var subscription = offer.StoreListingSku as SubscriptionStoreListing;

                // Offers must be enabled, unlocked by level, typed as subscription listings and
                // purchasable; all others are dropped without trace.
                if (offer.IsEnabled && offer.LevelGate <= playerLevel && subscription != null && subscription.CanBePurchased)
                {
                    var internalSub = GetSubscription(subscription.FirstCreditedItem.CommodityKey);
                    // Matches the offer's first credited commodity to a catalogue entry and
                    // compares ids with the active user subscription.
                    if (userSubscription != null && internalSub != null && userSubscription.SubscriptionId == internalSub.Id) // The user already has this active, don't add it as an offer
                    {
                        continue;
                    }

                    // Offers far below the player's level are marked shown once and stay in the
                    // list, so the store can still use them but the popup skips them. For example,
                    // with a gate of 5 and an offset of 3, a level 9 player passes 5 + 3 = 8 and
                    // the offer is marked.
                    if (!ShownSubscriptionOffers.Contains(subscription.Name) && playerLevel > offer.LevelGate + StoreConfigurations.Subscriptions.UpperLevelLimitOffset)
                    {
                        // player level is higher than the limit, mark it as shown as it isn't relevant anymore
                        AddShownSubscriptionOffer(subscription.Name);
                    }

                    AvailableSubscriptionOffers.Add(subscription);
                }

            }

        }

        /// <summary>
        /// Queues three independent requests whose callbacks only log; the data itself is stored by
        /// each request's own handler. Periodic grants are fetched only if none are held.
        /// </summary>
        public void RefreshData()
        {
            UpdateInventoryPeriodicGrants((error) =>
            {
                WoFDebug.Log(string.Format("Inventory Periodic Grants have been updated"));
            });
            GetSubscriptionsManifest((response, error) =>
            {
                WoFDebug.Log(string.Format("Subscriptions Manifest has been updated"));
            });
            GetUserActiveSubscriptions((response, error) =>
            {
                WoFDebug.Log(string.Format("User Subscriptions have been updated"));
            });
        }

        public void GetSubscriptionsManifest(Action<SubscriptionsManifest, Error> callback)
        {
            var request = WheelNetworkRequestFactory.GetSubscriptionsManifest(response =>
            {
                if (response != null)
                {
                    // A failed or empty response leaves the cached manifest and Subscription list
                    // as they were; the callback still gets the raw data and error.
                    if (response.Data != null && response.IsSuccess)
                    {
                        SubscriptionsManifest = response.Data;
                    }

                    callback.SafeCall(response.Data, response.Error);
                }
                else
                {
                    // A null response is reported as a general networking error.
                    callback.SafeCall(null, TorneVik.Common.Errors.General.NetworkingError);
                }
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void GetUserActiveSubscriptions(Action<List<UserSubscriptionDto>, Error> callback)
        {
            var request = WheelNetworkRequestFactory.GetUserActiveSubscriptions(
                response =>
                {
                    if (response != null)
                    {
                        if (response.IsSuccess)
                        {
                            // Only a successful response replaces the cached list, and null data
                            // becomes an empty list so that lookups never run on null.
                            UserSubscriptions = response.Data.ToEmptyIfNull();
                        }

                        callback.SafeCall(response.Data, response.Error);
                    }
                    else
                    {
                        callback.SafeCall(null, TorneVik.Common.Errors.General.NetworkingError);
                    }
                });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Fetches a single subscription and hands the result to the caller; nothing is cached.
        /// </summary>
        public void GetSubscriptionInfo(string subscriptionId, Action<SubscriptionDto, Error> callback)
        {
            var request = WheelNetworkRequestFactory.GetSubscriptionInfo(subscriptionId, response =>
            {
                if (response != null)
                {
                    callback.SafeCall(response.Data, response.Error);
                }
                else
                {
                    callback.SafeCall(null, TorneVik.Common.Errors.General.NetworkingError);
                }
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void PurchaseSubscription(SubscriptionStoreListing sku, Action<Error> onComplete = null, Action onPurchaseSuccess = null)
        {
            var subscription = GetSubscription(sku.FirstCreditedItem.CommodityKey);
            // A trial is known only when the credited commodity maps to a catalogue Subscription
            // flagged as a trial; unknown commodities go through the normal store purchase.
            var isTrial = subscription != null && subscription.IsTrial;

            if (isTrial)
            {
                UIService.Instance.ShowActivityIndicator("Subscribing");

                // Trials are granted as a tutorial reward instead of a store purchase; the
                // activity indicator covers the request and is hidden before the shared completion
                // runs.
                InventoryService.Instance.RedeemTutorialReward(TutorialCategory.TrialSubscription, (response, error) =>
                {
                    UIService.Instance.HideActivityIndicator();

                    PurchaseFinished(error, sku, onComplete, onPurchaseSuccess);

                    AnalyticsService.Instance.TrackPurchaseInitiated(sku);
                    AnalyticsService.Instance.TrackSubscription(subscription, SubscriptionInfo.Status.Trial);
                });
            }
            else
            {
                PurchaseService.Instance.Purchase(sku, (error, storeListingSku) =>
                {
                    // The listing from the purchase result is used, cast back to a subscription
                    // listing, rather than the one passed in.
                    PurchaseFinished(error, (SubscriptionStoreListing)storeListingSku, onComplete, onPurchaseSuccess);
                });
            }
        }

        /// <summary>
        /// On success onPurchaseSuccess fires at once, while callback fires only after follow-up
        /// refreshes and popups finish. On error only callback fires, after the standard purchase
        /// error handling.
        /// </summary>
        private void PurchaseFinished(Error error, SubscriptionStoreListing sku, Action<Error> callback, Action onPurchaseSuccess)
        {
            if (error == null)
            {
                onPurchaseSuccess.SafeCall();

                var subscription = GetSubscription(sku.FirstCreditedItem.CommodityKey);
                if (subscription != null)
                {
                    // The collector waits for the user-subscription refresh, the buff inventory
                    // update and the after-purchase popup to complete before the SetReady block
                    // runs.
                    var ccol = new CoEx.CallbackCollector();

                    GetUserActiveSubscriptions(ccol.AddCallback<List<UserSubscriptionDto>, Error>());

                    BuffInventoryService.Instance.UpdateBuffInventory(ccol.AddNetworkCallback());

                    SubscriptionManager.Instance.ShowAfterPurchasePopup(subscription, ccol.AddCallback());

                    ccol.SetReady(() =>
                    {
                        DomainEvents.Raise(new StoreUpdatedEvent());

                        // The caller's callback is chained to this popup, so it fires only once
                        // the one-time rewards popup is dismissed.
                        SubscriptionManager.Instance.ShowSubscriptionOneTimeRewardsPopup(subscription,
                            () =>
                            {
                                callback.SafeCall(null);
                            });

                        PlayerProfileService.Instance.RefreshVipStatuses();
                    });

                    AnalyticsService.Instance.TrackSubscription(subscription, SubscriptionInfo.Status.AutoRenew);
                }
                else
                {
                    // When no catalogue entry matches, the user subscriptions are still refreshed
                    // before completion, and the callback gets no error whatever that refresh
                    // returns.
                    GetUserActiveSubscriptions((resp, err) =>
                    {
                        callback.SafeCall(null);
                    });
                }
            }
            else
            {
                error.HandleStandardPurchaseErrors(() => callback.SafeCall(error));
            }
        }

        /// <summary>
        /// Clearing makes the next UpdateInventoryPeriodicGrants call request the grants again.
        /// </summary>
        public void ResetInventoryPeriodicGrants()
        {
            InventoryPeriodicGrants = null;
        }

        public void UpdateInventoryPeriodicGrants(Action<Error> callback)
        {
            // When grants are already held, this method queues no request.
            if(InventoryPeriodicGrants == null)
            {
                var request = WheelNetworkRequestFactory.GetInventoryPeriodicGrants(response =>
                {
                    if (response != null)
                    {
                        // Only a response with at least one grant is stored; an empty one leaves
                        // the property null.
                        if (response.IsSuccess && response.Data != null && response.Data.Grants != null && response.Data.Grants.Count > 0)
                        {
                            InventoryPeriodicGrants = response.Data;
                        }
                        callback.SafeCall(response.Error);
                    }
                    else
                    {
                        callback.SafeCall(TorneVik.Common.Errors.General.NetworkingError);
                    }
                });

                WheelNetworkService.QueueNetworkRequest(request);
            }
        }

        public Subscription GetSubscription(string commodityKey)
        {
            return Subscriptions.Find(x => x.CommodityKey == commodityKey);
        }

        public Subscription GetSubscriptionById(string id)
        {
            return Subscriptions.Find(x => x.Id == id);
        }

        public UserSubscriptionDto GetUserSubscription(string subscriptionId)
        {
            return UserSubscriptions.Find(x => x.SubscriptionId == subscriptionId);
        }

        public UserSubscriptionDto GetActiveUserSubscription()
        {
            // If several entries are active, the last one in the list wins.
            return UserSubscriptions.FindLast(x => x.Active);
        }

        public Subscription GetActiveSubscription()
        {
            var active = GetActiveUserSubscription();
            // Resolves the active entry to its catalogue Subscription by id; this is null when no
            // plan is active or when the id is not in the manifest.
            return active != null ? GetSubscriptionById(active.SubscriptionId) : null;
        }

        public SubscriptionStoreListing GetSubscriptionStoreListing(string subscriptionId)
        {
            var subscription = GetUserSubscription(subscriptionId);

            // First, we try to find the store listing SKU that was used to initially purchase the subscription.
            // This saves us from having to determine if this is a store offer or a store front listing.
            if (subscription != null)
            {
                var storeListingSkuId = subscription.ReceiptInfo.StoreListingName;
                if (!string.IsNullOrEmpty(storeListingSkuId))
                {
                    return PurchaseService.Instance.FindStoreListing(storeListingSkuId) as SubscriptionStoreListing;
                }
            }

            // If the above check didn't succeed, we try a fallback where we check the available store listings
            var sub = GetSubscriptionById(subscriptionId);
            if (sub == null)
            {
                return null;
            }
            var commodityKey = sub.CommodityKey;
            // The "Subscriptions" storefront is tried before "SubscriptionOffers", and the first
            // match in each is used; a listing of another type yields null.
            var storeListingSkus = PurchaseService.Instance.FindStoreListingSkus("Subscriptions", commodityKey);
            if (!storeListingSkus.IsNullOrEmpty())
            {
                return storeListingSkus[0] as SubscriptionStoreListing;
            }

            storeListingSkus = PurchaseService.Instance.FindStoreListingSkus("SubscriptionOffers", commodityKey);
            if (!storeListingSkus.IsNullOrEmpty())
            {
                return storeListingSkus[0] as SubscriptionStoreListing;
            }

            return null;
        }

        public int ActiveSubscriptionBonusPercent
        { 
            get
            {
                // GetActiveSubscription returns null when no plan is active; the extension
                // FindSubscriptionBuffCommodity then finds no buff, so the bonus is 0.
                var storeExtraCredit = GetActiveSubscription().FindSubscriptionBuffCommodity("StoreExtraCredit") as StoreExtraCredit;
                return storeExtraCredit != null ? storeExtraCredit.Percent : 0;
            }
        }

        /// <summary>
        /// Records the offer and rebuilds the available list at once, so the next
        /// SubscriptionForPopup read moves to the next unshown offer.
        /// </summary>
        public void SaveShownSubscriptionOffer(SubscriptionStoreListing subscription)
        {
            AddShownSubscriptionOffer(subscription.Name);
            UpdateAvailableSubscriptionOffers();
        }

        private void AddShownSubscriptionOffer(string subscriptionName)
        {
            // Duplicates are not checked; each call appends and rewrites the whole list to disk.
            ShownSubscriptionOffers.Add(subscriptionName);
            DiskBasedCache.Set(WheelCacheKeys.ShownSubscriptionOffers, ShownSubscriptionOffers);
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            // Clears both memory and disk, so offers shown to one account can be shown again after
            // another login.
            ShownSubscriptionOffers.Clear();
            DiskBasedCache.Set(WheelCacheKeys.ShownSubscriptionOffers, new List<string>());
        }

        public void Handle(AchievementsUpdatedEvent evt)
        {
            // A level change can unlock or age out offers, so the list is rebuilt on each
            // achievement update.
            UpdateAvailableSubscriptionOffers();
        }
    }
}
