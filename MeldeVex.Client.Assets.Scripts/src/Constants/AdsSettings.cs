/*
 * Holds fixed ad-related switches, alert texts and a banner height as compile-time constants. It
 * also builds button labels and remote-config key strings for incentivized video placements.
 * Because the members are public const, their values are copied into calling assemblies, which
 * must be rebuilt after a change. The nested Configuration class maps each placement enum value
 * through one of three lookup tables into a format string, choosing the table by config type.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants
{
    using System.Collections.Generic;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.Ads;
    using MeldeVex.Common.Enums;

    public static class AdsSettings
    {
        // Ads
        public const bool RemoveAdsButtonEnabled = true;

        // Incentivized
        public const bool IncentivizedVideoEnabled = true;

        // Interstitial
        public const string InterstitialPlacementKey = "placement";
        public const string InterstitialPlacementValueTossup = "tossup";
        public const string InterstitialPlacementValueStandard = "showend";

        public const string OfferWallAlertTitle = "THANK YOU";
        public const string OfferWallAlertBody = "Thank you for checking out our special offers. If you completed one, it may take a day to process. Some special offers take longer.";

        /// <summary>
        /// Resource name of the alert view. The NoAds texts below come in pairs, a plain one and an
        /// Offers variant for when offers are shown instead.
        /// </summary>
        public const string NoAdsAlertViewResource = "NoAdsLoadedAlertView";
        public const string NoAdsAlertTitle = "NO ADS LOADED";
        public const string NoAdsAlertBody = "Sorry, we don't have any videos for you at the moment";
        public const string NoAdsAlertBodyOffers = "Sorry, we don't have any videos for you at the moment, please check out these offers instead";
        public const string NoAdsAlertAcceptButton = "CONTINUE";
        public const string NoAdsAlertAcceptButtonOffers = "SHOW OFFERS";

        // Ads banner view
        public const float AdBannerHeight = 0.08f;

        /// <summary>
        /// Matches commodity keys exactly and is case-sensitive. Energy produces ticket wording and
        /// Hints produces hint wording. Pluralize gets the count with both word forms to choose
        /// between.
        /// </summary>
        public static string GetAdsButtonText(int count, string commodityKey)
        {
            if (commodityKey == "Energy")
            {
                return string.Format("WATCH FOR {0} FREE {1}", count, StringExtensions.Pluralize("TICKET", count, "TICKETS"));
            }
            else if (commodityKey == "Hints")
            {
                return string.Format("WATCH FOR {0} FREE {1}", count, StringExtensions.Pluralize("HINT", count, "HINTS"));
            }

            // Any other key, including null, gives an empty label, because string equality with
            // null does not throw.
            return string.Empty;
        }

        /// <summary>
        /// Example: Bronze gives WATCH FOR FREE BRONZE. The box name must not be null, since
        /// ToUpperInvariant is called on it.
        /// </summary>
        public static string GetAdsButtonTextByGiftBox(string boxName)
        {
            return string.Format("WATCH FOR FREE {0}", boxName.ToUpperInvariant());
        }

        /// <summary>
        /// Turns a placement and config type into the key string used to look up incentivized-video
        /// settings.
        /// </summary>
        public static class Configuration
        {
            /// <summary>
            /// Enable keys use only placeholder {0}, so the tracker text is dropped even when it is
            /// supplied.
            /// </summary>
            private const string IncentAdsEnableConfigFormat = "incentivized_video_enabled_{0}";
            private const string IncentAdsCapConfigFormat = "GameConfigurations.Ads.IncentAds{0}{1}Cap";
            /// <summary>
            /// The placeholders are reversed here: the tracker text comes first. For example, Count
            /// with hint and Daily gives incentivized_video_daily_hints.
            /// </summary>
            private const string IncentAdsCountConfigFormat = "incentivized_video_{1}_{0}";

            /// <summary>
            /// Every table also lists unknown, paired with an empty string.
            /// </summary>
            private static readonly Dictionary<IncentivizedVideoPlacement, string> IncentAdsEnableConfigKeys =
                new Dictionary<IncentivizedVideoPlacement, string>()
                {
                    { IncentivizedVideoPlacement.unknown, string.Empty },
                    { IncentivizedVideoPlacement.store, "store" },
                    { IncentivizedVideoPlacement.worldmap, "worldmap" },
                    { IncentivizedVideoPlacement.hint, "hint" },
                    { IncentivizedVideoPlacement.ticket, "ticket" },
                    { IncentivizedVideoPlacement.bronzebox, "bronzebox" }
                };

            /// <summary>
            /// Store and worldmap both map to Diamond, so they read the same cap key, just as they
            /// share a count key.
            /// </summary>
            private static readonly Dictionary<IncentivizedVideoPlacement, string> IncentAdsCapConfigKeys =
                new Dictionary<IncentivizedVideoPlacement, string>()
                {
                    { IncentivizedVideoPlacement.unknown, string.Empty },
                    { IncentivizedVideoPlacement.store, "Diamond" },
                    { IncentivizedVideoPlacement.worldmap, "Diamond" },
                    { IncentivizedVideoPlacement.hint, "Hint" },
                    { IncentivizedVideoPlacement.ticket, "Ticket" },
                    { IncentivizedVideoPlacement.bronzebox, "GiftBox" }
                };

            // The count parameter have different naming convention.
            // It is shared among multiple placements.
            private static readonly Dictionary<IncentivizedVideoPlacement, string> IncentAdsCountConfigKeys =
                new Dictionary<IncentivizedVideoPlacement, string>()
                {
                    { IncentivizedVideoPlacement.unknown, string.Empty },
                    { IncentivizedVideoPlacement.store, "diamonds" },
                    { IncentivizedVideoPlacement.worldmap, "diamonds" },
                    { IncentivizedVideoPlacement.hint, "hints" },
                    { IncentivizedVideoPlacement.ticket, "tickets" },
                    { IncentivizedVideoPlacement.bronzebox, "bronze_gift_box" }
                };

            /// <summary>
            /// Builds the remote configuration key for an incentivized-video setting. For example,
            /// Cap with Hint and Daily gives "GameConfigurations.Ads.IncentAdsHintDailyCap". An
            /// unknown config type or an unmapped placement is logged and yields an empty string,
            /// which callers should not pass on as a key.
            /// </summary>
            public static string GetIncentAdsConfigKeyString(
                IncentAdsConfigType configType,
                IncentivizedVideoPlacement placement,
                IncentAdsTrackerType trackerType = IncentAdsTrackerType.Daily)
            {
                // Filled by TryGetValue below.
                var placementString = string.Empty;
                string configKeyFormat = string.Empty;
                string trackerTypeString = string.Empty;
                // Every case that does not return sets this, so it is never null at the lookup.
                Dictionary<IncentivizedVideoPlacement, string> configKeys = null;

                switch (configType)
                {
                    case IncentAdsConfigType.Enable:
                        configKeyFormat = IncentAdsEnableConfigFormat;
                        configKeys = IncentAdsEnableConfigKeys;
                        trackerTypeString = string.Empty;
                        break;
                    case IncentAdsConfigType.Cap:
                        configKeyFormat = IncentAdsCapConfigFormat;
                        configKeys = IncentAdsCapConfigKeys;
                        // The cap key uses the enum name as written, for example Daily.
                        trackerTypeString = trackerType.ToString();
                        break;
                    case IncentAdsConfigType.Count:
                        configKeyFormat = IncentAdsCountConfigFormat;
                        configKeys = IncentAdsCountConfigKeys;
                        // The count key uses the lowercased enum name, for example daily.
                        trackerTypeString = trackerType.ToString().ToLowerInvariant();
                        break;
                    default:
                        WoFDebug.LogError(string.Format("There's no configType: {0} ", configType));
                        return string.Empty;
                }

                // Because unknown is present in every table, it does not reach the error branch.
                // For example, Enable with unknown gives incentivized_video_enabled_, with an
                // empty placement part.
                if (configKeys.TryGetValue(placement, out placementString))
                {
                   return string.Format(configKeyFormat, placementString, trackerTypeString);
                }
                else
                {
                    // Reached only for enum values missing from the chosen table. The error is
                    // logged and an empty string is returned.
                    WoFDebug.LogError(string.Format("Cannot get placement for {0} of config type {1} ", placement, configType));
                    return string.Empty;
                }
            }
        }
    }
}
