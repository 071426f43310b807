/*
 * Holds the fixed text, format strings, sprite and view names, numeric limits and small enums for
 * the client's menu screens, grouped into one nested static class per screen or panel. There are
 * no methods; the only computed member is the StoreName getter. Most members are consts, which C#
 * copies into the calling code at compile time, so changing one needs its callers rebuilt. A few
 * members are public static fields that are neither const nor readonly, and the description
 * strings among them are built once during class initialisation. Any code can reassign these
 * fields, and every later reader sees the change. Format strings are filled through string.Format
 * placeholders, while prefix and suffix constants carry their own spaces so they can be joined
 * straight onto numbers.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common.Serialization;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Pure container with no state of its own beyond the static fields of its nested classes; each
    /// nested class initialises separately, on its first use.
    /// </summary>
    public static class MenuUISettings
    {
        /// <summary>
        /// Texts, limits and lookup data for the chat and friend-suggestion screens.
        /// </summary>
        public static class ChatUI
        {
            /// <summary>
            /// Chat counts above 9 show as MaxChatCountDisplayText, i.e. "9+".
            /// </summary>
            public const int MaxDisplayChatCount = 9;
            /// <summary>
            /// Built once, at class initialisation, from the const. A static field and not a const,
            /// so changing it later does not follow MaxDisplayChatCount.
            /// </summary>
            public static string MaxChatCountDisplayText = MaxDisplayChatCount + "+";
            /// <summary>
            /// The colon is part of each label, so code that builds the sender or recipient line
            /// need not add one.
            /// </summary>
            public const string From = "From:";
            public const string To = "To:";
            public const string LoadingConversations = "Loading conversations";
            /// <summary>
            /// string.Format with "2h" gives "2h &gt;"; the argument is shown just as passed, so
            /// any date formatting happens before the call.
            /// </summary>
            public const string LastMessageDateFormatting = "{0} >";
            /// <summary>
            /// The "\n\n" leaves a blank line between the two sentences, and the space before it
            /// stays at the end of the first line.
            /// </summary>
            public const string EmptyIndicatorText = "No Chat message to show. \n\nCheck out suggested chats on the previous screen.";

            /// <summary>
            /// Reason text for each way a friend suggestion came about. A source missing from this
            /// map makes a plain indexer throw KeyNotFoundException, so new enum values need an
            /// entry here.
            /// </summary>
            public static readonly Dictionary<SuggestedFriendSource, string> SuggestedFriendSourceTexts = new Dictionary<SuggestedFriendSource, string>
            {
                {SuggestedFriendSource.FacebookFriendPlayer, "You are both Friends!"},
                {SuggestedFriendSource.RecentH2HOpponent, "You played each other in Head to Head mode."},
                {SuggestedFriendSource.ActiveSameDestination, "You are both in the same destination on the World Tour."},
                {SuggestedFriendSource.ActiveWithinLevelBand, "You are both within the same level band."},
                {SuggestedFriendSource.TestingFillerBot, "Because TestingFillerBot!"}
            };
        }

        /// <summary>
        /// Texts come in pairs for an active and an inactive subscription, and trial and
        /// after-purchase variants exist too; which one shows is decided by the code that reads
        /// them.
        /// </summary>
        public static class SubscriptionUI
        {
            public const string SubscriptionActiveButtonText = "GOT IT";
            public const string SubscriptionNotActiveButtonText = "PURCHASE";

            public const string SubscriptionActiveMessageText = "This subscription will automatically renew until canceled.";
            /// <summary>
            /// The store name is read only once, at class initialisation; the Format constant below
            /// is for building the text when it is needed.
            /// </summary>
            public static string SubscriptionActiveDescriptionText =
                $"You can visit your {StoreName} settings to cancel this subscription.";
            /// <summary>
            /// string.Format with StoreName gives the same text as
            /// SubscriptionActiveDescriptionText, "You can visit your Google Play settings to
            /// cancel this subscription.", but evaluates the store name at call time.
            /// </summary>
            public const string SubscriptionActiveDescriptionFormat =
                "You can visit your {0} settings to cancel this subscription.";

            public const string NoSubscriptionsActiveMessageText = "You currently have no subscriptions to manage.";

            /// <summary>
            /// The "\n" breaks the title after "A", so it shows on two lines.
            /// </summary>
            public const string SubscriptionAfterPurchaseTitleText = "YOU'RE NOW A\nVIP SUBSCRIBER!";
            public const string SubscriptionTrialAfterPurchaseTitleText = "YOUR TRIAL IS STARTING NOW!";
            public const string TrialSubscriptionActiveMessageText = "You currently have a trial subscription that cannot be managed.";
            public const string TrialSubscriptionActiveDescriptionText = "";
            /// <summary>
            /// Like SubscriptionActiveDescriptionText, this text is fixed once at class
            /// initialisation.
            /// </summary>
            public static string SubscriptionAfterPurchaseDescriptionText =
                $"To change your enrollment settings, visit your {StoreName} settings.";

            /// <summary>
            /// Format twin of SubscriptionAfterPurchaseDescriptionText; passing StoreName gives "To
            /// change your enrollment settings, visit your Google Play settings."
            /// </summary>
            public const string SubscriptionAfterPurchaseDescriptionFormat =
                "To change your enrollment settings, visit your {0} settings.";

            /// <summary>
            /// These three are static fields, not consts, so any code may reassign them at run time
            /// and the new text reaches every later reader.
            /// </summary>
            public static string SubscriptionRewardHeader = "VIP REWARDS";
            public static string SubscriptionRewardCongratulations = "CONGRATULATIONS!";
            public static string SubscriptionDailyRewardDescription = "Here are tour subscription rewards for today and the days you missed.";
            /// <summary>
            /// string.Format with 5 gives "VIP Bonus: Ticket cap increased by 5."
            /// </summary>
            public const string TicketCapIncreasedDescriptionFormat = "VIP Bonus: Ticket cap increased by {0}.";
            /// <summary>
            /// One-reward and several-rewards wording, plus "OK" for buffs; the caller picks among
            /// the three.
            /// </summary>
            public const string SubscriptionAfterPurchaseConfirmReward = "COLLECT REWARD";
            public const string SubscriptionAfterPurchaseConfirmRewards = "COLLECT REWARDS";
            public const string SubscriptionAfterPurchaseConfirmBuffs = "OK";
            
            /// <summary>
            /// e.g. string.Format with 5 gives "+5"; the duration format with "week" gives "/week".
            /// </summary>
            public const string SubscriptionStoreBonusTextFormat = "+{0}";
            public const string SubscriptionStoreDurationTextFormat = "/{0}";
            
            /// <summary>
            /// Always gives "Google Play" on every platform, so every text built from it names that
            /// store.
            /// </summary>
            public static string StoreName
            {
                // Being a property rather than a static field, it already returns its value when
                // the field initialisers above it call it. Static fields initialise in the order
                // they are written, so a field declared down here would still be null at that
                // point.
                get
                {
                    return "Google Play";
                }
            }
        }

        /// <summary>
        /// Headers and timer kinds for the goals screen.
        /// </summary>
        public static class AchievementsUI
        {
            /// <summary>
            /// Default enum numbering makes Daily 0 and Seasonal 1, so reordering these members
            /// changes the numbers behind any cast or numeric comparison.
            /// </summary>
            public enum TimerType
            {
                Daily,
                Seasonal
            }

            /// <summary>
            /// The trailing space is there because the tier number is appended directly, e.g. "TIER
            /// 3".
            /// </summary>
            public const string TierHeader = "TIER ";
            /// <summary>
            /// Title for the whole goals page, with the two mission headers below it for its
            /// sections.
            /// </summary>
            public const string MainPageHeader = "GOALS";
            public const string DailyMissionHeader = "DAILY MISSIONS";
            public const string SeasonalMissionHeader = "SEASONAL MISSIONS";
        }

        /// <summary>
        /// Settings for the crafting screen.
        /// </summary>
        public static class CraftingUI
        {
            /// <summary>
            /// Number of seconds before the crafting tooltip hides itself.
            /// </summary>
            public const float TooltipHideDelay = 3f;
        }

        /// <summary>
        /// Texts for the player profile, the name and email editors and the profile sections.
        /// </summary>
        public static class PlayerProfileUI
        {
            public const string EditNameActivityMessage = "Saving Your Name";
            /// <summary>
            /// string.Format with "John" gives "(John)".
            /// </summary>
            public const string PlayerNameFormat = "({0})";
            /// <summary>
            /// string.Format with 7 gives "Player Level 7".
            /// </summary>
            public const string PlayerLevelFormat = "Player Level {0}";
            /// <summary>
            /// Arguments fill in order, so "Gold" and 4 give "Gold - Rank 4".
            /// </summary>
            public const string PlayerRankFormat = "{0} - Rank {1}";
            /// <summary>
            /// Shown in place of PlayerRankFormat when there is no rank to fill in.
            /// </summary>
            public const string PlayerHasNoSocialRankText = "Player has no Head to Head rank";
            public const string NoWorldTourLeague = "No League";

            /// <summary>
            /// One title is for the name editor opened from the login screen and the other for the
            /// normal profile edit; the caller chooses.
            /// </summary>
            public const string InLoginScreenTitleText = "WHAT'S YOUR NAME?";
            public const string NormalTitleText = "Edit Player Name";
            /// <summary>
            /// {0} is the minimum length and {1} the maximum, e.g. 3 and 12 give "between 3-12
            /// characters".
            /// </summary>
            public const string PlayerNameLengthValidationText = "*Player name must be between {0}-{1} characters";

            /// <summary>
            /// Name and description shown for the empty frame slot when no frame is equipped.
            /// </summary>
            public const string NoVanityFrameName = "No Profile Frame";
            public const string NoVanityFrameDescription = "No Profile Frame equipped";

            public const string NotRankedYet = "Not ranked yet.";
            public const string EditEmailActivityMessage = "Saving Your Email";
            /// <summary>
            /// {0} is the amount and {1} the reward name, e.g. "ENTER YOUR EMAIL TO GET 5 FREE
            /// DIAMONDS".
            /// </summary>
            public const string EditEmailDescriptionFormatText = "ENTER YOUR EMAIL TO GET {0} FREE {1}";

            /// <summary>
            /// Section titles for the profile page, including the locked and unlocked frame groups.
            /// </summary>
            public const string StatsSectionName = "Stats";
            public const string FriendsSectionName = "Friends";
            public const string RecentFramesSectionName = "Recent Frames";
            public const string EquipFramesSectionName = "Equip Frames";
            public const string LockedFramesSectionName = "LOCKED";
            public const string UnlockedFramesSectionName = "UNLOCKED";

            /// <summary>
            /// The toggle button switches between these two labels as its section collapses or
            /// expands.
            /// </summary>
            public const string SectionToggleButtonCollapsedText = "View More";
            public const string SectionToggleButtonExpandedText = "View Less";

            /// <summary>
            /// Each stats section below holds a Title and three stats, and each stat has a label
            /// constant with a matching Icon constant listed in the same order.
            /// </summary>
            public static class StatsSection
            {
                /// <summary>
                /// Placeholder shown in place of a stat that has no value.
                /// </summary>
                public const string EmptyValuePlaceholder = "---";

                /// <summary>
                /// Stats for the player's activity across all modes.
                /// </summary>
                public static class Overall
                {
                    public const string Title = "OVERALL";
                    public const string SouvenirBoxesOpened = "Souvenir Boxes Opened";
                    public const string WheelSpins = "Wheel Spins";
                    public const string GamesPlayed = "Games Played";
                    
                    /// <summary>
                    /// These are sprite names, and they must match the atlas entries. Some sections
                    /// share the same sprite, e.g. "total_wins" and "diamonds_won_icon".
                    /// </summary>
                    public const string SouvenirBoxesOpenedIcon = "boxes_opened";
                    public const string WheelSpinsIcon = "total_spins";
                    public const string GamesPlayedIcon = "overall_games_played";
                }

                /// <summary>
                /// Stats for crafting progress.
                /// </summary>
                public static class Crafting
                {
                    public const string Title = "CRAFTING";
                    public const string PrizePlansRedeemed = "Prize Plans Redeemed";
                    public const string PrizePlansUnlocked = "Prize Plans Unlocked";
                    public const string CraftingLettersEarned = "Crafting Letters Earned";
                    
                    public const string PrizePlansRedeemedIcon = "plans_redeemed";
                    public const string PrizePlansUnlockedIcon = "plans_unlocked";
                    public const string CraftingLettersEarnedIcon = "letters_earned";
                }

                /// <summary>
                /// The label "Games Played" also appears in other sections, but each section keeps
                /// its own GamesPlayedIcon sprite.
                /// </summary>
                public static class Tournaments
                {
                    public const string Title = "TOURNAMENTS";
                    public const string DiamondsWon = "Diamonds Won";
                    public const string TotalWins = "Total Wins";
                    public const string GamesPlayed = "Games Played";
                    
                    public const string DiamondsWonIcon = "diamonds_won_icon";
                    public const string TotalWinsIcon = "total_wins";
                    public const string GamesPlayedIcon = "tournaments_games_played";
                }

                /// <summary>
                /// DiamondsWonIcon uses the same sprite name as the Tournaments section, so
                /// changing that atlas entry alters both.
                /// </summary>
                public static class FastPlay
                {
                    public const string Title = "FAST PLAY";
                    public const string FirstPlaceWins = "1st Place Wins";
                    public const string GamesPlayed = "Games Played";
                    public const string DiamondsWon = "Diamonds Won";
                    
                    /// <summary>
                    /// The sprite name begins with a digit, "1st_place_wins", and must be written
                    /// exactly as in the atlas.
                    /// </summary>
                    public const string FirstPlaceWinsIcon = "1st_place_wins";
                    public const string GamesPlayedIcon = "fast_play_games_played";
                    public const string DiamondsWonIcon = "diamonds_won_icon";
                }

                /// <summary>
                /// TotalWinsIcon shares the "total_wins" sprite with the Tournaments section.
                /// </summary>
                public static class H2H
                {
                    public const string Title = "HEAD TO HEAD";
                    public const string TotalWins = "Total Wins";
                    public const string GamesPlayed = "Games Played";
                    public const string BestScore = "Best Score";
                    
                    public const string TotalWinsIcon = "total_wins";
                    public const string GamesPlayedIcon = "head_to_head_games_played";
                    public const string BestScoreIcon = "best_score";
                }

                /// <summary>
                /// Stats for world tour progress.
                /// </summary>
                public static class WorldTour
                {
                    public const string Title = "WORLD TOUR";
                    public const string GamesPlayed = "Games Played";
                    public const string CollectionsCompleted = "Collections Completed";
                    public const string FurthestDestination = "Furthest Destination";
                    
                    public const string GamesPlayedIcon = "world_tour_games_played";
                    public const string CollectionsCompletedIcon = "collections_complete";
                    /// <summary>
                    /// Unlike the other icons, this one reuses an achievement sprite name, so it
                    /// must match that atlas entry exactly.
                    /// </summary>
                    public const string FurthestDestinationIcon = "icon_achievement_worldtour";
                }
            }
        }

        /// <summary>
        /// Texts and limits for friend search, the friends list, gifts and blocking.
        /// </summary>
        public static class SocialSuiteUI
        {
            /// <summary>
            /// Entered ids must have 1 to 9 characters; 9 digits stay inside the range of a 32-bit
            /// int.
            /// </summary>
            public const int MinUserIdStringLength = 1;
            public const int MaxUserIdStringLength = 9;

            public const string SearchFriendActivityMessage = "Search Friend";
            /// <summary>
            /// string.Format with 12345 gives "Your ID: 12345"; UserIdTextFormat gives "ID: 12345"
            /// for other players.
            /// </summary>
            public const string YourIdTextFormat = "Your ID: {0}";
            public const string UserIdTextFormat = "ID: {0}";
            /// <summary>
            /// Shown when the entered id fails the length rule above.
            /// </summary>
            public const string ValidationMessage = "You must enter a valid code to search for another player";
            /// <summary>
            /// {0} is the current friend count and {1} the limit, e.g. "My Friends 12/50".
            /// </summary>
            public const string FriendsListTitleFormat = "My Friends {0}/{1}";
            public const string FriendsListGiftAllButtonText = "GIFT ALL";
            public const string FindMoreFriendsTitle = "Find More Friends";
            /// <summary>
            /// string.Format with "Mary" gives "Mary needs your help!".
            /// </summary>
            public const string InboxGiftRequestFormatting = "{0} needs your help!";
            public const string RefuseGiftRequestProgressIndicator = "Removing request";
            public const string AcceptGiftRequestProgressIndicator = "Sending a gift";
            public const string HideConversationProgressIndicator = "Hiding a conversation";
            /// <summary>
            /// {0} takes the other player's name in both prompts, e.g. "Would you like to block or
            /// remove Mary from your friends list?".
            /// </summary>
            public const string BlockFriendTextFormat = "Or you can block {0}.";
            public const string RemoveFriendTextFormat = "Would you like to block or remove {0} from your friends list?";
            public const string BlockPlayerActivityMessage = "Blocking Player";
        }

        /// <summary>
        /// Defaults and limits for the tournament league screen.
        /// </summary>
        public static class TournamentLeagueUI
        {
            public const string DefaultSeasonTitle = "CURRENT SEASON";
            public const string DefaultSeasonHint = "Play more contest for higher rewards!";
            /// <summary>
            /// Count limit of 3 for rewards listed at the end of a season.
            /// </summary>
            public const int MaxEndOfSeasonRewards = 3;
        }

        /// <summary>
        /// Timer settings, texts and enums for the tournament menus.
        /// </summary>
        public static class TournamentMenuUI
        {
            /// <summary>
            /// Tournament timers use hours as their largest unit, so a time longer than a day shows
            /// as a count of hours.
            /// </summary>
            public const DateTimeTimer.TimeUnit TimerHighestTimeUnit = DateTimeTimer.TimeUnit.Hour;
            public const string TimerPrefix = "";
            
            /// <summary>
            /// Text for the event lobby timer when it has no time to show.
            /// </summary>
            public const string TournamentsEventLobbyTimerDefault = "COMING SOON!";

            /// <summary>
            /// Pieces joined into reward requirement text, e.g. ScorePrefix, a score and
            /// ScoreRangeSuffix give "REQUIRE 5000+".
            /// </summary>
            public static class LeaderboardRewards
            {
                /// <summary>
                /// Leading spaces are kept because these suffixes go straight after a number, e.g.
                /// "1 PLACE" or "TOP 10%".
                /// </summary>
                public const string RankSuffix = " PLACE";
                public const string PercentageRankPrefix = "TOP";

                /// <summary>
                /// The trailing space separates the word from the score that follows.
                /// </summary>
                public const string ScorePrefix = "REQUIRE ";
                public const string ScoreRangeSuffix = "+";

                public const string PercentageSymbol = "%";
                /// <summary>
                /// With "REQUIRE 5000+" this gives "REQUIRE 5000+ to qualify for a reward";
                /// NoRewardRequirementText is the alternative.
                /// </summary>
                public const string RewardRequirementTextFormat = "{0} to qualify for a reward";
                public const string NoRewardRequirementText = "You have not yet qualified for a reward";
            }

            /// <summary>
            /// Separate from AchievementsUI.TimerType. Daily is 1 here but 0 there, so a value cast
            /// from one enum to the other changes meaning.
            /// </summary>
            public enum TimerType
            {
                Premium,
                Daily
            }

            /// <summary>
            /// Texts for the alert shown when a tournament ends.
            /// </summary>
            public static class TournamentEndAlert
            {
                public const string RankDefault = "...";
                /// <summary>
                /// Title case " Place", unlike " PLACE" in LeaderboardRewards; each screen uses its
                /// own suffix.
                /// </summary>
                public const string RankSuffix = " Place";
                public const string ContinueButton = "CONTINUE";
            }

            /// <summary>
            /// Defaults and labels for the tournament entry screen, shown before real values are
            /// available.
            /// </summary>
            public static class TournamentEntryScreen
            {
                public const string RankDefault = "--";
                public const string ScoreDefault = "--";
                public const string NoScore = "NO SCORE";

                public const string GrandPrizeAmountDefault = "--";
                
                public const string ObjectivePrizeAmountDefault = "--";
                /// <summary>
                /// string.Format with 500 gives "Up to 500 for participation".
                /// </summary>
                public const string ObjectivesNotPlayedText = "Up to {0} for participation";

                /// <summary>
                /// ScoreHeader, a number and ScoreSuffix give "TOURNAMENT SCORE: 1200 DOLLARS"; the
                /// spaces live in the constants.
                /// </summary>
                public const string ScoreHeader = "TOURNAMENT SCORE: ";
                public const string ScoreSuffix = " DOLLARS";
                public const string TotalScoreDefault = "0";

                /// <summary>
                /// Default for the completed/total count, to which ObjectivesCompletedSuffix can be
                /// joined, giving "0 / 0 Objectives Completed".
                /// </summary>
                public const string ObjectivesProgressDefault = "0 / 0";
                public const string ObjectivesCompletedSuffix = " Objectives Completed";

                public const string ShowCostDefault = "0";
                
                public const string TopScoreDefault = "0";

                public const string TotalScore = "TOTAL SCORE";
                public const string BestScore = "BEST SHOW";
                public const string DollarPileSpriteName = "dollar_pile";

                public const string NotEnteredText = "Play to Enter!";
                public const string PlayShowText = "Play Show";

                /// <summary>
                /// {0} is a number of minutes, e.g. "resolved in 5 minutes".
                /// </summary>
                public const string TournamentEnded = "Tournament ended! Leaderboards will be resolved in {0} minutes";
                
                /// <summary>
                /// {0} takes the rank text, e.g. "3rd" gives "Congratulations, you're currently
                /// ranked 3rd! ...".
                /// </summary>
                public const string PatCompletedPremiumShowsText = "Congratulations, you're currently ranked {0}! Play again to improve your lowest show score";
            }

            /// <summary>
            /// Headers for the tournament objective view.
            /// </summary>
            public static class TournamentObjective
            {
                public const string ScoreHeader = "TOURNAMENT SCORE";
                public const string CumulativeHeader = "CUMULATIVE SCORE";
            }
        }

        /// <summary>
        /// Settings for the world tour menu, its side button panel, collectibles and ticket and
        /// leaderboard states.
        /// </summary>
        public static class WorldTourMenuUI
        {
            /// <summary>
            /// Each button is a display name plus an icon sprite name; some also have their own
            /// view name, alongside the default one.
            /// </summary>
            public static class ButtonsPanel
            {
                /// <summary>
                /// Same value as CraftingUI.TooltipHideDelay but an independent constant, so
                /// changing one leaves the other as it is.
                /// </summary>
                public const float TooltipHideDelay = 3f;

                /// <summary>
                /// Default numbering makes LeftSide 0, RightSide 1 and Bottom 2.
                /// </summary>
                public enum Position
                {
                    LeftSide,
                    RightSide,
                    Bottom
                }
                
                /// <summary>
                /// string.Format with 5 gives "Unlock this mode at level 5".
                /// </summary>
                public const string LockedFeatureDescriptionFormatting = "Unlock this mode at level {0}";

                /// <summary>
                /// The specific view names below follow the same "WorldTourMenuPanel...ButtonView"
                /// pattern as this default.
                /// </summary>
                public const string ButtonDefaultViewName = "WorldTourMenuPanelButtonView";

                public const string StoreButtonViewName = "WorldTourMenuPanelStoreButtonView";
                public const string StoreButtonName = "STORE";
                public const string StoreButtonIconSpriteName = "tab_icon_store";

                public const string PlayerProfileButtonName = "Player Profile";
                public const string PlayerProfileButtonIconSpriteName = "tab_icon_profile";

                /// <summary>
                /// The leading newline drops the one-word label onto a second line in a button
                /// built for two-line names.
                /// </summary>
                public const string AchievementsButtonName = "\nGoals";
                public const string AchievementsButtonIconSpriteName = "tab_icon_achiv";
                public const string AchievementsButtonViewName = "WorldTourMenuPanelAchievementsButtonView";

                /// <summary>
                /// Like AchievementsButtonName, the leading newline pushes "Free" onto a second
                /// line.
                /// </summary>
                public const string IncentAdsButtonName = "\nFree";
                public const string IncentAdsButtonIconSpriteName = "icon_freeDiamonds";
                public const string IncentAdsButtonViewName = "WorldTourMenuPanelIncentAdsButtonView";

                public const string PuzzleMakerButtonName = "Puzzle Maker";
                public const string PuzzleMakerButtonIconSpriteName = "icon_puzzle_share";

                public const string FastPlayButtonName = "Fast Play";
                public const string FastPlayButtonIconSpriteName = "tab_icon_fastplay";

                public const string HeadToHeadButtonName = "Head to Head";
                public const string HeadToHeadButtonIconSpriteName = "tab_icon_headtohead";

                public const string EventLobbyButtonName = "Event Lobby";
                public const string EventLobbyButtonIconSpriteName = "tab_icon_tournaments";

                public const string SocialButtonName = "Social";
                public const string SocialButtonIconSpriteName = "tab_icon_social";

                public const string CraftingButtonName = "Vanna's Showcase";
                public const string CraftingButtonIconSpriteName = "icon_showcase";

                public const string SettingsButtonName = "Settings";
                public const string SettingsButtonIconSpriteName = "btn_settings";
                public const string SettingsButtonViewName = "WorldTourMenuPanelSettingsButtonView";

                public const string SpecialDestinationButtonName = "Special Destination";
                public const string SpecialDestinationButtonViewName = "WorldTourMenuPanelSpecialDestinationButtonView";
            }

            /// <summary>
            /// Layout settings for the collectible grid.
            /// </summary>
            public static class Collectible
            {
                /// <summary>
                /// Used by the collectible view when deciding whether to show the amount label; the
                /// rule that uses it lives in that view.
                /// </summary>
                public const int ShowAmountLabelFactor = 2;
                public const int GridDefaultRows = 2;
                /// <summary>
                /// string.Format with 3 gives "x 3".
                /// </summary>
                public const string CollectibleCountFormatting = "x {0}";
            }

            /// <summary>
            /// Progress formats and redeem limits for collectible rewards.
            /// </summary>
            public static class CollectibleRewards
            {
                /// <summary>
                /// Both formats end with the control character U+0003; it stays part of the output
                /// string.
                /// </summary>
                public const string RewardsCollectedFormatting = "{0}/{1} Collected\u0003";
                /// <summary>
                /// string.Format with 2 and 5 gives "2/5 Completed" followed by the U+0003
                /// character.
                /// </summary>
                public const string CollectionsCompletedFormatting = "{0}/{1} Completed\u0003";

                /// <summary>
                /// A single redeem is allowed during the tutorial; three are allowed otherwise.
                /// </summary>
                public const int MaximumRedeemCount = 3;
                public const int MaximumRedeemCountTutorial = 1;
            }

            /// <summary>
            /// Offsets used around the required node for the Facebook connect avatar.
            /// </summary>
            public static class FacebookConnectAvatar
            {
                /// <summary>
                /// Offsets relative to the required node, given as 0 before it and 1 after it.
                /// </summary>
                public const int RequiredNodeOffsetBefore = 0;
                public const int RequiredNodeOffsetAfter = 1;
            }
            
            /// <summary>
            /// Status labels for the ticket counter.
            /// </summary>
            public static class Ticket
            {
                public const string Full = "Full";
                public const string Refreshing = "Refreshing";
            }

            /// <summary>
            /// Status texts for the world tour leaderboard season.
            /// </summary>
            public static class WorldTourLeaderboardSeasonStatuses
            {
                public const string SeasonEnded = "Championship Ended";
                public const string PlayerHasNoEarningsInSeason = "Play to qualify";
                /// <summary>
                /// {0} is the level that unlocks the feature; the shorter form is for tight
                /// layouts.
                /// </summary>
                public const string PlayerNotQualified = "Championships unlocked at Level {0}";
                public const string PlayerNotQualifiedShorter = "Unlock at Level {0}";
                /// <summary>
                /// Shown when the connection fails, while WaitingForUpdate covers an update that is
                /// still pending.
                /// </summary>
                public const string ConnectionError = "No connection";
                public const string WaitingForUpdate = "Updating...";
            }
        }
    }
}
