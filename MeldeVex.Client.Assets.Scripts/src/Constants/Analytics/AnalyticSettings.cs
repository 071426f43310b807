/*
 * Supplies fixed strings and integers used as analytics event property names and values, plus two
 * extension methods that turn enum members into the lowercase, underscore-separated names recorded
 * for analytics. Warning 1591, which flags public members without XML documentation, is turned off
 * here and back on after the namespace so the many undocumented constants below raise no warnings.
 */
#pragma warning disable 1591

namespace MeldeVex.Client.Assets.Scripts.Constants.Analytics {
    
    /// <summary>
    /// Static class to house constants for Analytic Events
    /// </summary>
    public static class AnalyticSettings {
        
        public const int DebugFlushInterval = 30;
        
        /// <summary>
        /// Analytics Proper Names
        /// </summary>
        public static string GetAnalyticsProperName(this MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo.WallAdAction action) {
            // Only three members are mapped. For example, WallAdAction.OfferWallShown yields
            // "view_offerwallmenu". Any other value, including an integer cast to the enum, falls
            // through the switch.
            switch (action) {
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo.WallAdAction.EarnFreeButtonClicked:
                    return "click_earnfree";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo.WallAdAction.OfferWallShown:
                    return "view_offerwallmenu";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo.WallAdAction.OfferWallItemClicked:
                    return "click_offerwallmenuitem";
            }
            // Reached for every unmapped value, so callers receive null rather than an exception
            // and must handle it.
            return null;
        }
        
        /// <summary>
        /// Analytics Proper Names
        /// </summary>
        public static string GetAnalyticsProperName(this MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext context) {
            // The strings do not mirror the member names, so they can't be derived: SocialGame
            // gives "social_challenge_game", SocialMenu gives "social_challenge_screen" and
            // ViewMore gives "achievements_list". Editing one changes the recorded value, not just
            // a label.
            switch (context) {
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.Claim:
                    return "claim";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.Close:
                    return "close";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.DailyTournament:
                    return "daily_tournament";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.PremiumTournament:
                    return "premium_tournament";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.SocialGame:
                    return "social_challenge_game";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.SocialMenu:
                    return "social_challenge_screen";
                case MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AchievementToastCloseContext.ViewMore:
                    return "achievements_list";
            }
            // Same fallback as the other overload: an unlisted context yields null.
            return null;
        }
        
        /// <summary>
        /// Static class to house constants for Analytic Event Names
        /// </summary>
        public static class PropertyNames {
            
            /// <summary>
            /// The string, not the constant's name, is the key, so a constant can be renamed freely
            /// but its text must stay exact. The casing styles are mixed on purpose and must not be
            /// normalised: PascalCase here, snake_case for "is_guest", capitalised underscores for
            /// "Prior_Balance".
            /// </summary>
            public const string Collectibles = "Collectibles";
            
            public const string VanityFrames = "VanityFrames";
            
            public const string Crafting = "Crafting";
            
            public const string IsGuest = "is_guest";
            
            public const string SubscriptionStatus = "subscription_status";
            
            public const string ShowType = "ShowType";
            
            public const string RoundTime = "RoundTime";
            
            public const string RoundType = "RoundType";
            
            public const string SocialPosition = "social_position";
            
            public const string SocialStep = "social_step";
            
            public const string SocialStartContext = "SocialStartContext";
            
            public const string BoxType = "BoxType";
            
            public const string StreakLevel = "StreakLevel";
            
            public const string BoxQuantity = "BoxQuantity";
            
            public const string LocationId = "LocationId";
            
            public const string LocationKey = "LocationKey";
            
            public const string CollectibleKeys = "CollectibleKeys";
            
            public const string PriorBalance = "Prior_Balance";
            
            public const string CollectionQuantity = "Collection_Quantity";
            
            public const string CollectionCount = "Collection_Count";
            
            public const string CollectionTier = "Collection_Tier";
            
            public const string PanelTier = "Panel_Tier";
            
            /// <summary>
            /// Uses a dotted form, unlike every other key in this class.
            /// </summary>
            public const string SysEmail = "sys.email";
        }
        
        /// <summary>
        /// Static class to house constants for Analytic values of event properties
        /// </summary>
        public static class PropertyValues {
            
            public const string Sender = "Sender";
            
            public const string Receiver = "Receiver";
            
            /// <summary>
            /// PhaseA, PhaseB and PhaseBonus count up from 1. Being const, these integers are
            /// copied into any assembly that references them at build time, so changing one
            /// requires rebuilding those assemblies.
            /// </summary>
            public const int PhaseA = 1;
            
            public const int PhaseB = 2;
            
            public const int PhaseBonus = 3;
            
            /// <summary>
            /// A property value rather than a key, so it lives here and not in PropertyNames, even
            /// though RoundType is defined there.
            /// </summary>
            public const string PuzzleShareRoundType = "PuzzleShare";
        }
        
        /// <summary>
        /// Static class to house constants for Analytic Segments
        /// </summary>
        public static class GoogleFacebookLoginPrompt {
            
            /// <summary>
            /// AbTestName identifies the test, and the next two strings are the labels
            /// distinguishing its outcomes. Altering any of the three separates new data from data
            /// already recorded under the old text.
            /// </summary>
            public const string AbTestName = "GoogleShowFacebookLoginPrompt";
            
            public const string ShowFacebookLogin = "ShowFacebookLogin";
            
            public const string SkipFacebookLogin = "SkipFacebookLogin";
        }
    }
}
#pragma warning restore 1591
