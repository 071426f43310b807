/*
 * Read-only model of a SubscriptionDto paired with the commodity key it was bought under. Most
 * properties pass DTO fields through; IsTrial and OneTimeRewards are derived from flag bits, and
 * two strings are read from the DTO's metadata dictionary. The constructor stores the commodity
 * key and throws ArgumentException for a null DTO.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using TorneVik.Common.Enums;
using TorneVik.Common.Subscriptions;

namespace MeldeVex.Client.Assets.Scripts.Models.Common
{
    public class Subscription
    {
        protected readonly SubscriptionDto _subscriptionDto;

        public Subscription(string commodityKey, SubscriptionDto subscriptionDto)
        {
            CommodityKey = commodityKey;
            if (subscriptionDto == null)
            {
                throw new ArgumentException("SubscriptionDto can't be null");
            }
            _subscriptionDto = subscriptionDto;
        }

        public string CommodityKey { get; private set; }

        public string Id
        {
            get { return _subscriptionDto.Id; }
        }

        public string Name
        {
            get { return _subscriptionDto.Name; }
        }

        public string Description
        {
            get { return _subscriptionDto.Description; }
        }

        public bool Active
        {
            get { return _subscriptionDto.Active; }
        }

        public TimeSpan Duration
        {
            get { return _subscriptionDto.Duration; }
        }

        public SubscriptionFlags Flags
        {
            get { return _subscriptionDto.Flags; }
        }

        public TimeSpan GracePeriod
        {
            get { return _subscriptionDto.GracePeriod; }
        }

        public List<SubscriptionGrantDto> Grants
        {
            get { return _subscriptionDto.Grants; }
        }

        public string ImageUrl
        {
            get { return _subscriptionDto.ImageUrl; }
        }

        protected Dictionary<string, string> Metadata
        {
            get { return _subscriptionDto.Metadata; }
        }

        public bool IsTrial
        {
            // True when the Trial bit is set in Flags, whatever other flags are also present.
            get { return (Flags & SubscriptionFlags.Trial) != 0; }
        }

        public List<SubscriptionGrantDto> OneTimeRewards
        {
            get
            {
                // Builds a new list on every read, holding only grants with the OneTime flag bit
                // set; changing that list does not change Grants.
                return Grants.FindAll(x => (x.Flags & SubscriptionGrantFlags.OneTime) != 0);
            }
        }

        public string OneTimeRewardsDescription
        {
            get { return GetMetadataItem("AfterPurchasePopupOneTimeRewardsDescription"); }
        }

        public string FullSubscriptionId
        {
            get { return GetMetadataItem("FullSubscriptionId"); } 
        }

        /// <summary>
        /// Returns null both when the DTO has no metadata dictionary and when the key is absent, so
        /// callers such as FullSubscriptionId cannot tell the two cases apart.
        /// </summary>
        protected string GetMetadataItem(string key)
        {
            if(Metadata == null)
            {
                return null;
            }

            return Metadata.GetValueOrDefault(key, null);
        }
    }
}
