/*
 * Models a starter pack, a time-limited offer that can only be bought while a duration read from
 * display details is valid. The first time the pack is shown, the caller assigns StartTime, which
 * is saved through the starter pack service. StartTime, WasShown and EndTime then read back
 * through that service, and EndTime is the start plus Duration days. Image URLs come from game
 * configuration, keyed by listing name.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class StarterPackStoreListing : StoreListingSku
    {
        public StarterPackStoreListing(StoreFrontStoreListingDto storeFrontStoreListingSkuDto, int purchaseCountLeft = 0)
            : base(storeFrontStoreListingSkuDto, "StarterPack", purchaseCountLeft)
        {
        }

        public StarterPackStoreListing(StoreListingSkuDto storeListingSkuDto, string storeFrontContext, DateTime? expiry = null, StoreListingSku discountedListing = null)
            : base(storeListingSkuDto, storeFrontContext, expiry, discountedListing)
        {
        }

        public string Title
        {
            get
            {
                return GetDisplayDetailsItem("Title");
            }
        }

        public double? Duration
        {
            get
            {
                // Duration is counted in days, as EndTime adds it with AddDays. A value of "3"
                // gives 3.0, while a missing or non-numeric entry such as "abc" gives null.
                var duration = GetDisplayDetailsItem("Duration");
                double parseResult;
                return double.TryParse(duration, out parseResult) ? parseResult : (double?)null;
            }
        }

        public string PopupImageUrl
        {
            get
            {
                return GameConfigurations.StarterPack.PopupImageUrl(Name);
            }
        }

        public string StoreBannerImageUrl
        {
            get
            {
                return GameConfigurations.StarterPack.StoreBannerImageUrl(Name);
            }
        }

        /// <summary>
        /// Adds the duration check to the base class's purchase limit and expiry checks.
        /// </summary>
        public override bool CanBePurchased
        {
            get
            {
                return base.CanBePurchased && IsDurationValid;
            }
        }

        private bool IsDurationValid
        {
            get
            {
                var duration = Duration;
                // A missing duration counts as valid. Otherwise the duration must be positive and
                // not roughly zero as a float. So "0" or "-1" make the pack unpurchasable, while
                // "0.5" passes.
                return duration == null || duration.Value > 0 && !Mathf.Approximately((float)duration.Value, 0f);
            }
        }

        public bool WasShown
        {
            // Each read asks the starter pack service, so this becomes true once a start time has
            // been saved.
            get { return StartTime != null; }
        }

        public DateTime? StartTime
        {
            get
            {
                return StarterPackService.Instance.GetStartTimeForStarterPack(this);
            }

            set
            {
                // Assigning null does nothing, so this setter cannot clear a saved start time.
                if (value != null)
                {
                    StarterPackService.Instance.SaveShownStarterPack(this, value.Value);
                }
            }
        }

        public DateTime? EndTime
        {
            get
            {
                var startTime = StartTime;
                var duration = Duration;

                // Without a saved start or a readable duration, there is no end time.
                if (startTime == null || duration == null)
                {
                    return null;
                }

                // For example, a start at noon with a Duration of 1.5 gives an EndTime at midnight
                // one and a half days later.
                return startTime.Value.AddDays(duration.Value);
            }
        }
    }
}
