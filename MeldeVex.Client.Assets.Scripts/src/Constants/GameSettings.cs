/*
 * Groups fixed gameplay values and UI text into nested static classes: bonus round guesses and
 * free letters, popup, win streak and gift box captions, board effect state names, pass
 * confirmations, notification keys and reward summary timing. Three helpers fill format strings
 * through string.Format. WinStreakDescription also calls the Pluralize extension from the imported
 * extensions namespace to choose the word for the count.
 */
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class GameSettings
    {
        public const string ClueIconPrefix = "clueicon_";

        public static class Bonus
        {
            public static class GotoBonusPurchasePopup
            {
                public const string Title = "BETTER LUCK NEXT TIME";
                public const string Body = "Purchase bonus round?";
            }

            public static class RetryPassPopup
            {
                public const string Title = "KEEP TRYING?";
                /// <summary>
                /// The \n\n pairs put a blank line between each line of the offer when the text is
                /// rendered.
                /// </summary>
                public const string Body = "Buy another chance!\n\n+1 Letter Guess\n\n+30 seconds to solve";
            }

            public static class RetryTimePopup
            {
                public const string Title = "KEEP TRYING?";
                public const string Body = "Buy another chance!\n\n+1 Letter Guess\n\n+30 seconds to solve";
            }

            /// <summary>
            /// A bonus round starts with three consonant guesses and one vowel guess.
            /// </summary>
            public const int InitialConsonantGuesses = 3;
            public const int InitialVowelGuesses = 1;

            /// <summary>
            /// Five consonants and one vowel, as Letter enum values, are given without spending a
            /// guess.
            /// </summary>
            public static readonly Letter[] FreeConsonants = { Letter.R, Letter.S, Letter.T, Letter.L, Letter.N };
            public static readonly Letter[] FreeVowels = { Letter.E };

            public static string GiftBoxPrizeTextFormat = "{0}!";

            /// <summary>
            /// Wraps the box name in GiftBoxPrizeTextFormat, so "Gold" gives "Gold!".
            /// </summary>
            public static string GetGiftBoxPrizeText(string boxName)
            {
                return string.Format(GiftBoxPrizeTextFormat, boxName);
            }
        }

        public static class WinStreak
        {
            public const string WinStreakDescriptionFormat = "{0} {1} IN A ROW";
            public const string WinStreakWinText = "WIN";
            public const string GiftBoxTitleFormat = "{0}!";

            /// <summary>
            /// Puts the count before the word returned by Pluralize("WIN", count). ToUpperInvariant
            /// keeps that word uppercase whatever casing Pluralize returns, and the result ends
            /// with " IN A ROW".
            /// </summary>
            public static string WinStreakDescription(int count)
            {
                return string.Format(WinStreakDescriptionFormat, count, WinStreakWinText.Pluralize(count).ToUpperInvariant());
            }
            
            /// <summary>
            /// Uses the same "{0}!" pattern as the bonus gift box text, so "Gold" again gives
            /// "Gold!".
            /// </summary>
            public static string GetGiftBoxTitle(string giftboxName)
            {
                return string.Format(GiftBoxTitleFormat, giftboxName);
            }
        }

        public static class BoardEffects
        {
            public const string SolveStateName = "Win";
            public const string LoseStateName = "Incorrect";
            public const string RoundStartStateName = "Intro";
        }

        public static class Keyboard
        {
            // Pass confirmation strings
            public const string DefaultPassConfirmationText = "Are you sure you want to pass your turn?";
            public const string BonusPassConfirmationText = "Are you sure you want to forfeit the Bonus Round?";
        }

        /// <summary>
        /// Keys for notification data. NotificationType holds "Type" and NativeNotificationType
        /// uses snake case, so the field names don't predict the key text.
        /// </summary>
        public static class NotificationSettings
        {
            public const string RecipientId = "RecipientId";
            public const string SenderId = "SenderId";
            public const string GameId = "GameId";
            public const string NotificationType = "Type";
            public const string LaunchedFromNotification = "SPLaunchedFromNotification";
            public const string NativeNotificationType = "notification_type";
            public const int NotificationCancellationThreshold = 120;
			public const string PrePromptTitleText = "REMINDERS";
			public const string PrePromptBodyText = "I can let you know when you have more tickets!";
			public const string PrePromptAcceptButtonText = "YES!";
			/// <summary>
			/// string.Format fills {0}, so 5 gives "YES! +5".
			/// </summary>
			public const string PrePromptAcceptButtonTextWithPrizes = "YES! +{0}";
        }

        public static class Prize
        {
            /// <summary>
            /// The \n splits the description onto two lines.
            /// </summary>
            public const string CraftingLetterDescriptionText = "Vanna's Showcase\nletter";
        }

        public static class ShowRewardSummary
        {
            public const float InitialAnimationWaitTime = 0.5f;
            public const float IntervalAnimationWaitTime = 1f;
            public const float EndAnimationWaitTime = 2f;

            public static class Tournament
            {
                /// <summary>
                /// The score label starts as the text "0" rather than a number.
                /// </summary>
                public const string InitScoreLabelText = "0";
                public const string BonusTagKey = "BonusTag";
                public const string BonusTagValue = "Bonus";
            }
        }
    }
}
