/*
 * Exposes game tuning values as static read-only members, most of them grouped into nested static
 * classes by feature. Each getter or method asks the shared ConfigurationService singleton for one
 * entry by string key and passes a hard-coded fallback with it; nothing here stores a fetched
 * value, so repeated reads go back to the service. Scalars use GetValue with a key and default,
 * while lists use GetListValue with a converter that turns the raw list of objects into typed
 * items. Prize and Cost values are rebuilt from dictionaries holding CommodityKey and Quantity,
 * and the private ConfigDictionary serves the social suite groups from one dictionary-valued entry
 * with type checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Configuration
{
    /// <summary>
    /// Holds no state of its own. The top-level members cover round timers, letter reveal delays,
    /// bankrupt limits and network retries, and nested classes group the rest. Keys mostly follow
    /// the class path (Tutorial members read keys beginning GameConfigurations.Tutorial), but some
    /// do not, such as interstitial_ads_enabled, ftue-prizeplan-id and the HomeScreen prefix used
    /// by WorldTourButtonsPanel, so match a member by its literal key and not by where it sits.
    /// </summary>
    public static class GameConfigurations
    {
        /// <summary>
        /// Reads a float under the key written in the getter, with the int literal 30 passed as the
        /// float fallback through implicit conversion, so a fallback read yields 30f; the next
        /// three timer getters follow the same pattern with 30, 60 and 10.
        /// </summary>
        public static float TimePerActionGeneral
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.TimePerActionGeneral", 30); }
        }

        public static float TimePerBonusRoundSolve
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.TimePerBonusRoundSolve", 30); }
        }

        public static float TimePerBonusRoundLetterSelect
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.TimePerBonusRoundLetterSelect", 60); }
        }

        public static float TimePerAfterSpinSelect
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.TimePerAfterSpinSelect", 10); }
        }

        /// <summary>
        /// Returned as read, with no range check against the timer lengths above; the fallback of
        /// 10 matches the TimePerAfterSpinSelect fallback, so with both fallbacks the alert
        /// threshold equals that whole timer.
        /// </summary>
        public static float TimeAlertThreshold
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.TimeAlertThreshold", 10); }
        }

        /// <summary>
        /// Integer fallback of 1000; the value is passed through unchanged, so callers comparing
        /// wedge amounts to it see whatever units the config uses.
        /// </summary>
        public static int WedgeAnimateThreshold
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WedgeAnimateThreshold", 1000); }
        }

        /// <summary>
        /// These two delays are separate keys with separate fallbacks (1f and 0.2f); nothing here
        /// ties one to the other.
        /// </summary>
        public static float LetterRevealTransitionToCompleteDelay
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.LetterRevealTransitionToCompleteDelay", 1f); }
        }

        public static float LetterRevealNoLettersRevealedDelay
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.LetterRevealNoLettersRevealedDelay", 0.2f); }
        }

        public static bool ShowDirectBuySKUInOutOfItemPopup
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.ShowDirectBuySKUInOutOfItemPopup", false); }
        }

        /// <summary>
        /// This per-round limit and the three-in-one wedge cutoff below are independent keys; no
        /// ordering between them is enforced, so a config could set the cutoff lower than the
        /// per-round limit.
        /// </summary>
        public static int BankruptsAllowedPerRound
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.BankruptsAllowedPerRound", 1); }
        }

        public static int BankruptsAllowedBeforeThreeInOneWedgeCutoff
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.BankruptsAllowedBeforeThreeInOneWedgeCutoff", 3); }
        }

        public static int BadWedgeProtectedShowsCount
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.BadWedgeProtectedShowsCount", 2); }
        }

        public static float SelectMenuIntroAnimationDelay
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.SelectMenuIntroAnimationDelay", 0.25f); }
        }

        /// <summary>
        /// Retry count and delay are read separately with fallbacks 3 and 3f; neither is clamped,
        /// so a zero or negative value from config reaches callers unchanged.
        /// </summary>
        public static int NetworkRetries
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.NetworkRetries", 3); }
        }

        public static float NetworkRetryDelay
        {
            get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.NetworkRetryDelay", 3f); }
        }

        /// <summary>
        /// Home screen button settings; note that its keys use the GameConfigurations.HomeScreen
        /// prefix rather than the class name.
        /// </summary>
        public static class WorldTourButtonsPanel
        {
            public static List<WorldTourMenuPanelButtonType> ButtonsOrder
            {
                get
                {
                    // GetListValue takes the key, then a converter over the raw list, then the
                    // fallback list, which is the reverse of GetValue's default-then-converter
                    // order used elsewhere in this file. The fallback lists nine buttons, from
                    // HeadToHead through SpecialDestination; the key read is SafeButtonsOrder.
                    var order = Singleton<ConfigurationService>.Instance.GetListValue<List<WorldTourMenuPanelButtonType>>("GameConfigurations.HomeScreen.SafeButtonsOrder",
                        list =>
                        {
                            var enumList = new List<WorldTourMenuPanelButtonType>();

                            // Entries are handled one at a time so a single bad name drops just
                            // that button; the rest keep their configured relative order.
                            foreach (var o in list)
                            {
                                try
                                {
                                    // Enum.Parse with this overload is case-sensitive, so "store"
                                    // fails where "Store" succeeds; a numeric string such as "3"
                                    // parses even when no named member has that value.
                                    var tSafeType = (WorldTourMenuPanelButtonType)Enum.Parse(typeof(WorldTourMenuPanelButtonType), o.ToString());
                                    enumList.Add(tSafeType);
                                }
                                catch (Exception ex)
                                {
                                    // The exception is logged and swallowed, so an unknown name
                                    // shortens the returned list instead of failing the whole
                                    // read.
                                    WoFDebug.LogException(ex);
                                }
                            }

                            return enumList;
                        },
                        new List<WorldTourMenuPanelButtonType>
                        {
                            WorldTourMenuPanelButtonType.HeadToHead,
                            WorldTourMenuPanelButtonType.Crafting,
                            WorldTourMenuPanelButtonType.Achievements,
                            WorldTourMenuPanelButtonType.IncentAds,
                            WorldTourMenuPanelButtonType.Store,
                            WorldTourMenuPanelButtonType.PuzzleMaker,
                            WorldTourMenuPanelButtonType.EventLobby,
                            WorldTourMenuPanelButtonType.Settings,
                            WorldTourMenuPanelButtonType.SpecialDestination
                        }
                    );
                    // A fresh list is produced by each read, so callers may reorder or trim it
                    // without touching the configuration.
                    return order;
                }
            }

            public static bool IsStoreButtonGlowEnabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.HomeScreen.IsStoreButtonGlowEnabled", false); }
            }

            public static int FastPlayButtonTierId
            {
                get
                {
                    // Integer fallback 2677 is passed through as-is; it is an identifier, not a
                    // count, so it should not be range-checked or derived from.
                    return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.HomeScreen.FastPlayButtonTierId", 2677);
                }
            }

            /// <summary>
            /// Banner text and image keys are built from the button type, so adding an enum member
            /// needs no code here, only new config entries.
            /// </summary>
            public static class Banners
            {
                public static string GetBannerText(WorldTourMenuPanelButtonType buttonType)
                {
                    // string.Format renders the enum by name, so HeadToHead reads the key
                    // GameConfigurations.HomeScreen.Banners.HeadToHeadText; null is passed as the
                    // fallback, and callers should treat null as no banner.
                    return Singleton<ConfigurationService>.Instance.GetValue<string>(string.Format("GameConfigurations.HomeScreen.Banners.{0}Text", buttonType), null);
                }

                public static string GetBannerImageUrl(WorldTourMenuPanelButtonType buttonType)
                {
                    // Same naming scheme as the text key with an ImageUrl suffix, e.g.
                    // StoreImageUrl for the Store button, also with a null fallback.
                    return Singleton<ConfigurationService>.Instance.GetValue<string>(string.Format("GameConfigurations.HomeScreen.Banners.{0}ImageUrl", buttonType), null);
                }
            }
        }

        public static class PlayerProfile
        {
            /// <summary>
            /// The location key is rendered into the config key, giving one ordering list per
            /// location; the fallback is an empty list.
            /// </summary>
            public static List<string> CollectibleOrder(LocationKey locationKey)
            {
                var key = string.Format("GameConfigurations.PlayerProfile.CollectibleOrder.{0}", locationKey);

                // The converter calls ToString on each raw element, so numbers in the config list
                // come back as their text form rather than being rejected.
                return Singleton<ConfigurationService>.Instance.GetListValue<List<string>>(key,
                    list => list.Select(l => l.ToString()).ToList(), new List<string>());
            }

            public static bool UpdateEmailRewardEnabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.PlayerProfile.UpdateEmailRewardEnabled", true); }
            }

            public static Prize UpdateEmailReward
            {
                get
                {
                    // The converter reads CommodityKey as a string and Quantity through
                    // (int)(long): the boxed value must be unboxed as long first, because casting
                    // a boxed long straight to int throws InvalidCastException. A Quantity of 5
                    // stored as 5L becomes 5. Missing keys throw from the dictionary indexer. The
                    // fallback reward is Prize("Diamonds", 2).
                    return Singleton<ConfigurationService>.Instance.GetValue<Prize>("GameConfigurations.PlayerProfile.UpdateEmailReward",
                        new Prize("Diamonds", 2), 
                        (Dictionary<string, object> dictionary) => new Prize((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }

            /// <summary>
            /// Minimum and maximum name lengths (fallbacks 4 and 12) are independent keys; nothing
            /// here checks that the minimum stays below the maximum.
            /// </summary>
            public static int DisplayNameMinLength
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.PlayerProfile.DisplayNameMinLength", 4); }
            }

            public static int DisplayNameMaxLength
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.PlayerProfile.DisplayNameMaxLength", 12); }
            }

            public static string DefaultAvatarUrl(string avatarId)
            {
                // The avatar id is appended directly to the key, e.g. id "7" reads
                // GameConfigurations.PlayerProfile.DefaultAvatar_7; a null id concatenates as
                // nothing, and the fallback passed is string.Empty.
                return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.PlayerProfile.DefaultAvatar_" + avatarId, string.Empty);
            }

            public static List<string> StartingAvatars
            {
                get
                {
                    // Same ToString conversion and empty-list fallback as CollectibleOrder,
                    // applied to a fixed key.
                    return Singleton<ConfigurationService>.Instance.GetListValue<List<string>>("GameConfigurations.PlayerProfile.StartingAvatars",
                        list => list.Select(l => l.ToString()).ToList(),
                        new List<string>());
                }
            }

            public static List<string> DefaultAvatars
            {
                get
                {
                    // Identical shape to StartingAvatars but a separate key, so the two lists can
                    // differ; the local variable adds no processing.
                    var defaultAvatars = Singleton<ConfigurationService>.Instance.GetListValue<List<string>>("GameConfigurations.PlayerProfile.DefaultAvatars",
                        list => list.Select(l => l.ToString()).ToList(),
                        new List<string>()
                    );

                    return defaultAvatars;
                }
            }
        }

        public static class Tutorial
        {
            public static int IncorrectGuessesBeforeHelp
            {
                // Fallback 1 wrong guess before help; read on each access, so a config change is
                // visible to the next caller.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Tutorial.IncorrectGuessesBeforeHelp", 1); }
            }

            /// <summary>
            /// These force-enter flags all fall back to true, so with no config every listed
            /// tutorial entry is forced.
            /// </summary>
            public static bool ForceEnterSocialChallenge
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Tutorial.ForceEnterSocialChallenge", true); }
            }

            public static bool ForceEnterEventLobby
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Tutorial.ForceEnterEventLobby", true); }
            }

            public static bool ForceEnterFastPlay
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Tutorial.ForceEnterFastPlay", true); }
            }

            public static bool ForceEnterWorldTourLeaderboard
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Tutorial.ForceEnterWorldTourLeaderboard", true); }
            }

            public static float PlayerIdleTutorialDelay
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.Tutorial.PlayerIdleTutorialDelay", 5); }
            } 

            /// <summary>
            /// The key ends in EnterNameStep while the property is named EnterNameTutorial; search
            /// by the key string when tracing config.
            /// </summary>
            public static bool EnterNameTutorial
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Tutorial.EnterNameStep", true); }
            }
        }

        public static class EventLobby
        {
            public static bool Enabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.EventLobby.Enabled", true); }
            }

            public static float MarqueeAutoRotateTime
            {
                // Float seconds-style interval with fallback 5f, returned unclamped, so zero or
                // negative values reach the marquee code unchanged.
                get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.EventLobby.MarqueeAutoRotateTime", 5f); }
            }

            public static int UnlockLevel
            {
                // Unlock level fallback 4; the Tournament group uses the same fallback under its
                // own key, so changing one does not change the other.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.EventLobby.UnlockLevel", 4); }
            }

            public static bool ShowDailyAchievement
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.EventLobby.ShowDailyAchievement", true); }
            }

            public static bool ShowFacebookRow
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.EventLobby.ShowFacebookRow", true); }
            }

            public static bool ShowFriendGames
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.EventLobby.ShowFriendGames", true); }
            }

            public static int HoursBetweenPromptDisplay
            {
                // Uses the non-generic GetValue call; the type argument is inferred as int from
                // the literal 23.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.EventLobby.HoursBetweenPromptDisplay", 23); }
            }
        }

        public static class WorldTour
        {
            /// <summary>
            /// Builds a map from string keys to Cost; the fallback holds a single entry, key "0"
            /// costing Diamonds 1.
            /// </summary>
            public static Dictionary<string, Cost> BonusEntryCosts
            {
                get
                {
                    // Argument order here is key, fallback, converter, matching the other GetValue
                    // calls and unlike GetListValue.
                    return Singleton<ConfigurationService>.Instance.GetValue<Dictionary<string, Cost>>("GameConfigurations.WorldTour.BonusEntryCosts",
                        new Dictionary<string, Cost> {{"0", new Cost("Diamonds", 1)}},
                        dictionary =>
                        {
                            var costs = new Dictionary<string, Cost>();
                            // Keys are copied as they appear in the config dictionary, so they
                            // stay strings such as "0" and "1" and are not parsed to numbers.
                            foreach (var pair in dictionary)
                            {
                                // Each value must itself be a dictionary with CommodityKey and
                                // Quantity; another shape throws InvalidCastException from this
                                // cast.
                                var innerDictionary = (Dictionary<string, object>) pair.Value;
                                // Quantity goes through (int)(long) because the boxed number must
                                // be unboxed as long first; e.g. {"1": {"CommodityKey":
                                // "Diamonds", "Quantity": 3}} yields costs["1"] = Cost("Diamonds",
                                // 3).
                                costs[pair.Key] = new Cost((string)innerDictionary["CommodityKey"], (int)(long)innerDictionary["Quantity"]);
                            }

                            return costs;
                        }
                    );
                }
            }

            public static int SuggestedFriendsInWorldTourMap
            {
                // Reads MaxSuggestedFriendsInMapAroundPlayer, a key name that differs from the
                // property name; fallback 3.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WorldTour.MaxSuggestedFriendsInMapAroundPlayer", 3); }
            }

            public static string SouvenirButtonBannerText
            {
                // Both string settings here pass null as the fallback, so callers must handle a
                // missing banner text or decoration package.
                get { return Singleton<ConfigurationService>.Instance.GetValue<string>("GameConfigurations.WorldTour.SouvenirButtonBannerText", null); }
            }

            public static string MapDecorationPackage
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<string>("GameConfigurations.WorldTour.MapDecorationPackage", null); }
            }
        }

        public static class Tournament
        {
            public static int UnlockLevel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Tournament.UnlockLevel", 4); }
            }

            public static Cost BonusEntryCost
            {
                get
                {
                    // Same CommodityKey and Quantity conversion as the other Cost getters;
                    // fallback is Cost("Diamonds", 50).
                    return Singleton<ConfigurationService>.Instance.GetValue<Cost>("GameConfigurations.Tournament.BonusEntryCost",
                        new Cost("Diamonds", 50),
                        dictionary => new Cost((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }
        }

        public static class SocialChallenge
        {
            public static bool Enabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.SocialChallenge.Enabled", true); }
            }

            public static int UnlockLevel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.UnlockLevel", 3); }
            }

            public static Cost GameEntryCost
            {
                get
                {
                    // Fallback cost is Energy 0, so with no config entry a game costs nothing in
                    // that commodity.
                    return Singleton<ConfigurationService>.Instance.GetValue<Cost>("GameConfigurations.SocialChallenge.GameEntryCost",
                        new Cost("Energy", 0),
                        dictionary => new Cost((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }

            public static Cost GameInviteReward
            {
                get
                {
                    // Typed as a Cost but read from the InviteDiamondReward key; fallback
                    // Cost("Diamonds", 10).
                    return Singleton<ConfigurationService>.Instance.GetValue<Cost>("GameConfigurations.SocialChallenge.InviteDiamondReward",
                        new Cost("Diamonds", 10),
                        dictionary => new Cost((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }

            public static Cost BonusEntryCost
            {
                get
                {
                    // Fallback Cost("Energy", 1); the parenthesised lambda parameter makes no
                    // difference to behaviour.
                    return Singleton<ConfigurationService>.Instance.GetValue<Cost>("GameConfigurations.SocialChallenge.BonusEntryCost",
                        new Cost("Energy", 1),
                        (dictionary) => new Cost((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }

            public static int RematchBonusMultiplier
            {
                // Integer multiplier, fallback 2, returned without bounds; a value of 1 or less is
                // passed straight through.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.RematchBonusMultiplier", 2); }
            }

            public static int GameAgeToShowToast
            {
                // Fallback 0, unlike the neighbouring turn count of 4; both are plain integers
                // handed to callers.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.GameAgeToShowToast", 0); }
            }

            public static int TurnsToShowToast
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.TurnsToShowToast", 4); }
            }

            public static int SuggestedPlayersNextListPrefetchThreshold
            {
                // Both suggested-player settings live under the SuggestedPlayers sub-prefix of the
                // SocialChallenge key.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.SuggestedPlayers.NextListPrefetchThreshold", 3); }
            }

            public static int SuggestedPlayersMaxTraitsToShow
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.SuggestedPlayers.MaxTraitsToShow", 4); }
            }

            public static float SpecialContestantBannerCycleInterval
            {
                // Float interval read with int literal 3 as fallback, converted implicitly to 3f.
                get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.SocialChallenge.SpecialContestantBannerCycleInterval", 3); }
            }

            public static int EditPopupMaxTimesToShowInH2HMenu
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.EditPopupMaxTimesToShowInH2HMenu", 1); }
            }

            public static bool RivalryPopupEnabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.SocialChallenge.RivalryPopupEnabled", true); }
            }

            public static int FoldoutDefaultSize
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.FoldoutDefaultSize", 2); }
            }

            public static class Leaderboards
            {
                public static List<SocialChallengeLeaderboardRank> Ranks
                {
                    get
                    {
                        // Each raw element is cast to a dictionary and handed to
                        // SocialChallengeLeaderboardRank.NewFromJson. The fallback has ten ranks,
                        // 1 to 10, with Challenge values rising from 15000 to 90000, e.g. rank 3
                        // needs 30000.
                        return Singleton<ConfigurationService>.Instance.GetListValue<List<SocialChallengeLeaderboardRank>>("GameConfigurations.SocialChallenge.Leaderboards.Ranks",
                            list =>
                            {
                                var ranks = new List<SocialChallengeLeaderboardRank>();

                                foreach (var o in list)
                                {
                                    // A list element that is not a Dictionary<string, object>
                                    // throws InvalidCastException here; unlike ButtonsOrder, no
                                    // per-item catch exists.
                                    var dic = (Dictionary<string, object>) o;
                                    ranks.Add(SocialChallengeLeaderboardRank.NewFromJson(dic));
                                }

                                return ranks;
                            }, 
                            new List<SocialChallengeLeaderboardRank>
                            {
                                new SocialChallengeLeaderboardRank() {Rank = 1, Challenge = 15000, Title = "Wheel Student"},
                                new SocialChallengeLeaderboardRank() {Rank = 2, Challenge = 21000, Title = "Spin Scholar"},
                                new SocialChallengeLeaderboardRank() {Rank = 3, Challenge = 30000, Title = "Prize Prodigy"},
                                new SocialChallengeLeaderboardRank() {Rank = 4, Challenge = 36000, Title = "Word Whiz"},
                                new SocialChallengeLeaderboardRank() {Rank = 5, Challenge = 42000, Title = "Spin Sage"},
                                new SocialChallengeLeaderboardRank() {Rank = 6, Challenge = 48000, Title = "Puzzle PhD"},
                                new SocialChallengeLeaderboardRank() {Rank = 7, Challenge = 54000, Title = "Spin Scientist"},
                                new SocialChallengeLeaderboardRank() {Rank = 8, Challenge = 66000, Title = "Vowel Virtuoso"},
                                new SocialChallengeLeaderboardRank() {Rank = 9, Challenge = 72000, Title = "Spin Savant"},
                                new SocialChallengeLeaderboardRank() {Rank = 10, Challenge = 90000, Title = "Wheel Master"}
                            }
                        );
                    }
                }

                public static int TimeBeforeRankChangePopupExpiredToShow
                {
                    // Integer fallback 4320 passed through unchanged; no unit conversion happens
                    // here.
                    get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SocialChallenge.Leaderboards.TimeBeforeRankChangePopupExpiredToShow", 4320); }
                }
            }
        }

        public static class FastPlay
        {
            public static bool Enabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.FastPlay.Enabled", true); }
            }

            public static int UnlockLevel
            {
                // FastPlay unlocks at fallback level 8, later than the other modes' fallbacks of 3
                // and 4 in this file.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.FastPlay.UnlockLevel", 8); }
            }
        }

        public static class WorldTourLeagues
        {
            public static bool Enabled
            {
                // Keys use GameConfigurations.WorldTourLeague, singular, while the class name is
                // plural.
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.WorldTourLeague.Enabled", true); }
            }

            public static int UnlockLevel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WorldTourLeague.UnlockLevel", 3); }
            }

            public static int TimeBeforeSeasonExpiredToShowPopups
            {
                // The fallback 4 * 60 is a compile-time constant of 240.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WorldTourLeague.TimeBeforeSeasonExpiredToShowPopups", 4 * 60); }
            }

            public static List<int> TimerPopupShowTimes
            {
                get
                {
                    // Each element is cast (int)(long), so integers must arrive boxed as long; a
                    // boxed int or a string throws InvalidCastException. The fallback is 720, 1440
                    // and 2880, from 12*60, 24*60 and 48*60.
                    var list = Singleton<ConfigurationService>.Instance.GetListValue<List<int>>("GameConfigurations.WorldTourLeague.TimerPopupShowTimes",
                        l => l.Select(o => (int)(long) o).ToList(),
                        new List<int> {12*60, 24*60, 48*60}
                    );
                    return list;
                }
            }

            public static int TimeAfterSeasonStartedToShowIntroPopup
            {
                // Fallback 48*60 evaluates to 2880, and the expiry-based intro timing below falls
                // back to 24*60 = 1440.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WorldTourLeague.TimeAfterSeasonStartedToShowIntroPopup", 48*60); }
            }

            public static int TimeBeforeSeasonExpiredToShowIntroPopup
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WorldTourLeague.TimeBeforeSeasonExpiredToShowIntroPopup", 24*60); }
            }

            public static int TimeSinceLastSeenIntroPopup
            {
                // Fallback 7*24*60 evaluates to 10080.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.WorldTourLeague.TimeSinceLastSeenIntroPopup", 7*24*60); }
            }
        }

        public static class PuzzleShare
        {
            public static Cost SocialGameEntryCost
            {
                get
                {
                    // Social and regular puzzle share entry costs use separate keys with the same
                    // fallback, Cost("Energy", 0).
                    return Singleton<ConfigurationService>.Instance.GetValue<Cost>("GameConfigurations.PuzzleShare.SocialGameEntryCost",
                        new Cost("Energy", 0),
                        dictionary => new Cost((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }

            public static Cost GameEntryCost
            {
                get
                {
                    return Singleton<ConfigurationService>.Instance.GetValue<Cost>("GameConfigurations.PuzzleShare.GameEntryCost",
                        new Cost("Energy", 0),
                        dictionary => new Cost((string)dictionary["CommodityKey"], (int)(long)dictionary["Quantity"])
                    );
                }
            }

            public static int RetryRoundCost
            {
                // Plain integer fallback 25; no commodity is attached here, unlike the Cost
                // getters.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.PuzzleShare.RetryRoundCost", 25); }
            }

            public static int UnlockLevel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.PuzzleShare.UnlockLevel", 7); }
            }

            public static string PatDefaultVanityFrameKey
            {
                // Key ends in PatVanityFrameKey, not PatDefaultVanityFrameKey; the fallback is the
                // string "VF.Hollywood".
                get { return Singleton<ConfigurationService>.Instance.GetValue<string>("GameConfigurations.PuzzleShare.PatVanityFrameKey", "VF.Hollywood"); }
            }
        }

        public static class SpecialLocation
        {
            public static bool Enabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.SpecialLocation.Enabled", true); }
            }

            public static int TimeBeforeLocationExpiredToShowTimerPopup
            {
                // Fallback 48*60, i.e. 2880, returned unchanged.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.SpecialLocation.TimeBeforeLocationExpiredToShowTimerPopup", 48*60); }
            }
        }

        public static class Achievements
        {
            public static int MaxAchievementsPerToast
            {
                // Achievement toasts fall back to disabled, so with no config this per-toast cap
                // and the unlock level of 5 have no visible effect through ToastEnabled.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Achievements.MaxAchievementsPerToast", 3); }
            }

            public static bool ToastEnabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Achievements.ToastEnabled", false); }
            }

            public static int ToastUnlockLevel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Achievements.ToastUnlockLevel", 5); }
            }
        }

        public static class Hints
        {
            public static int MaxHintsPerTurn
            {
                // Per-turn (1) and per-round (10 standard, 99 bonus) hint caps are separate keys;
                // nothing here enforces that the turn cap stays within the round cap.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Hints.MaxHintsPerTurn", 1); }
            }

            public static int MaxHintsPerStandardRound
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Hints.MaxHintsPerStandardRound", 10); }
            }

            public static int MaxHintsPerBonusRound
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Hints.MaxHintsPerBonusRound", 99); }
            }

            public static bool EnableHintsInStandardRound
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Hints.EnableHintsInStandardRound", true); }
            }

            public static bool EnableHintsInBonusRound
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Hints.EnableHintsInBonusRound", true); }
            }

            /// <summary>
            /// Shared puzzles fall back to hints disabled while the other hint flags fall back to
            /// true.
            /// </summary>
            public static bool EnableHintsInSharedPuzzle
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Hints.EnableHintsInSharedPuzzle", false); }
            }

            public static bool EnableHintsInStandardSolve
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Hints.EnableHintsInStandardSolve", true); }
            }

            public static int RevealedLetterMoneyAmount
            {
                // Integer amount, fallback 400, passed through unchanged.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Hints.RevealedLetterMoneyAmount", 400); }
            }
        }

        public static class Facebook
        {
            public static List<Prize> LoginAwards
            {
                get
                {
                    // Each element is cast to a dictionary and converted with (int)(long) on
                    // Quantity; the fallback is a single Prize("Diamonds", 300). The local
                    // variable holds Prize objects despite its name.
                    return Singleton<ConfigurationService>.Instance.GetListValue<List<Prize>>("GameConfigurations.Facebook.LoginAwards",
                        list =>
                        {
                            var costs = new List<Prize>();
                            foreach (var item in list)
                            {
                                var dict = ((Dictionary<string, object>) item);
                                costs.Add(new Prize((string)dict["CommodityKey"], (int)(long)dict["Quantity"]));
                            }
                            return costs;
                        },
                        new List<Prize> {new Prize("Diamonds", 300)}
                    );
                }
            }
        }

        public static class Ads
        {
            public static List<InterstitialAdShowLocation> InterstitialAdShowLocations
            {
                get
                {
                    // Names are parsed with Enum.Parse inside the converter with no try/catch, so
                    // one unknown or wrongly cased name throws out of the converter, unlike
                    // ButtonsOrder which skips bad entries. The fallback holds LobbyOpen, GameEnd
                    // and GameExit.
                    return Singleton<ConfigurationService>.Instance.GetListValue<List<InterstitialAdShowLocation>>("GameConfigurations.Ads.InterstitialAdShowLocations",
                        list => list.Select(l => (InterstitialAdShowLocation)Enum.Parse(typeof(InterstitialAdShowLocation), l.ToString())).ToList(),
                        new List<InterstitialAdShowLocation>
                        {
                            InterstitialAdShowLocation.LobbyOpen,
                            InterstitialAdShowLocation.GameEnd,
                            InterstitialAdShowLocation.GameExit
                        }
                    );
                }
            }

            public static int DisableVideoAdsDiamondThreshold
            {
                // Integer threshold, fallback 10000, returned unchanged.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Ads.DisableVideoAdsDiamondThreshold", 10000); }
            }

            public static bool IncentivizedVideoOnMap
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Ads.IncentivizedVideoOnMap", false); }
            }

            public static bool ServerInterstitialAdsEnabled
            {
                // Reads the bare key interstitial_ads_enabled, outside the GameConfigurations
                // prefix; fallback true.
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("interstitial_ads_enabled", true); }
            }

            public static bool ServerIncentAdsEnableByPlacement(IncentivizedVideoPlacement placement)
            {
                // The key is built by the ads constants helper with the tracker type fixed to
                // IncentAdsTrackerType.Unkown, so the enable flag does not vary by tracker;
                // fallback false.
                var configKey = Constants.AdsSettings.Configuration.GetIncentAdsConfigKeyString(IncentAdsConfigType.Enable, placement, IncentAdsTrackerType.Unkown);
                return Singleton<ConfigurationService>.Instance.GetValue<bool>(configKey, false);
            }

            public static int ServerIncentAdsCountByPlacement(IncentivizedVideoPlacement placement, IncentAdsTrackerType trackerType)
            {
                // Count and cap keys vary by both placement and tracker type; the count falls back
                // to 0 and the cap below to 2.
                var configKey = Constants.AdsSettings.Configuration.GetIncentAdsConfigKeyString(IncentAdsConfigType.Count, placement, trackerType);
                return Singleton<ConfigurationService>.Instance.GetValue<int>(configKey, 0);
            }

            public static int ServerIncentAdsCapByPlacement(IncentivizedVideoPlacement placement, IncentAdsTrackerType trackerType)
            {
                var configKey = Constants.AdsSettings.Configuration.GetIncentAdsConfigKeyString(IncentAdsConfigType.Cap, placement, trackerType);
                return Singleton<ConfigurationService>.Instance.GetValue<int>(configKey, 2);
            }

            public static bool BannerAdEnabled
            {
                // Banner ads fall back to disabled.
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.Ads.BannerAdEnabled", false); }
            }
        }

        public static class Bots
        {
            public static float MinBoardFillForSolve
            {
                // Fill thresholds are floats (fallbacks 0.2f and 0.8f) and the board counts are
                // ints; none are validated against each other.
                get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.Bots.MinBoardFillForSolve", 0.2f); }
            }

            // At least 2 boards for this to be true
            public static int MinBoardCountForSolve
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.MinBoardCountForSolve", 2); }
            }

            public static float MaxBoardFillForNoSolve
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.Bots.MaxBoardFillForNoSolve", 0.8f); }
            }

            // At least 2 boards for this to be true
            public static int MinFreeBoardCountForNoSolve
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.MinFreeBoardCountForNoSolve", 2); }
            }

            public static int CommonConsonantListHeadGuessRange
            {
                // The consonant and vowel head ranges (fallbacks 3 and 2) are plain ints handed to
                // bot logic unchanged.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.CommonConsonantListHeadGuessRange", 3); }
            }

            public static int CommonVowelListHeadGuessRange
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.CommonVowelListHeadGuessRange", 2); }
            }

            public static int MaxTurnsWithNoVowel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.MaxTurnsWithNoVowel", 2); }
            }

            public static int RubberbandConsecutiveLossesAllowedNew
            {
                // New and mature loss allowances (2 and 4) are separate keys;
                // RubberbandLevelMature, fallback 5, is another independent integer.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.RubberbandConsecutiveLossesAllowedNew", 2); }
            }

            public static int RubberbandConsecutiveLossesAllowedMature
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.RubberbandConsecutiveLossesAllowedMature", 4); }
            }

            public static int RubberbandLevelMature
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.RubberbandLevelMature", 5); }
            }

            public static float ConsecutiveLossTimeWindow
            {
                // Reads the value as int, fallback 30*60 = 1800, then widens it to float on
                // return, so a fractional config value cannot be expressed through this getter.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.Bots.ConsecutiveLossTimeWindow", 30*60); }
            }
        }

        public static class BonusRound
        {
            public static bool RetryAllowsLetterSelect
            {
                // Fallback true; a single flag makes up the whole BonusRound group.
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.BonusRound.RetryAllowsLetterSelect", true); }
            }
        }

        public static class CategoryBoost
        {
            public static bool Enabled
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<bool>("GameConfigurations.CategoryBoost.Enabled", true); }
            }

            public static int UnlockLevel
            {
                // Unlock level fallback 1 and max-left-to-show fallback 5 are independent
                // integers.
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.CategoryBoost.UnlockLevel", 1); }
            }

            public static int MaxCategoryBoostLeftToShow
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue<int>("GameConfigurations.CategoryBoost.MaxCategoryBoostLeftToShow", 5); }
            }
        }

        public static class OneTimeOffers
        {
            /// <summary>
            /// Format with one slot for the store listing name, e.g. "Pack1" gives
            /// GameConfigurations.OneTimeOffer.Pack1.Popup.
            /// </summary>
            private const string PopupImageConfigFormat = "GameConfigurations.OneTimeOffer.{0}.Popup";

            public static string PopupImageUrl(string storeListingName)
            {
                // Null is passed as the fallback, so a listing without a configured image yields
                // null for the caller to handle.
                return Singleton<ConfigurationService>.Instance.GetValue(string.Format(PopupImageConfigFormat, storeListingName), null);
            }
        }

        public static class StarterPack
        {
            /// <summary>
            /// Same pattern as OneTimeOffers with a StarterPack prefix; the popup and store banner
            /// formats differ only in the suffix.
            /// </summary>
            private const string PopupImageConfigFormat = "GameConfigurations.StarterPack.{0}.Popup";
            private const string StoreBannerImageConfigFormat = "GameConfigurations.StarterPack.{0}.StoreBanner";

            public static string PopupImageUrl(string storeListingName)
            {
                return Singleton<ConfigurationService>.Instance.GetValue(string.Format(PopupImageConfigFormat, storeListingName), null);
            }

            public static string StoreBannerImageUrl(string storeListingName)
            {
                return Singleton<ConfigurationService>.Instance.GetValue(string.Format(StoreBannerImageConfigFormat, storeListingName), null);
            }

            public static int UpperLevelLimitOffset
            {
                // Non-generic call; the int type is inferred from the literal 5.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.StarterPack.UpperLevelLimitOffset", 5); }
            }
        }

        public static class Crafting
        {
            public static string TutorialPrizePlanId
            {
                // Uses the standalone key ftue-prizeplan-id, outside the GameConfigurations
                // prefix, with a null fallback.
                get { return Singleton<ConfigurationService>.Instance.GetValue<string>("ftue-prizeplan-id", null); }
            }

            public static int UnlockLevel
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.Crafting.UnlockLevel", 11); }
            }

            public static int MenuEntryElevel
            {
                // The key spells MenuEntryElevel, matching the property name; the fallback is 2.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.Crafting.MenuEntryElevel", 2); }
            }

            public static class Gacha
            {
                public static string DefaultStoreBannerImageUrl
                {
                    // Key prefix is GameConfigurations.CraftingGacha, not Crafting.Gacha; null
                    // fallback.
                    get { return Singleton<ConfigurationService>.Instance.GetValue<string>("GameConfigurations.CraftingGacha.StoreBanner", null); }
                }
            }
        }

        public static class Inbox
        {
            public static List<InboxService.InboxPromoConfig> PromoConfigs
            {
                get
                {
                    // Each element is cast to a dictionary and mapped to an InboxPromoConfig from
                    // its DeepLink and TextureUrl entries; the fallback is an empty list.
                    return Singleton<ConfigurationService>.Instance.GetListValue<List<InboxService.InboxPromoConfig>>("GameConfigurations.Inbox.PromoConfigs", list =>
                    {
                        var promotions = new List<InboxService.InboxPromoConfig>();
                        foreach (var p in list)
                        {
                            // A missing DeepLink or TextureUrl entry throws KeyNotFoundException
                            // from the indexer, and a non-string value throws InvalidCastException
                            // on the string cast; a null value casts to null without error.
                            var dict = (Dictionary<string, object>)p;
                            promotions.Add(new InboxService.InboxPromoConfig
                            {
                                DeepLink = (string)dict["DeepLink"],
                                TextureUrl = (string)dict["TextureUrl"]
                            });
                        }
                        return promotions;
                    }, new List<InboxService.InboxPromoConfig>());
                }
            }
        }

        public static class Chat
        {
            public static float RefreshMessagesInterval
            {
                // Float interval with fallback 15f, read each time it is accessed.
                get { return Singleton<ConfigurationService>.Instance.GetValue<float>("GameConfigurations.Chat.RefreshMessagesInterval", 15f); }
            }
        }

        /// <summary>
        /// Wraps one config entry whose value is a dictionary, so several settings can share a
        /// single key; only the main key is kept, and the dictionary is fetched again on each
        /// lookup.
        /// </summary>
        private class ConfigDictionary
        {
            /// <summary>
            /// Stores the main key used for every later lookup; nothing is read from the service at
            /// construction time.
            /// </summary>
            public ConfigDictionary(string mainKey)
            {
                MainKey = mainKey;
            }

            private string MainKey { get; set; }

            private Dictionary<string, object> Dictionary
            {
                get
                {
                    // Fetches the main entry with an empty dictionary fallback, and the converter
                    // copies the source into a new Dictionary so lookups work on a fresh copy each
                    // time.
                    return Singleton<ConfigurationService>.Instance.GetValue(MainKey, new Dictionary<string, object>(),
                        dic => new Dictionary<string, object>(dic));
                }
            }

            private void LogIncorrectType(object val, Type intendedType, string localKey)
            {
                // The message shows the combined key, e.g. social-suite-friends.FriendCountLimit,
                // the expected type, and the actual runtime type and value.
                var message = string.Format("Wrong type for config {0}.{1}! Expected {2}, got: {3} ({4})", MainKey, localKey, intendedType, val.GetType(), val);
                // Passes false unconditionally, so reaching this line always reports the type
                // mismatch through the project's assert helper.
                WoFDebug.Assert(false, message);
            }

            public int GetIntValue(string key, int defaultValue)
            {
                // The fallback goes through the lookup too, so a missing key yields the boxed int
                // default and returns via the int branch without logging.
                var val = Dictionary.GetValueOrDefault(key, defaultValue);
                // Config integers usually arrive boxed as long, so this branch narrows them: a
                // stored 250L returns 250.
                if (val is long)
                    return (int) (long) val;

                if (val is int)
                    return (int) val;

                // Any other type, such as a string "250" or a double, is reported and the caller
                // gets the default instead.
                LogIncorrectType(val, typeof (int), key);
                return defaultValue;
            }

            /// <summary>
            /// Type check only, with no numeric conversion: a long stored value requested as int
            /// fails the is T test and falls back to the default, so integers should go through
            /// GetIntValue.
            /// </summary>
            public T GetValue<T>(string key, T defaultValue) 
            {
                var val = Dictionary.GetValueOrDefault(key, defaultValue);
                if (val is T)
                    return (T) val;

                // Reached for a stored value of the wrong type, e.g. a number requested as string;
                // the mismatch is reported before the default is returned.
                LogIncorrectType(val, typeof(T), key);
                return defaultValue;
            }

            public string GetStringValue(string key, string defaultValue)
            {
                // Delegates to GetValue with T inferred as string, so a non-string stored value is
                // reported and the default returned.
                return GetValue(key, defaultValue);
            }
        }

        public static class SocialSuiteFriends
        {
            /// <summary>
            /// The static instance only holds the main key social-suite-friends; values are still
            /// read fresh on each property access, so config updates are seen.
            /// </summary>
            private static readonly ConfigDictionary Dictionary = new ConfigDictionary("social-suite-friends");

            public static int FriendCountLimit
            {
                // Reads FriendCountLimit from inside the social-suite-friends dictionary, fallback
                // 100, accepting long or int.
                get { return Dictionary.GetIntValue("FriendCountLimit", 100); }
            }
        }

        public static class SocialSuiteGifting
        {
            private static readonly ConfigDictionary Dictionary = new ConfigDictionary("social-suite-gifting");

            // Global enable/disable.
            public static bool GiftingEnabled
            {
                // Read straight from the service under its own key, not from the
                // social-suite-gifting dictionary that DailyGiftLimit uses; fallback true.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.SocialSuiteGifting.GiftingEnabled", true); }
            }

            public static int DailyGiftLimit
            {
                // Read from inside the social-suite-gifting dictionary, fallback 10.
                get { return Dictionary.GetIntValue("DailyGiftLimit", 10); }
            }
        }

        public static class SocialSuiteTiming
        {
            private static readonly ConfigDictionary Dictionary = new ConfigDictionary("social-suite-timing");

            public static int GiftingResetUTCHour
            {
                // Fallback 8, taken from inside the social-suite-timing dictionary; no check keeps
                // the hour within 0 to 23.
                get { return Dictionary.GetIntValue("GiftingResetUTCHour", 8); }
            }
        }

        public static class Store
        {
            public static string GetTabBadgeText(string storeContext)
            {
                // The store context is formatted into the middle of the key, e.g. "Main" gives
                // GameConfigurations.Store.Main.Tab.BadgeText; the fallback is null.
                var key = string.Format("GameConfigurations.Store.{0}.Tab.BadgeText", storeContext);

                return Singleton<ConfigurationService>.Instance.GetValue(key, null);
            }
        }

        public static class PurchaseService
        {
            public static class UnityIap
            {
                public static bool DisableMultipleInit()
                {
                    // A method rather than a property, but it likewise reads the flag on each
                    // call; fallback false.
                    return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.PurchaseService.UnityIap.DisableMultipleInit", false);
                }
            }
        }

        public static class GiftBoxes
        {
            public static string MoreCollectiblesIconCommodityKey
            {
                // String fallback "Silver", read through the non-generic call with the type
                // inferred as string.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.GiftBoxes.MoreCollectiblesIconCommodityKey", "Silver"); }
            }

            public static bool UseInlineStore
            {
                // Inline store use falls back to false.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.GiftBoxes.UseInlineStore", false); }
            }
        }

        public static class Notifications
        {
            public static int PrePromptNumberTimesToShow
            {
                // Show count and duration are separate integer keys, both with fallback 3, with no
                // relation enforced between them.
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.Notifications.PrePromptNumberTimesToShow", 3); }
            }

            public static int PrePromptDurationDays
            {
                get { return Singleton<ConfigurationService>.Instance.GetValue("GameConfigurations.Notifications.PrePromptDurationDays", 3); }
            }
        }
    }
}
