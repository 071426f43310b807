/*
 * Holds the fixed names, sprite keys and UI strings of the World Tour leaderboards, plus the
 * lookups that turn a league or commodity into a sprite or display name. League badge image URIs
 * map to badge and wedge sprite names through two dictionaries that share one key set. Commodity
 * keys map to currency icons. Lookups that miss log an error and return null or an empty string
 * rather than throwing. The nested WorldTourLeaderboardsUI and WorldTourLeaderboardsService
 * classes group format strings and keys.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.WorldTourLeague;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using TorneVik.Common;
using System;
using MeldeVex.Common.Models;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public static class WorldTourLeaderboardsConstants
    {
        /// <summary>
        /// These names are matched as substrings of a badge name by GetLeagueName.
        /// </summary>
        public const string BrassLeagueName = "Brass";
        public const string BronzeLeagueName = "Bronze";
        public const string SilverLeagueName = "Silver";
        public const string GoldLeagueName = "Gold";
        public const string PlatinumLeagueName = "Platinum";
        public const string DiamondLeagueName = "Diamond";

        /// <summary>
        /// Keyed by a league badge's ImageUri, so "silver-league" gives "icon_medal_silver". Keys
        /// must match exactly, since the default string comparer is case-sensitive.
        /// </summary>
        private static Dictionary<string, string> LeagueBadgeSpriteNameByUri = new Dictionary<string, string>() {
            {"brass-league", "icon_medal_brass"},
            {"bronze-league", "icon_medal_bronze"},
            {"silver-league", "icon_medal_silver"},
            {"gold-league", "icon_medal_gold"},
            {"platinum-league", "icon_medal_platinum"},
            {"diamond-league", "icon_medal_diamond"}
        };

        /// <summary>
        /// Uses the same keys as the badge map but gives the league's wedge sprite instead.
        /// </summary>
        private static Dictionary<string, string> LeagueWedgeSpriteNameByUri = new Dictionary<string, string>() {
            {"brass-league", "league_wedge_brass"},
            {"bronze-league", "league_wedge_bronze"},
            {"silver-league", "league_wedge_silver"},
            {"gold-league", "league_wedge_gold"},
            {"platinum-league", "league_wedge_platinum"},
            {"diamond-league", "league_wedge_diamond"}
        };

        /// <summary>
        /// Scan order for GetLeagueName, where the first entry found inside the badge name wins. No
        /// entry contains another, so the order does not change the result.
        /// </summary>
        public static string[] LeagueNames = new string[] { 
            BrassLeagueName, 
            BronzeLeagueName, 
            SilverLeagueName,
            GoldLeagueName,
            PlatinumLeagueName,
            DiamondLeagueName
        };

        /// <summary>
        /// "Diamonds" and "Diamond" both give the same icon, so either form of the key resolves.
        /// </summary>
        private static readonly Dictionary<string, string> SpriteNameByCommodityKey = new Dictionary<string, string>()
        {
            { "Diamonds", "hardcurrency_icon_medium" },
            { "Diamond", "hardcurrency_icon_medium" },
            { "Energy", "tickets_icon_medium" }
        };

        /// <summary>
        /// Returns the first league name that occurs in the badge name, so "Gold League" gives
        /// "Gold". The match is case-sensitive. A badge name containing none of the names gives
        /// null, as does a null league.
        /// </summary>
        public static string GetLeagueName(this WorldTourLeague league)
        {
            if (league == null)
            {
                return null;
            }
            var badgeName = league.Badge.Name;
            foreach (string name in LeagueNames)
            {
                if (badgeName.Contains(name))
                {
                    return name;
                }
            }
            return null;
        }

        public static string GetBadgeSpriteName(this WorldTourLeague league)
        {
            if (league == null)
            {
                return null;
            }
            // Resolves through the badge URI rather than the name, so a URI outside the map logs
            // an error and yields null.
            var imageUri = league.Badge.ImageUri;
            return GetBadgeSpriteNameByLeagueBadgeUri(imageUri);
        }

        public static string GetBadgeSpriteNameByLeagueBadgeUri(string uri)
        {
            return GetSpriteNameFromDictionary(LeagueBadgeSpriteNameByUri, uri);
        }

        public static string GetWedgeSpriteNameByLeagueBadgeUri(string uri)
        {
            return GetSpriteNameFromDictionary(LeagueWedgeSpriteNameByUri, uri);
        }

        private static string GetSpriteNameFromDictionary(Dictionary<string, string> dictionary, string key)
        {
            string spriteName = null;
            // On a miss TryGetValue leaves spriteName null, so callers get null after the error is
            // logged.
            if (!dictionary.TryGetValue(key, out spriteName))
            {
                WoFDebug.LogError("The sprite you are looking for is not found (" + key + ")");
            }
            return spriteName;
        }

        public static string GetSpriteNameByCommodityKey(string commodityKey)
        {
            string spriteName = null;
            // Misses are handled the same way as in GetSpriteNameFromDictionary: an unlisted key
            // such as "Coins" logs an error and returns null.
            if (!SpriteNameByCommodityKey.TryGetValue(commodityKey, out spriteName))
            {
                WoFDebug.LogError("The sprite you are looking for is not found (" + commodityKey + ")");
            }
            return spriteName;
        }

        public static class WorldTourLeaderboardsUI
        {
            #region constants

            public const string FriendScrollViewPrefabName = "WorldTourLeaderboardsFriendsScrollView";

            public const string Deliminator = ":";
            public const string TimerPrefix = "Season ends in: ";
            public const string TimerUnitDayString = "Day";
            public const string TimerUnitDayStringPlural = "Days";
            public const string TimerUnitWeekStringPlural = "Weeks";
            public const string TimerUnitHourStringPlural = "hours";
            public const string GlowSpriteName = "panel_list_sml_highlighted";
            public const string DefaultHeaderText = "WHEEL CHAMPIONSHIPS";
            public const string LeagueUpdatePromotionHeaderText = "CONGRATULATIONS!";
            public const string LeagueUpdateDemotionHeaderText = "WHEEL CHAMPIONSHIPS";
            public const string SeasonEndPopupHeaderText = "SEASON HAS ENDED!";
            public const string TimerPopupAcceptButtonText = "LEADERBOARDS";
            public const string IntroPopupAcceptButtonText = "VIEW LEAGUE REWARDS";
            public const string SeasonEndPopupButtonText = "CLAIM REWARDS";
            public const string DefaultButtonText = "CONTINUE";
            public const string LeaguePrizesButtonText = "MY LEAGUE LEADERS";
            public const string GlobalPrizesButtonText = "VIEW GLOBAL LEADERS";
            public const string NormalGreenButton = "btn_green";
            public const string PressedGreenButton = "btn_green_pressed";
            public const string NormalBlueButton = "btn_blue";
            public const string PressedBlueButton = "btn_blue_pressed";
            public const int TopPromotionThreshold = 1;
            public const string FirstLeaguePromotionDescription = "Finish in {0} place to be promoted to {1}!";
            public const string LeaguePromotionDescription = "Finish in the top {0} to be promoted to {1}!";
            public const string LeagueDemotionDescription = "Avoid placing {0} to {1} to remain in {2}!";
            public const string LeagueRewardsHeaderFormat = "{0} LEAGUE: LEVEL {1}{2}{3}";
            public const string LevelRangeFormat = "Level {0}{1}{2}";
            public const char HighestLevelSuffix = '+';
            public const char LevelRangeDelimiter = '-';
            public const string NoRankSuffix = "-";
            public const string NoPrizeText = "No Prize";
            public const int TopPrizesCount = 3;
            public const string NextRankPrizeText = "Next Prize at Rank {0}: ";
            public const string MaxRankReached = "Max reward reached";
            public const string EmptyRankSuffix = "";
            public const int FirstPlace = 1;
            public const string PlaceDropTextFormat = "You have dropped {0} {1}!\nPlay more to reclaim your rank!";
            public const string PlaceText = "place";
            public const string PlacesText = "places";
            /// <summary>
            /// Argument 0 is the delimiter, repeated between fields, and 1 to 3 are padded to at
            /// least two digits. So 3, 7 and 45 with ":" give "03:07:45".
            /// </summary>
            public const string TimerPopupClockTextFormat = "{1:00}{0}{2:00}{0}{3:00}";
            public const string TimerPopupWarningText = "Only {0} left this season!";
            public const string TimerPopupWarningTextLessThanHour = "Less than one hour left until season ends!";
            public const string TimerZeroDateTimeString = "00:00:00";
            public const string TimerUpdatingText = "Updating...";
            public const string WinHeaderText = "CONGRATULATIONS!";
            public const string WinSubheaderText = "You placed {0} in The {1}!";
            public const string LoseHeaderText = "NICE EFFORT!";
            public const string LoseSubheaderText = "But, you did not place in the\n{0} for this Season.";
            public const string LeagueTextFormat = "{0} League";
            public const string WorldwideText = "Worldwide Leaderboard";
            public const string RewardsTextFormat = "{0} {1}";
            public const string CurrentPrizeText = "Current Prize:";
            public const string SeasonIsEndingSoonText = "League Season is ending soon!";
            public const string SeasonIsStartingText = "A new season is starting!";
            public const string PlayerLeagueStandingFormat = "You are in the\n{0} League";
            public const string FriendsSurpassedTextFormat = "{0} {1} surpassed you!";
            public const string FriendText = "friend";
            public const string FriendsText = "friends";
            public const string RankTextFormat = "Rank {0}";
            public const string YourRankTextFormat = "Your Rank: {0}";
            public const string RankWithColonTextFormat = "Rank : {0}";
            public const string ReturnFromWTLText = "Make sure to check Wheel Championships often to see what prizes you are eligible for!\n\nYou can return to the map by tapping the Back button.";
            public const string LeaderboardFacebookLoginRewardMessage = "Login to Facebook to see your friends and to claim {0}!";
            public const string LeagueUpdateHeaderFormat = "YOU HAVE BEEN {0} TO:";
            public const string LeagueUpdatePromotedText = "PROMOTED";
            public const string LeagueUpdateDemotedText = "DEMOTED";
            public const string LeagueUpdateWedgePayoutFormat = "${0}";
            public const string LeagueRewardsWedgeBonus = "LEAGUE WEDGE BONUS: ${0}";

            /// <summary>
            /// Only these two commodity keys are supported by GetRewardsTextForSeasonPrize. The
            /// values are the singular nouns passed to Pluralize.
            /// </summary>
            public static Dictionary<string, string> RewardsTextByCommodityKey = new Dictionary<string, string>()
            {
                { "Diamonds", "Diamond" },
                { "Energy", "Ticket" }
            };

            public static string GetRewardsTextForSeasonPrize(Prize prize)
            {
                // An unsupported commodity logs an error and returns an empty string rather than
                // throwing.
                if (!RewardsTextByCommodityKey.ContainsKey(prize.CommodityKey))
                {
                    WoFDebug.LogError("Commodity " + prize.CommodityKey + " not supported in GetSpriteForCommodity");
                    return string.Empty;
                }
                // Fills RewardsTextFormat with the quantity and the mapped noun run through
                // Pluralize. For example, a prize of 5 Energy passes 5 and "Ticket".
                return string.Format(RewardsTextFormat, prize.Quantity, RewardsTextByCommodityKey[prize.CommodityKey].Pluralize(prize.Quantity));
            }

            #endregion
        }

        /// <summary>
        /// Holds only constants: dictionary keys and game-object name suffixes. As a static class,
        /// it is distinct from the Singleton-accessed WorldTourLeaderboardsService that the header
        /// controller calls.
        /// </summary>
        public static class WorldTourLeaderboardsService
        {
            public const string LeaderboardDictKeyForWorldwide = "global";
            public const string LeaderboardDictKeyForFriends = "friends";
            public const string IntroPopupDictKey = "intro";

            public const string PlayerRankedGameObjectSuffix = "Player";
            public const string LoadMoreRankedButtonGameObjectSuffix = "LoadMore";
        }
    }
}
