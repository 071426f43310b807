/*
 * Keeps the device user's lifetime and daily stats, loads them from the disk cache when the
 * service is built, and saves them after each change. Game events are turned into per-stat deltas
 * by StatCalculator and passed to ApplyStatUpdates. These events cover show ends, collection
 * redemption, purchases that credit collectibles, inventory changes, tournament entry and
 * turn-based challenges. ApplyStatUpdates applies the deltas to both stat sets, saves, and raises
 * StatsUpdatedEvent. Stats loaded from the server replace the local ones only for the device user
 * and only when they differ. Logout replaces both sets with new empty objects and saves them.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Services.Stats;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Stats
{
    /// <summary>
    /// Carries references to the service's own stat objects, so handlers see the same instances the
    /// service later changes.
    /// </summary>
    public class StatsUpdatedEvent  : IDomainEvent
    {
        public StatsUpdatedEvent(WheelUserStats stats, WheelUserDailyStats dailyStats)
        {
            UserStats = stats;
            UserDailyStats = dailyStats;
        }

        public WheelUserStats UserStats { get; private set; }
        public WheelUserDailyStats UserDailyStats { get; private set; }
    }

    public class UserStatsService : Singleton<UserStatsService>, IDomainEventHandler<ShowEndEvent>,
                                                                 IDomainEventHandler<InventoryItemUpdatedEvent>,
                                                                 IDomainEventHandler<UserLoggedOutEvent>,
                                                                 IDomainEventHandler<PurchaseCompleteEvent>,
                                                                 IDomainEventHandler<EnterTournamentEvent>,
                                                                 IDomainEventHandler<SocialChallengeStarted>,
                                                                 IDomainEventHandler<RedeemCollectionEvent>,
                                                                 IDomainEventHandler<SocialChallengePlayed>,
                                                                 IDomainEventHandler<SocialChallengeEnded>
    {
        /// <summary>
        /// Backing field that may hold null or an invalid object. The property getter replaces
        /// either case with a new one.
        /// </summary>
        private WheelUserDailyStats _deviceDailyUserStats;

        #region Constructor, Properties, instance holders, related

        [Obsolete("Use instance property to access singleton", error: true)]
        public UserStatsService()
        {
            DomainEvents.RegisterDomainEventHandler(this);

            DeviceUserDtoStats = DiskBasedCache.Get<WheelUserStats>(WheelCacheKeys.UserStats) ?? new WheelUserStats();
            // May be null when nothing is cached. The DeviceDailyUserStats getter covers that
            // case.
            DeviceDailyUserStats = DiskBasedCache.Get<WheelUserDailyStats>(WheelCacheKeys.DailyUserStats);

            StatCalculator = new StatCalculator();
        }

        /// <summary>
        /// Used to calculate stats for Wheel
        /// </summary>
        /// <value>The stat calculator.</value>
        public StatCalculator StatCalculator { get; private set; }

        /// <summary>
        /// Gets the local device stats for the logged in user.
        /// </summary>
        /// <value>The device user stats.</value>
        public WheelUserStats DeviceUserDtoStats { get; private set; }

        public Dictionary<string, long> DeviceUserDtoStatsDict
        {
            get { return DeviceUserDtoStats.Stats; }
        }

        public WheelUserDailyStats DeviceDailyUserStats
        {
            get
            {
                // Callers never get null. A replacement made here reaches disk only at the next
                // SaveUserStats.
                if (_deviceDailyUserStats == null || !_deviceDailyUserStats.Valid)
                    _deviceDailyUserStats = new WheelUserDailyStats();
                return _deviceDailyUserStats;
            }

            private set { _deviceDailyUserStats = value; }
        }

        internal void LoadedUserStats(int userId, WheelUserStats stats, WheelUserDailyStats dailyStats)
        {
            // Ignores null stats and stats for any user other than the one on this device.
            if (stats == null || Singleton<UserService>.Instance.DeviceUserDtoId != userId)
                return;

            // Saves and raises only when something differs, avoiding redundant writes and events.
            // A null dailyStats counts as a difference.
            if (!DeviceUserDtoStats.Equals(stats) || !object.Equals(dailyStats, DeviceDailyUserStats))
            {
                DeviceUserDtoStats = stats;
                // dailyStats may be null. The getter then hands out a new empty object, and that
                // object is what gets saved and raised.
                DeviceDailyUserStats = dailyStats;
                SaveUserStats();

                DomainEvents.Raise(new StatsUpdatedEvent(DeviceUserDtoStats, DeviceDailyUserStats));
            }
        }

        private void SaveUserStats()
        {
            DiskBasedCache.Set(WheelCacheKeys.UserStats, DeviceUserDtoStats);
            DiskBasedCache.Set(WheelCacheKeys.DailyUserStats, DeviceDailyUserStats);
        }

        #endregion

        /// <summary>
        /// Gets the user stats if they are the user for this device, otherwise null.
        /// </summary>
        /// <returns>The user stats.</returns>
        /// <param name="userId">User id.</param>
        public WheelUserStats GetUserStats(int userId)
        {
            // Stats are kept only for the device user, so any other id yields null.
            return Singleton<UserService>.Instance.DeviceUserDtoId == userId ? DeviceUserDtoStats : null;
        }

        /// <summary>
        /// The same deltas go to both lifetime and daily stats, followed by one save and one event.
        /// </summary>
        public void ApplyStatUpdates(Dictionary<string, int> updates)
        {
            DeviceUserDtoStats.UpdateStats(updates);
            DeviceDailyUserStats.UpdateStats(updates);

            SaveUserStats();

            DomainEvents.Raise(new StatsUpdatedEvent(DeviceUserDtoStats, DeviceDailyUserStats));
        }

        private void Reset()
        {
            // New empty objects are written to the cache at once, overwriting the previous user's
            // stats.
            DeviceUserDtoStats = new WheelUserStats();
            DeviceDailyUserStats = new WheelUserDailyStats();
            SaveUserStats();
        }

        public void Handle(ShowEndEvent evt)
        {
            var puzzles = new Dictionary<int, Puzzle>();

            // Keyed by PuzzleId, so if the standard and bonus rounds share an id, the bonus puzzle
            // replaces the standard one.
            if (evt.ShowModel.Show.StandardRound != null)
                puzzles[evt.ShowModel.Show.StandardRound.Puzzle.PuzzleId] = evt.ShowModel.Show.StandardRound.Puzzle;
            if(evt.ShowModel.Show.BonusRound != null)
                puzzles[evt.ShowModel.Show.BonusRound.Puzzle.PuzzleId] = evt.ShowModel.Show.BonusRound.Puzzle;

            var updates = StatCalculator.RecordShowEndStats(
                Singleton<UserService>.Instance.DeviceUserDtoId,
                evt.Request, puzzles);

            ApplyStatUpdates(updates);
        }

        public void Handle(RedeemCollectionEvent evt)
        {
            var updates =
                StatCalculator.RedeemCollection(Singleton<UserService>.Instance.DeviceUserDtoId,
                    evt.LocationKey);
            ApplyStatUpdates(updates);
        }

        public void Handle(PurchaseCompleteEvent evt)
        {
            if (evt.PurchasedStoreListing != null)
            {
                //See if any collectibles were credited
                var collectiblesToUpdate =
                    evt.PurchasedStoreListing.CreditedItems.FindAll(
                        item => item.CommodityKey.IsCommodityKeyCollectibles());
                // The count is the number of credited collectible items, not their quantities. A
                // purchase with none makes no update.
                if (!collectiblesToUpdate.IsNullOrEmpty())
                {
                    var updates = StatCalculator.BuyCollectible(
                        Singleton<UserService>.Instance.DeviceUserDtoId, collectiblesToUpdate.Count);
                    ApplyStatUpdates(updates);
                }
            }
        }

        public void Handle(InventoryItemUpdatedEvent evt)
        {
            if (Singleton<UserService>.Instance.User != null &&
                Singleton<UserService>.Instance.User != null &&
                evt.InventoryItem != null)
            {
                var updates = StatCalculator.InventoryUpdated(Singleton<UserService>.Instance.DeviceUserDtoId,
                    evt.CommodityKey, evt.InventoryItem.Count - evt.PreviousQuantity);
                ApplyStatUpdates(updates);
            }
            else
            {
                // When the user or the item is null, no stats change and only a warning is logged.
                WoFDebug.LogWarning("Something wrong, fix");
            }
        }

        public void Handle(EnterTournamentEvent evt)
        {
            var updates = StatCalculator.TournamentEntered(Singleton<UserService>.Instance.DeviceUserDtoId, evt.Type);
            ApplyStatUpdates(updates);
        }

        public void Handle(SocialChallengeStarted evt)
        {
            // A game still searching for an opponent is not counted as started.
            if (evt.Game.IsSearchingForOpponent == false)
            {
                var updates = StatCalculator.TurnBasedGameStarted(Singleton<UserService>.Instance.DeviceUserDtoId, true);
                ApplyStatUpdates(updates);
            }
        }

        public void Handle(SocialChallengePlayed evt)
        {
            var updates = StatCalculator.TurnBasedGamePlayed(Singleton<UserService>.Instance.DeviceUserDtoId, evt.Game);
            ApplyStatUpdates(updates);
        }

        public void Handle(SocialChallengeEnded evt)
        {
            // Returns updates keyed by user id for every player in the game. Only the device
            // user's entry is applied, and nothing happens when that user has none.
            var updates = StatCalculator.RecordTurnBasedAsyncGameEnd(evt.Game);

            Dictionary<string, int> userUpdate;

            if (updates.TryGetValue(Singleton<UserService>.Instance.DeviceUserDtoId, out userUpdate))
            {
                ApplyStatUpdates(userUpdate);
            }
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }
    }
}
