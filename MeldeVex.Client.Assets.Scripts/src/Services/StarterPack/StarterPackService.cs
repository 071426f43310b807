/*
 * Decides which starter-pack offers the player may see. It draws on a remotely loaded store-offers
 * configuration, the player's achievement level, and a disk-cached map from pack names to
 * serialized start times. Initialize registers default variables and subscribes to the
 * variables-loaded notification. Until that notification fires the configuration stays null, so
 * packs count as disabled and none are available. The available list is rebuilt on each read of
 * the popup and store properties, after achievement updates, and after a pack is marked shown. A
 * purchase goes through the purchase service and, on success, plays a reward moment before calling
 * back. Logout clears the shown-pack map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cymetec;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using AnalyticsService = MeldeVex.Client.Assets.Scripts.Services.Analytics.AnalyticsService;
using MeldeVex.Client.Assets.Scripts.Services.LeanplumConfigurations;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.StarterPack
{
    public class StarterPackService : Singleton<StarterPackService>, IDomainEventHandler<AchievementsUpdatedEvent>,
                                      IDomainEventHandler<UserLoggedOutEvent>
    {
        #region Configuration working vars

        /// <summary>
        /// The name under which default variables are registered and later read back from the
        /// platform.
        /// </summary>
        private const string StarterPacksConfigName = "Starter Pack";

        #endregion

        #region Constructor

        [Obsolete("Use instance property to access singleton", error: true)]
        public StarterPackService()
        {
            // Holds pack name to serialized start time. It survives restarts through the disk
            // cache and is emptied on logout.
            ShownStarterPacks = DiskBasedCache.GetOrCreate(WheelCacheKeys.ShownStarterPacks,
                () => new Dictionary<string, string>());

            AvailableStarterPacks = new List<StarterPackStoreListing>();

            DomainEvents.RegisterDomainEventHandler(this);
        }

        #endregion

        #region Properties

        public bool AreStarterPacksEnabled
        {
            get
            {
                return StarterPacksConfig != null
                       && StarterPacksConfig.IsEnabled;
            }
        }

        private List<StarterPackStoreListing> AvailableStarterPacks { get; set; }

        /// <summary>
        /// The first available pack that is not marked shown and can still be bought. It is null
        /// when packs are disabled or no pack qualifies. The list is rebuilt first so the level and
        /// configuration are current.
        /// </summary>
        public StarterPackStoreListing StarterPackForPopup
        {
            get
            {
                if (AreStarterPacksEnabled == false)
                    return null;

                UpdateAvailableStarterPacks();
                return
                    AvailableStarterPacks.FirstOrDefault(
                        starterPack => starterPack.WasShown == false && starterPack.CanBePurchased);
            }
        }

        /// <summary>
        /// Keeps only packs whose EndTime lies after the current UTC time and that can still be
        /// bought. A pack with no EndTime is left out, and so is a pack whose EndTime passed an
        /// hour ago.
        /// </summary>
        public List<StarterPackStoreListing> StarterPacksForStore
        {
            get
            {
                var starterPacksForStore = new List<StarterPackStoreListing>();
                if (AreStarterPacksEnabled == false)
                    return starterPacksForStore;

                UpdateAvailableStarterPacks();
                var starterPacks = AvailableStarterPacks;

                if (starterPacks.IsNullOrEmpty())
                    return starterPacksForStore;

                foreach (var starterPack in starterPacks)
                {
                    if (starterPack.EndTime != null)
                        if (starterPack.EndTime.Value > DateTime.UtcNow)
                        {
                            if (starterPack.CanBePurchased)
                                starterPacksForStore.Add(starterPack);
                        }
                }

                return starterPacksForStore;
            }
        }

        public bool StarterPackAvailableForStoreBanner
        {
            // Rebuilds the whole store list on each read.
            get { return StarterPacksForStore.Count > 0; }
        }


        private Dictionary<string, string> ShownStarterPacks { get; set; }

        #endregion

        #region Configuration working vars

        private StoreOffersLeanplumConfiguration StarterPacksConfig { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Until OnVariablesLoaded fires, StarterPacksConfig stays null and every query treats
        /// starter packs as disabled.
        /// </summary>
        public void Initialize()
        {
            InitDefaultLeanplumConfigurations();
            CymetecPlatform.Instance.OnVariablesLoaded += GetLeanplumConfigurations;
        }

        public void PurchaseStarterPack(StarterPackStoreListing starterPack, Action<Error> onComplete = null,
                                        bool fromPopup = false)
        {
            WoFDebug.Assert(starterPack != null, "Trying to purchase StarterPack which is null. O'RLY?");

            // Only popup purchases set these analytics contexts: a starter-pack prompt entered
            // from the home screen.
            if (fromPopup)
            {
                Singleton<AnalyticsService>.Instance.LastTransactionContext =
                    TransactionInfo.TransactionContext.StarterPack;
                Singleton<AnalyticsService>.Instance.LastGameTransactionContext = GameTransactionContext.Prompt;
                Singleton<AnalyticsService>.Instance.LastStoreOpenningContext =
                    StoreEnterInfo.StoreEnterContext.HomeScreen;
            }

            Singleton<PurchaseService>.Instance.Purchase(starterPack, (error, sku) =>
            {
                // Cleared in the callback whatever the outcome, so a later transaction does not
                // inherit the prompt context.
                Singleton<AnalyticsService>.Instance.LastGameTransactionContext = null;

                if (error == null)
                {
                    Singleton<StarterPackManager>.Instance.ShowStarterPackRewardMoment(sku,
                        () => { onComplete.SafeCall(null); });
                }
                else
                {
                    // On failure, onComplete receives the error only after the standard
                    // purchase-error handling finishes.
                    error.HandleStandardPurchaseErrors(() => { onComplete.SafeCall(error); });
                }
            });
        }

        #endregion

        #region Private Methods

        private void InitDefaultLeanplumConfigurations()
        {
            var defaultVariables = Singleton<LeanplumConfigurationsHelperService>.Instance
                .GetDefaultStoreOffersConfig();

            CymetecPlatform.Instance.AddExperimentVariable(StarterPacksConfigName, defaultVariables);
        }

        private void GetLeanplumConfigurations()
        {
            var defaultVariables = CymetecPlatform.Instance.GetVariableValue<Dictionary<string, object>>
                (StarterPacksConfigName);

            StarterPacksConfig = Singleton<LeanplumConfigurationsHelperService>.Instance
                .GetStoreOffersConfiguration(defaultVariables, "StarterPack");

            UpdateAvailableStarterPacks();
        }

        private void UpdateAvailableStarterPacks()
        {
            // The list becomes empty when there is no configuration, no offers, or no achievement
            // data yet. Without achievement data there is no level to compare with the gates.
            if (StarterPacksConfig == null || StarterPacksConfig.Offers.IsNullOrEmpty()
                || Singleton<AchievementService>.Instance.IsAchievementDataAvailable() == false)
            {
                AvailableStarterPacks = new List<StarterPackStoreListing>();
            }
            else
            {
                var achievementLevel = Singleton<AchievementService>.Instance.AchievementData.Level;

                var starterPacks = new List<StarterPackStoreListing>();

                foreach (var starterPackConfiguration in StarterPacksConfig.Offers)
                {
                    var starterPack = starterPackConfiguration.StoreListingSku as StarterPackStoreListing;

                    // An offer qualifies when it is enabled, its level gate is at or below the
                    // player's level, its listing is a StarterPackStoreListing (the cast gives
                    // null otherwise), and it can be bought.
                    if (starterPackConfiguration.IsEnabled && starterPackConfiguration.LevelGate <= achievementLevel &&
                        starterPack != null && starterPack.CanBePurchased)
                    {
                        // A pack the player has passed by more than UpperLevelLimitOffset levels,
                        // and that was never recorded, is recorded now with a start time one full
                        // Duration in the past. Example: gate 5, offset 3, level 9 gives 9 > 8, so
                        // with Duration 2 the start is stored as now minus 2 days. A missing
                        // Duration counts as 0, so the start is now.
                        if (ShownStarterPacks.ContainsKey(starterPack.Name) == false &&
                            (achievementLevel > starterPackConfiguration.LevelGate +
                             GameConfigurations.StarterPack.UpperLevelLimitOffset))
                        {
                            var durationDouble = starterPack.Duration != null
                                ? starterPack.Duration.Value
                                : 0.0;
                            var startTime =
                                DateTime.UtcNow.AddDays(-durationDouble);

                            ShownStarterPacks.Add(starterPack.Name, startTime.SerializeDateTime());
                            DiskBasedCache.Set(WheelCacheKeys.ShownStarterPacks, ShownStarterPacks);
                        }

                        // Added whether or not it was just recorded. Later filters use WasShown,
                        // CanBePurchased and EndTime.
                        starterPacks.Add(starterPack);
                    }
                }

                AvailableStarterPacks = starterPacks;
            }
        }

        public void SaveShownStarterPack(StarterPackStoreListing starterPack, DateTime startTime)
        {
            WoFDebug.Assert(starterPack != null, "Trying to deal with starterPack which is null. O'RLY?");

            if (starterPack == null)
                return;

            // Dictionary.Add throws when the name is already recorded, so this expects a pack not
            // yet in the map, including one recorded by the rebuild above.
            ShownStarterPacks.Add(starterPack.Name, startTime.SerializeDateTime());
            DiskBasedCache.Set(WheelCacheKeys.ShownStarterPacks, ShownStarterPacks);
            UpdateAvailableStarterPacks();
        }

        /// <summary>
        /// Returns null for a null pack or a pack never recorded; otherwise returns the stored
        /// start time, deserialized.
        /// </summary>
        public DateTime? GetStartTimeForStarterPack(StarterPackStoreListing starterPack)
        {
            WoFDebug.Assert(starterPack != null, "Trying to deal with starterPack which is null. O'RLY?");

            if (starterPack == null)
                return null;

            if (!ShownStarterPacks.ContainsKey(starterPack.Name))
                return null;

            var value = ShownStarterPacks[starterPack.Name];
            return value.DeserializeDateTime();
        }

        #endregion

        #region Event Handlers

        public void Handle(UserLoggedOutEvent evt)
        {
            ShownStarterPacks.Clear();
            // The cache receives a new empty dictionary rather than the cleared instance. Both end
            // up empty.
            DiskBasedCache.Set(WheelCacheKeys.ShownStarterPacks, new Dictionary<string, string>());
        }

        public void Handle(AchievementsUpdatedEvent evt)
        {
            // A level change can open new gates or push a pack past its upper level limit, so the
            // list is rebuilt.
            UpdateAvailableStarterPacks();
        }

        #endregion
    }
}
