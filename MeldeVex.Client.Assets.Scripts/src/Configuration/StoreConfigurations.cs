/*
 * Groups the store's remotely configured settings into nested static classes by feature: direct
 * purchase, marquee banners, crafting gacha packs, incentivized ads and items, ticket recharge and
 * subscriptions. Every getter and method calls ConfigurationService.Instance on each access and
 * caches nothing, so each read looks the value up again. Most reads pass a built-in default along
 * with the key, but the banner image URL lookups and the gacha action label pass only the key.
 * Three lookups build their key from a store listing name, and the marquee fallback lookup chains
 * two keys, trying the listing-specific key before a shared one.
 */
namespace MeldeVex.Client.Assets.Scripts.Configuration
{
    using System.Collections.Generic;
    using System.Linq;
    using MeldeVex.Client.Assets.Scripts.Services.Configuration;

    public static class StoreConfigurations
    {
        public static class General
        {
            /// <summary>
            /// Product identifier for a direct purchase. The literal SKU string is passed as the
            /// default value.
            /// </summary>
            public static string DirectPurchaseSKU
            {
                get
                {
                    return ConfigurationService.Instance.GetValue(
                        "StoreConfigurations.General.DirectPurchaseSKU",
                        "com.cymetec.meldevex.diamonds.stash");
                }
            }
        }

        /// <summary>
        /// Marquee settings. Its fallback-image keys sit under the StoreConfigurations.Store
        /// prefix, not StoreConfigurations.Marquee, so config entries must use that prefix.
        /// </summary>
        public static class Marquee
        {
            private const string GenericFallbackBannerImageUrlConfigName = "StoreConfigurations.Store.FallBackBannerImageUrl";
            /// <summary>
            /// Per-listing key: the generic key plus a dot and the listing name. For example,
            /// StarterPack gives StoreConfigurations.Store.FallBackBannerImageUrl.StarterPack.
            /// </summary>
            private const string StoreListingFallbackBannerImageUrlConfigNameFormat = "StoreConfigurations.Store.FallBackBannerImageUrl.{0}";

            /// <summary>
            /// Read as a float, with 30 as the default. The code does not state the unit.
            /// </summary>
            public static float AutoRotateTime
            {
                get
                {
                    return ConfigurationService.Instance.GetValue<float>(
                        "StoreConfigurations.Marquee.AutoRotateTime",
                        30f);
                }
            }

            /// <summary>
            /// GetListValue is given a converter that turns each raw list element into a string
            /// through ToString. It is also given a three-name default order.
            /// </summary>
            public static List<string> BannerOrder
            {
                get
                {
                    return ConfigurationService.Instance.GetListValue(
                        "StoreConfigurations.Marquee.BannerOrder",
                        (List<object> list) => list.Select(l => l.ToString()).ToList<string>(),
                        new List<string>() { "StarterPack", "CraftingGachaBanner", "Subscriptions" });
                }
            }

            /// <summary>
            /// Two-step lookup. It reads the listing-specific key first and reads the shared key
            /// only when that first result is null or empty.
            /// </summary>
            public static string GetFallBackBannerImageUrl(string storeListingName)
            {
                string url = ConfigurationService.Instance.GetValue(GetFallBackBannerConfigEntryName(storeListingName));

                // An empty string stored for one listing counts as missing here, so that listing
                // still falls through to the shared URL.
                if (string.IsNullOrEmpty(url))
                {
                    url = ConfigurationService.Instance.GetValue(GenericFallbackBannerImageUrlConfigName);
                }

                // If the shared key also yields nothing useful, that result is returned unchanged,
                // so callers must handle a null or empty URL.
                return url;
            }

            /// <summary>
            /// string.Format renders a null listing name as an empty string, which gives a key
            /// ending in a bare dot.
            /// </summary>
            private static string GetFallBackBannerConfigEntryName(string storeListingName)
            {
                return string.Format(StoreListingFallbackBannerImageUrlConfigNameFormat, storeListingName);
            }
        }

        /// <summary>
        /// Crafting.Gacha and the separate CraftingGacha class further down both read keys under
        /// the StoreConfigurations.CraftingGacha prefix.
        /// </summary>
        public static class Crafting
        {
            public static class Gacha
            {
                public static string StoreBannerImageUrl(string storeListingName)
                {
                    // Key built from the listing name. For example, StarterPack gives
                    // StoreConfigurations.CraftingGacha.StarterPack.StoreBanner. No default is
                    // passed.
                    return ConfigurationService.Instance.GetValue(string.Format("StoreConfigurations.CraftingGacha.{0}.StoreBanner", storeListingName));
                }

                public static string StoreBannerActionLabel
                {
                    get
                    {
                        // Only the key is passed here, so there is no built-in fallback label.
                        return ConfigurationService.Instance.GetValue("StoreConfigurations.CraftingGacha.StoreBannerActionLabel");
                    }
                }

                public static bool StoreBannerDirectPurchase
                {
                    get
                    {
                        // Default true.
                        return ConfigurationService.Instance.GetValue<bool>("StoreConfigurations.CraftingGacha.StoreBannerDirectPurchase", true);
                    }
                }

                public static string StorePackOpeningMomentTitle
                {
                    get
                    {
                        // The title literal is passed as the default value.
                        return ConfigurationService.Instance.GetValue(
                            "StoreConfigurations.CraftingGacha.StorePackOpeningMomentTitle",
                            "HERE ARE YOUR LETTERS!");
                    }
                }

                public static string StorePackOpeningMomentSubtitle
                {
                    get
                    {
                        return ConfigurationService.Instance.GetValue(
                            "StoreConfigurations.CraftingGacha.StorePackOpeningMomentSubtitle",
                            "They can be viewed in Vanna's Showcase");
                    }
                }

                public static class Store
                {
                    public static string NoContentToShowDescriptionTop
                    {
                        get
                        {
                            // Keys use the StoreNoContentToShow prefix directly under
                            // CraftingGacha, even though the class is nested as Gacha.Store.
                            return ConfigurationService.Instance.GetValue(
                                      "StoreConfigurations.CraftingGacha.StoreNoContentToShowDescriptionTop",
                                      "Letter Packs unlock at Level 11");
                        }
                    }

                    public static string NoContentToShowDescription
                    {
                        get
                        {
                            return ConfigurationService.Instance.GetValue(
                                "StoreConfigurations.CraftingGacha.StoreNoContentToShowDescription",
                                "Letters are used in Vanna's Showcase for upgrades and prizes");
                        }
                    }
                }
            }
        }

        public static class IncentivizedAds
        {
            public static string DefaultCurrencyName
            {
                get
                {
                    return ConfigurationService.Instance.GetValue(
                         "StoreConfigurations.IncentivizedAds.DefaultCurrencyName",
                         "Diamonds");
                }
            }
        }

        public static class IncentivizedItem
        {
            public static int DefaultQuantity
            {
                get
                {
                    // Default quantity 2. TicketQuantity and HintQuantity below default to 1.
                    return ConfigurationService.Instance.GetValue<int>(
                       "StoreConfigurations.IncentivizedItem.DefaultQuantity",
                        2);
                }
            }

            public static int TicketQuantity
            {
                get
                {
                    return ConfigurationService.Instance.GetValue<int>(
                       "StoreConfigurations.IncentivizedItem.TicketQuantity",
                        1);
                }
            }

            public static int HintQuantity
            {
                get
                {
                    return ConfigurationService.Instance.GetValue<int>(
                        "StoreConfigurations.IncentivizedItem.HintQuantity",
                        1);
                }
            }

            public static string GiftBoxCommodityKey
            {
                get
                {
                    // Commodity key passed as the default, Bronze.
                    return ConfigurationService.Instance.GetValue(
                        "StoreConfigurations.IncentivizedItem.GiftBoxCommodityKey",
                        "Bronze");
                }
            }
        }

        public static class OutOfTicket
        {
            public static int RechargeCostDiamonds
            {
                get
                {
                    // This key lives under GameConfigurations.Tickets rather than
                    // StoreConfigurations, so the setting must be changed there. Default 150.
                    return ConfigurationService.Instance.GetValue<int>(
                        "GameConfigurations.Tickets.RechargeCostDiamonds",
                        150);
                }
            }
        }

        public static class CraftingGacha
        {
            public static class OpenAnimation
            {
                public static string BuyAgainButtonText
                {
                    get
                    {
                        // Null is passed explicitly as the default, so callers should be ready for
                        // a null button text.
                        return ConfigurationService.Instance.GetValue(
                            "StoreConfigurations.CraftingGacha.OpenAnimation.BuyAgainButtonText",
                            null);
                    }
                }

                public static bool BuyAgainButtonEnabled
                {
                    get
                    {
                        // Default true.
                        return ConfigurationService.Instance.GetValue<bool>(
                            "StoreConfigurations.CraftingGacha.OpenAnimation.BuyAgainButtonEnabled",
                            true);
                    }
                }
            }
        }

        public static class Subscriptions
        {
            public static int UpperLevelLimitOffset
            {
                get
                {
                    // Default 5.
                    return ConfigurationService.Instance.GetValue<int>(
                        "StoreConfigurations.Subscriptions.UpperLevelLimitOffset",
                        5);
                }
            }

            public static string StoreBannerImageUrl(string storeListingName)
            {
                // Same key scheme as the gacha banner, under the Subscriptions prefix. For
                // example, Monthly gives StoreConfigurations.Subscriptions.Monthly.StoreBanner.
                return ConfigurationService.Instance.GetValue(string.Format("StoreConfigurations.Subscriptions.{0}.StoreBanner", storeListingName));
            }

            public static int RenewalReminderPopupShowTime
            {
                get
                {
                    // Default 1440. The code does not state the unit.
                    return ConfigurationService.Instance.GetValue<int>(
                        "StoreConfigurations.Subscriptions.RenewalReminderPopupShowTime",
                        1440);
                }
            }

            public static bool ShowSubscriptionsSettingsMenuItem
            {
                get
                {
                    // The named argument shows that the second parameter of GetValue is
                    // defaultValue, and this default is false.
                    return ConfigurationService.Instance.GetValue<bool>(
                        "StoreConfigurations.Subscriptions.ShowSubscriptionsSettingsMenuItem",
                        defaultValue: false);
                }
            }
        }
    }
}
