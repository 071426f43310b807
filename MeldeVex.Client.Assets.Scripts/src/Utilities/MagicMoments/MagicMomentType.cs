namespace MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments {
  /// <summary>
  /// Triggers for gameplay moments. The numbers are grouped in ranges: state starts below 1000,
  /// state results from 1000, round, turn and wheel events from 2000, win streak events from 3000,
  /// and timed animation cues from 10000. Values are explicit so they stay stable; 6 is not used.
  /// </summary>
  public enum MagicMomentType {
    None = 0,

    // Triggered when the Select state begins, in which the player is able to choose
    // between Solve, Spin, Vowel, etc.
    StateStart_Select = 1,

    // Triggered when the Wheel state begins, just after the player selects Spin.
    StateStart_Wheel = 2,

    // Triggered when the LetterSelect state begins, after the wheel has been spun and
    // the player is giving a letter.
    StateStart_LetterSelect = 3,

    // Triggered when the VowelSelect state begins, after the player has chosen the
    // Vowel option.
    StateStart_VowelSelect = 4,

    // Triggered when the Solve state begins, after the player clicks the Solve button.
    StateStart_Solve = 5,

    // Triggered when the UI should be hidden
    StateStart_HideUI = 7,

    // Triggered when the BonusLetterSelect state begins, after the player
    // revealed their letter.
    StateStart_BonusLetterSelect = 8,

    // Triggered when the player picks a vowel during the bonus round.
    StateStart_BonusVowelSelect = 9,

    // Triggered when the player is about to reveal their letter-combo.
    StateStart_LetterComboReveal = 10,

    // Triggered when the player is about to reveal their vowel-combo.
    StateStart_VowelComboReveal = 11,

    // Triggered when the player is about to reveal their final letter- and vowel-combo.
    StateStart_BonusPlayerLetterComboReveal = 12,

    // Triggered when the player needs is waiting for the bot to solve.
    StateStart_BotSolving = 13,

    // Triggered when the player needs with the Hint-Tile game.
    StateStart_HintTileSelect = 14,

    // Triggered when a player is given a strike.
    StateStart_GiveStrike = 100,

    // Triggered when a player is prompted to take a turn against an inactive player.
    StateStart_PromptBuyTries = 101,

    // Triggered when the client is waiting on the server response.
    StateStart_WaitingOnServer = 200,

    // Triggered when the player picked solve in Select state.
    StateResult_SolveSelected = 1001,

    // Triggered when the player picked spin in Select state.
    StateResult_SpinSelected = 1002,

    // Triggered when the player picked vowel in Select state.
    StateResult_VowelSelected = 1003,

    // Triggered when the player solved a puzzle.
    StateResult_SolveSuccess = 1004,

    // Triggered when the player failed to solve a puzzle.
    StateResult_SolveFail = 1005,

    // Triggered when the player guessed a puzzle consonant, correct or incorrect.
    StateResult_ConsonantGuessed = 1006,

    // Triggered when the player hit Bankrupt space.
    StateResult_Bankrupt = 1007,

    // Triggered when the player spins on a BANKRUPT or LOSE A TURN space.
    StateResult_LoseATurn = 1008,

    // Triggered when the player runs out of time and is not going to get a chance to
    // do anything.
    StateResult_TimeExpired = 1009,

    // Triggered when the player passes their turn in Solo mode.
    StateResult_PassSelected = 1010,

    // Triggered when the player starts a new spin after taking a vowel/solution
    // incorrectly.
    StateResult_BackToSelect = 1011,

    // Triggered when the player receives a prize.
    StateResult_ShowPrize = 1012,

    // Triggered when a letter reveal is successful.
    StateResult_ComboRevealSuccess = 1013,

    // Triggered when a letter reveal is unsuccessful.
    StateResult_ComboRevealFail = 1014,

    // Triggered when the bot successfully solves a puzzle.
    StateResult_BotSolveSuccess = 1015,

    // Triggered when the bot BOTCHES a puzzle.
    StateResult_BotSolveFail = 1016,

    // Triggered when the player selects the Hint in Select state.
    StateResult_HintSelected = 1017,

    // Triggered when the player picked Cancel wile waiting for an option to resume.
    StateResult_CancelPurchaseTries = 1100,

    /// <summary>
    /// Round lifecycle events. Each group of events leaves gaps in its numbering, so new entries
    /// can be added next to their group.
    /// </summary>
    RoundStart = 2001,
    RoundEnd = 2026,
    RoundWin = 2027,
    RoundLoss = 2028,
    RoundCleanup = 2029,

    /// <summary>
    /// Raised when a turn ends.
    /// </summary>
    TurnEnd = 2052,

    /// <summary>
    /// Wheel spin events, each with a quick-spin variant.
    /// </summary>
    WheelSpun = 2076,
    WheelStopped = 2077,
    WheelQuickSpun = 2078,
    WheelQuickStopped = 2079,

    // Triggered when the player makes a mistake during Speed Round in World Tour.
    BonusSolveIncorrect = 2101,

    /// <summary>
    /// Win streak progress: the current segment filled, all segments filled, or the streak lost.
    /// </summary>
    CurrentWinStreakProgressFilled = 3001,
    AllWinStreakProgressFilled = 3002,
    WinStreakProgressLost = 3003,

    // Solve Fail
    Tim_SolveFailMomentStart = 10001,

    /// Camera outro after 4th solve fail
    Tim_CameraOutroAnimComplete = 10002,

    /// dollar intro reward
    Tim_DollarRewardIntroAnimComplete = 10003,

    /// dollar background intro reward
    Tim_DollarRewardBGIntroAnimComplete = 10004,

    /// H2H Coin Intro reward
    Tim_H2HCoinRewardIntroAnimComplete = 10005,
  }
}
