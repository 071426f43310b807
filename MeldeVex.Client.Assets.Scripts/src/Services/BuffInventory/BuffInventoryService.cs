using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;
using TorneVik.Common.Modules.Buffs;
using TorneVik.Common.Network;

namespace MeldeVex.Client.Assets.Scripts.Services.BuffInventory
{
    /// <summary>
    /// Keeps the buffs manifest (every buff the game knows, routes buffs/manifest) and the
    /// player's active buffs (buffs/me/active), both cached on disk, and hands them out as
    /// BuffCommodity facades of the class that matches each buff's category.
    /// </summary>
    public class BuffInventoryService : Singleton<BuffInventoryService>, IDomainEventHandler<UserLoggedOutEvent>
    {
        private BuffsManifest _buffsManifest;
        private List<UserBuffDto> _userBuffs;

        [Obsolete("Use instance property to access singleton", true)]
        public BuffInventoryService()
        {
            _buffsManifest = DiskBasedCache.Get<BuffsManifest>(WheelCacheKeys.BuffsManifestKey) ?? new BuffsManifest();
            _userBuffs = DiskBasedCache.Get<List<UserBuffDto>>(WheelCacheKeys.BuffInventoryKey) ?? new List<UserBuffDto>();
            DomainEvents.RegisterDomainEventHandler(this);
        }

        /// <summary>
        /// The player's buffs that have not run out, as facades; a new list on every read.
        /// </summary>
        public List<BuffCommodity> AvailableBuffCommodities
        {
            get
            {
                return ActiveUserBuffs
                    .Select(userBuff => FindBuffCommodity(userBuff.CommodityKey))
                    .Where(buff => buff != null)
                    .ToList();
            }
        }

        private IEnumerable<UserBuffDto> ActiveUserBuffs
        {
            get
            {
                var now = DateTime.UtcNow;
                return _userBuffs.Where(userBuff => userBuff != null && (userBuff.IsPermanent || userBuff.Expiry.Value > now));
            }
        }

        /// <summary>
        /// Fetches the manifest and the player's active buffs; onComplete gets the last error.
        /// </summary>
        public void UpdateAllPossibleBuffInventory(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var collector = new CallbackCollector();

            FetchBuffsManifest(collector.AddNetworkCallback(), priority);
            UpdateBuffInventory(collector.AddNetworkCallback(), priority);

            collector.SetReady(error => onComplete.SafeCall(error));
        }

        private void FetchBuffsManifest(Action<Error> onComplete, NetworkRequestPriority priority)
        {
            // The cached version is sent so the server can answer with the manifest it has.
            var request = WheelNetworkRequestFactory.GetBuffsManifest(_buffsManifest.Version, response =>
            {
                if (response.Data != null && response.Error == null)
                {
                    _buffsManifest = response.Data;
                    DiskBasedCache.Set(WheelCacheKeys.BuffsManifestKey, _buffsManifest);
                    DomainEvents.Raise(new BuffInventoryUpdatedEvent());
                }

                if (response.Error != null)
                {
                    WoFDebug.LogError(response.Error.Message);
                }

                onComplete.SafeCall(response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Fetches the player's active buffs; a failed request keeps the cached ones.
        /// </summary>
        public WheelNetworkRequest UpdateBuffInventory(Action<Error> onComplete = null, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            var request = WheelNetworkRequestFactory.GetUserActiveBuffs(response =>
            {
                if (response.Data != null && response.Error == null)
                {
                    _userBuffs = response.Data;
                    DiskBasedCache.Set(WheelCacheKeys.BuffInventoryKey, _userBuffs);
                    DomainEvents.Raise(new BuffInventoryUpdatedEvent());
                }

                if (response.Error != null)
                {
                    WoFDebug.LogError(response.Error.Message);
                }

                onComplete.SafeCall(response.Error);
            }, priority);

            WheelNetworkService.QueueNetworkRequest(request);
            return request;
        }

        /// <summary>
        /// The manifest's buff for this commodity key, or null when the manifest has none.
        /// </summary>
        public BuffCommodity FindBuffCommodity(string commodityKey)
        {
            if (string.IsNullOrEmpty(commodityKey) || _buffsManifest.Buffs == null)
            {
                return null;
            }

            BuffDto buffDto;
            return _buffsManifest.Buffs.TryGetValue(commodityKey, out buffDto) ? CreateBuffCommodity(buffDto) : null;
        }

        /// <summary>
        /// The player's first active buff of this category, or null when there is none.
        /// </summary>
        public BuffCommodity FindUserBuffCommodity(string categoryKey)
        {
            return AvailableBuffCommodities.FirstOrDefault(buff => buff.Category == categoryKey);
        }

        /// <summary>
        /// Telemetry id of a buff: "Perm_" or "Temp_" then the commodity key with dots turned into
        /// underscores, like the id of a crafted vanity frame.
        /// </summary>
        public string BuffToTelemetryString(BuffCommodity buff)
        {
            if (buff == null)
            {
                return string.Empty;
            }

            return (buff.IsPermanent ? "Perm_" : "Temp_") + buff.Key.Replace('.', '_');
        }

        /// <summary>
        /// The telemetry ids of the player's active buffs, comma separated; empty when none.
        /// </summary>
        public string ActiveUserBuffsToString()
        {
            return string.Join(",", AvailableBuffCommodities.Select(BuffToTelemetryString).ToArray());
        }

        private static BuffCommodity CreateBuffCommodity(BuffDto buffDto)
        {
            switch (buffDto.Category)
            {
                case "QuickSolveBonus": return new QuickSolveBonus(buffDto);
                case "H2HCashBonus": return new H2HCashBonus(buffDto);
                case "GiftboxPartIncrease": return new GiftBoxIncreaseBonus(buffDto);
                case "StoreExtraCredit": return new StoreExtraCredit(buffDto);
                case "TurnTimeBonus": return new TurnTimeBonus(buffDto);
                case "WedgeCashValue": return new WedgeCashValueBonus(buffDto);
                case "WedgePrizeSticker": return new WedgePrizeStickerBonus(buffDto);
                case "WedgeProtection": return new WedgeProtection(buffDto);
                default: return new BuffCommodity(buffDto);
            }
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            // The manifest is the same for every account; the active buffs are the player's own.
            _userBuffs = new List<UserBuffDto>();
            DiskBasedCache.Set(WheelCacheKeys.BuffInventoryKey, _userBuffs);
        }
    }
}
