/*
 * Gathers the social challenge menu's analytics enums, display text, prefab names, numeric limits
 * and two text-formatting helpers in one static class. Nested classes group related strings, so
 * callers write names such as SocialChallengeMenuSettings.DialogueText.NudgeDialogueHeader.
 * Strings containing {0} are composite format templates that callers fill with a single value.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public static class SocialChallengeMenuSettings
    {
        #region Enums
        
        /// <summary>
        /// Records where the menu was opened from, for analytics.
        /// </summary>
        public enum AnalyticsChallengeMenuOpen
        {
            Toast,
            Notification,
            WorldTour,
            DeepLink,
            DontTrack, //If from somewhere that we dont want to track the game opening
        };

        /// <summary>
        /// Records how a toast was closed, for analytics.
        /// </summary>
        public enum AnalyticsToastClose
        {
            StartShow,
            OpenMenu,
            Close
        }

        #endregion
        
        #region Constants

        public class DialogueText
        {
            public const string NudgeDialogueHeader = "CANNOT NUDGE";
            /// <summary>
            /// The 24-hour figure is literal text and is not derived from any value in this class.
            /// </summary>
            public const string NudgeDialogueBody = "Nudging is only available 24 hours after your turn was played, or after your last nudge.";
            public const string BonusIneligibleDialogueHeader = "INELIGIBLE FOR BONUS ROUND";
            public const string BonusIneligibleDialogueBody = "Sorry, we are unable to load the bonus round for this game.";
            public const string FriendGameNotFoundBody = "Sorry, there was an error loading this Head-To-Head game.";
            public const string UserBlockedYouHeader = "BLOCKED";
            public const string UserBlockedYouBody = "Sorry, this player has blocked you from starting Head-To-Head with them.";
            public const string DoesntHaveGameHeader = "OPPONENT DOESN'T HAVE GAME";
            /// <summary>
            /// This text names the game directly, so a change to the product name must be made here
            /// as well.
            /// </summary>
            public const string DoesntHaveGameBody = "Sorry, this player does not yet have MeldeVex installed.";
            public const string OutOfSyncHeader = "GAME STATE OUT OF SYNC";
            public const string OutOfSyncBody = "This game's turn seems to be in progress on another device. Please complete it on that device.";
            public const string SuggestedFriendsUnavailableHeader = "SUGGESTED FRIENDS UNAVAILABLE";
            public const string SuggestedFriendsUnavailableBody = "Sorry, we couldn't find any suggested friends for you right now. Please try again later.";
        }
        
        public class PlayOpponentStrings
        {
            public const string FriendsHeader = "FRIENDS";
            public const string FacebookFriendsHeader = "FACEBOOK FRIENDS";
            public const string RematchHeader = "REMATCH";
            /// <summary>
            /// Starts with a space, a dash and a newline, so the date appears on its own line after
            /// whatever text comes before it.
            /// </summary>
            public const string LastPlayed = " -\nLast played: {0}";
            /// <summary>
            /// Example: a value of 50 gives "+50!".
            /// </summary>
            public const string InviteReward = "+{0}!";
        }
        
        public const string ActionButtonRespond = "RESPOND";
        public const string ActionButtonYourTurn = "PLAY";
        public const string ActionButtonNudge = "NUDGE";
        //Click this to go to the game results
        public const string ActionButtonGameOverResults = "RESULTS";
        //Click this to play again
        public const string ActionButtonGameCompleted = "REMATCH";
        public const string SummaryYouResigned = "YOU RESIGNED";
        public const string SummaryYouRejectedRequest = "YOU DECLINED";
        public const string SummaryYourRequestRejected = "REQUEST DECLINED";
        
        public const string PendingResultsHeader = "Pending Results";
        public const string ActiveGamesHeader = "Active Games";
        /// <summary>
        /// The history screen puts this header on its nudge table and GameHistoryHeader on its
        /// completed-game table.
        /// </summary>
        public const string NudgeGamesHeader = "Ongoing";
        public const string GameHistoryHeader = "Game History";
        public const string SpecialContestantHeader = "Special Contestant";
                                  
        public const string SendChallenge = "SEND CHALLENGE";
        public const string AcceptGame = "PLAY";
        public const string RejectGame = "DISMISS";
        public const string ScorePrefix = "Score:\n";
        public const string EndedTime = "Game Ended: {0}";
        public const string LastPlayedTime = "Last played: {0}";
        
        public const string WonGame = "You Won!";
        public const string LostGame = "You Lost!";
        public const string UsernameInputFieldPrompt = "Enter opponent display name...";
        public const string PlayFirstTurn = "Play starting turn...";
        public const string SearchingForOpponent = "Matching...";
        public const string PhantomOpponentDefault = "Pending invite...";
        
        //Prefab names
        public const string YourTurnEntryPrefab = "SocialChallengeEntryView";
        /// <summary>
        /// Passed as the prefab names to InstantiateUiViewController; the history screen uses the
        /// their-turn and completed-game prefabs.
        /// </summary>
        public const string TheirTurnEntryPrefab = "SocialChallengeTheirTurnEntryView";
        public const string CompletedGameEntryPrefab = "SocialChallengeCompletedGameEntryView";
        public const string DemotionPopupPrefab = "SocialChallengeDemotionPopupView";
        
        //Additional skippable actions loading text
        public const string ActivityTextInvitingFriends = "Inviting Friends";
        public const string ActivityTextCreatingMatch = "Preparing Show Set";
        public const string ActivityTextLoadingGiftBox = "Loading Gift Box";
        public const string ActivityTextSavingTurn = "Saving Round";
        
        //ShowEndResultsType.ToString() in CreateChallengeEntryResults.cs
        public const string ShowName = "HEAD TO HEAD"; 
        
        public static readonly float SavingTurnWaitTimeBeforeMessage = 2.0f;
        
        /// <summary>
        /// Example: 3 gives "3 Turns"; the text does not change for a count of one.
        /// </summary>
        public const string ResultsPlayerTurnCount = "{0} Turns";
        public const string ResultsPlayerTurnBonus = "{0} Turn Bonus";
        public const string ResultsPlayerUpNext = "UP NEXT"; //Header above avatars
        public const string Resigned = "RESIGNED";
        public const string PrizeWonHeader = "YOUR PRIZES";
        
        //Display text for FB game called cells and active game cells
        public const string SocialChallengeGotoBonusPrefabName = "SocialChallengeGotoBonusView";
                                  
        /// <summary>
        /// Example: 2 gives "x2 REWARDS!".
        /// </summary>
        public const string RematchBonusFormattedString = "x{0} REWARDS!";
        public const string RematchDescriptionFormattedString = "Rematch {0}? You'll receive bonus rewards!";
        
        /// <summary>
        /// Shown in the history screen's empty-state message when both of its tables are empty.
        /// </summary>
        public const string NoHistoryGamesBody = "There are no history entries, please play more Head-to-Head Games!";
        
        public const int SoftLimitMaxCompletedGames = 10;
        public const int MaxSimultaneousGameCreationCount = 5;

        /// <summary>
        /// The phantom invite failure text says 24 hours on its own and does not read this value.
        /// </summary>
        public const int DaysCooldownForInvitingPhantomPlayer = 1;

        public class RematchToastStrings
        {
            public const string PlayerWon = "You beat {0}! Go again?";
            public const string PlayerLost = "{0} beat you! Try again?";
        }
        
        public class WeeklyChallenge
        {
            public const string HeaderFormatText = "WEEKLY CHALLENGE ENDS IN {0}";
        }
        
        public class DestinationSelectStrings
        {
            public const string PlayButtonOwned = "PLAY";
            public const string PlayButtonLocked = "LOCKED";
        }
        
        public class RankStrings
        {
            public const string Rank = "Rank: {0}";
            public const string RankUpCongratulationPlayerName = "{0}!";
        }

        public class PhantomGames
        {
            public const string AlreadyInvitedHeader = "INVITE FAILED";
            public const string AlreadyInvitedBody = "Sorry, one or more invites failed because you can only send one invite per person every 24 hours.";
        }
        #endregion
        
        #region Static Methods

        /// <summary>
        /// Formats the bonus with the currency formatter using the medium length and a dollar sign;
        /// the remaining arguments are passed through as they are.
        /// </summary>
        public static String GetRoundResultsRoundBonusText(int bonus)
        {
            return bonus.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 2, false, true, null);
        }

        /// <summary>
        /// Gets the commodity's singular display name, then pluralizes it for the reward quantity.
        /// The key must match "Energy" exactly to get the World Tour wording. Example: quantity 3
        /// with key "Energy" gives "Earn 3 World Tour " followed by the pluralized name; any other
        /// key leaves out "World Tour".
        /// </summary>
        public static String GetSpecialContestantText(AchievementReward reward)
        {
            int value = reward.Quantity.Value;
            
            string commodity = reward.CommodityKey;
            string commodityName = commodity.GetDisplayTextForCommodityKey(1);
            commodityName = commodityName.Pluralize(value);

            switch (commodity)
            {
                case "Energy":
                    return $"Earn {value} World Tour {commodityName}";
                default:
                    return $"Earn {value} {commodityName}";
            }
        }
        
        #endregion
    }
}
