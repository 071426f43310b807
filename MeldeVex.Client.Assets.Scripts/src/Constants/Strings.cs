namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class Strings
    {
        public const string OpponentPending = "OPPONENT WAITING";
        public const string HeaderDefault = "BACK";
        #region Action Prompts

        #region TossUp

        /// <summary>
        /// Each action prompt is shown in the label while the module for that prompt is active.
        /// </summary>
        public const string ActionPromptTossUpSelect = "Solve the puzzle before your opponents!";
        public const string ActionPromptTossUpSolve = "Solve the puzzle";

        #endregion

        #region Standard

        public const string ActionPromptStandardVowel = "Buy a vowel";
        public const string ActionPromptStandardSolve = "Solve the puzzle";
        public const string ActionPromptStandardPass = "Pass to your opponents";
        public const string ActionPromptStandardSpin = "Spin the wheel";

        /// <summary>
        /// {0} is the preposition and {1} is article (eg: "Guess a letter for [2X]" "Guess a letter for [a 2X]")
        /// </summary>
        public const string ActionPromptStandardLetterFormat = "Guess a letter for {0}{1}";
        /// <summary>
        /// {0} is the preposition and {1} is article plus formatting in order to accommodate the sticker below: {2} (eg: "Guess a letter [for a 2X] [and a       ]" "[Guess a letter for the 2X and a       ]")
        /// </summary>
        public const string ActionPromptStandardLetterPrizeStickerFormat = "Guess a letter for {0}{1} and a          ";
        /// <summary>
        /// {0} is the preposition and {1} is article plus formatting in order to accommodate the sticker below: {2} (eg: "Guess a letter [for a 500 points] [and a       ]" "[Guess a letter for a 200 points and a       ]")
        /// </summary>
        public const string ActionPromptStandardPrizeWedgeFormat = "Guess a letter for {0}{1} and a          ";
        
        /// <summary>
        /// An empty prompt leaves no text on the label while choosing an action.
        /// </summary>
        public const string ActionPromptStandardSelect = "";
        /// <summary>
        /// {0}{1} is the reward amount together with its symbol.
        /// </summary>
        public const string ActionPromptStandardHintTileSelect = "Tap the tile you want to reveal! Consonants earn you {0}{1}, vowels are free.";

        /// <summary>
        /// Starts with a newline so the remaining boost count goes on a separate line.
        /// </summary>
        public const string ActionPromptStandardCategoryBoostLeftFormat = "\n{0} {1} {2}";

        #endregion

        #region FreePlay

        public const string ActionPromptFreePlayLetterFormat = "Pick a letter! Consonants earn you {0}{1}, vowels are free.";

        #endregion

        #region Multiplier

        public const string ActionPromptMultiplierLetter = "Guess correctly to multiply your balance";

        #endregion

        #region Bonus

        public const string ActionPromptBonusRSTLNE = "Revealing RSTLNE";
        public const string ActionPromptBonusConsonants = "Choose three consonants";
        public const string ActionPromptBonusVowel = "Choose one vowel";
        public const string ActionPromptBonusSolve = "Solve the puzzle before time runs out!";
        public const string ActionPromptBonusConsonantRetry = "Choose an extra letter";
        public const string ActionPromptBonusHintTileSelect = "Tap the tile you want to reveal";

        #endregion
        #region FreeSpin
        public const string ActionPromptFreeSpin = "Now, Take a Free Spin!";
        #endregion
        #endregion Action Prompts

        /// <summary>
        /// {0} is the number of extra seconds.
        /// </summary>
        public const string BonusRoundRetryText = "Get another {0} seconds and try again?";
        public const string BonusRoundRetryWithExtraGuessText = "Guess another letter and try again?";

        #region Round Summary

        public const string StandardRoundSummaryTitle = "PUZZLE RESULT";
        public const string TutorialRoundSummaryTitle = "TUTORIAL RESULT";
        public const string ShowSummaryTitle = "SHOW SUMMARY";
        /// <summary>
        /// {0} is the name of the next round.
        /// </summary>
        public const string RoundSummaryUpNext = "{0} NEXT";

        #endregion Round Summary

        #region Show Summary

        public const string WorldTourShowSummaryType = "WORLD TOUR";
        public const string WorldTourShowSummaryTitle = "FINAL RESULTS";
        public const string WorldTourShowSummaryButtonLabel = "CONTINUE";

        #endregion

        #region Round Summary

        public const string PuzzleRoundSummaryType = "Puzzle Round";
        public const string BonusRoundSummaryType = "Bonus Round";

        #endregion Round Summary

        #region Social Challenge

        /// <summary>
        /// Show header text above First Round's scores.
        /// </summary>
        public const string SocialChallengesFirstRoundName = "FIRST ROUND";

        /// <summary>
        /// Show header text above Second Round's scores.
        /// </summary>
        public const string SocialChallengesSecondRoundName = "SECOND ROUND";

        #endregion Social Challenge

        #region Facebook error messages

        public const string FacebookNobodyInvitedHeader = "INVITE FAILED";
        public const string FacebookNobodyInvitedBody = "Request wasn't sent";

        #endregion

        #region DateTime Timers

        /// <summary>
        /// Capitalized and lowercase forms are both kept so either casing can be picked.
        /// </summary>
        public const string DateTimeTimerDay = "Day";
        public const string DateTimeTimerDays = "Days";
        public const string DateTimeTimerDayLowercase = "day";
        public const string DateTimeTimerDaysLowercase = "days";
        public const string DateTimeTimerWeek = "Week";
        public const string DateTimeTimerWeeks = "Weeks";
        public const string DateTimeTimerWeekLowercase = "week";
        public const string DateTimeTimerWeeksLowercase = "weeks";

        #endregion

        /// <summary>
        /// {0} is the price.
        /// </summary>
        public const string PurchaseButtonReplayShow = "REPLAY SHOW {0}";
    }
}
