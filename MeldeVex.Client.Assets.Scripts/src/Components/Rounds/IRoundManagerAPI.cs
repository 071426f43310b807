/*
 * Declares what round game logic calls to run a round: scores, letter and hint availability, the
 * turn timer, bonus-round steps, and board reveals with their animations. Sub-managers such as the
 * wheel, board, keyboards, select menu and buffs are exposed as properties, so callers reach them
 * through this one object. Many actions take a completion callback, so follow-up steps belong
 * inside that callback rather than after the call returns.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Select;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
    public interface IRoundManagerAPI
    {
        /// <summary>
        /// Standard EventHandler event; a subscriber that never unsubscribes stays referenced by
        /// the implementer for as long as the implementer lives.
        /// </summary>
        event EventHandler CountDownTimerAboutToRunOut;
        RoundUIManager RoundUIManager { get; }
        MeldeVex.Common.Models.Game.Wheel RoundWheel { get; }

        bool IsBoardFull();
        bool ShouldAutoEndAfterSpin { get; }
        bool AllowPassOnKeyboard { get; }
        LetterRevealComboManager LetterRevealComboManager { get; }
        bool NeedShowHintsTrialTutorial { get; }
        bool IsBotTurn { get; }
        /// <summary>
        /// Settable, so callers can both read and change the pause state here; the timer has its
        /// own separate PauseTimer and UnpauseTimer calls.
        /// </summary>
        bool IsPaused { get; set; }
        bool CanShowCategoryBoost { get; }
        /// <summary>
        /// Nullable, so callers must handle the case where no count is supplied rather than
        /// treating it as zero.
        /// </summary>
        int? RemainingCategoryBoostCount { get; }
        ShowCameraTransitionAgent CameraTransitionAgent { get; }
        KeyboardManager KeyboardManager { get; }
        /// <summary>
        /// These three flags are settable, so game logic can record that a no-more-vowels or
        /// no-more-consonants notice was already given and check it later.
        /// </summary>
        bool HasShownNoMoreVowels { get; set; }
        bool HasSaidNoMoreVowels { get; set; }
        bool HasSaidNoMoreConsonants { get; set; }
        /// <summary>
        /// ModelBase has a setter, so the round's model can be replaced through this interface.
        /// </summary>
        StandardRoundModelBase ModelBase { get; set; }
        BotRoundModel CurrentBotModel { get; }
        CurrencySymbolType MoneyFormatSymbol { get; }

        /// <summary>
        /// Scores can be set by player index here, or for the current player through
        /// AddScoreToCurrentPlayer, which adds to the score, and SetCurrentPlayerScore, which
        /// overwrites it.
        /// </summary>
        void SetPlayerScore(int playerIndex, int score);
        int GetScoreOfCurrentPlayer();
        void AddScoreToCurrentPlayer(int amount);
        void SetCurrentPlayerScore(int amount);
        void PlayNoMoreVowelsEffect();
        SelectMenuManager SelectMenuManager { get; }
        WheelManager WheelManager { get; }
        RoundBuffsManager BuffsManager { get; }
        BoardManager BoardManager { get; }
        void EndRoundPlay();
        void AnimateEndOfTurn(Action onComplete);
        /// <summary>
        /// Both parameters are optional; a bare call passes a null message and RoundPrizeType.None.
        /// </summary>
        void SetActionPromptMessage(string message = null, RoundPrizeType prizeType = RoundPrizeType.None);
        DesiredWheelSpinResult GetDesiredSpinResult(int initialSliceIndex);

        int GetSurpriseWedgeReplacementWeight(SurpriseWedgeReplacement replacement);
        void TrackLocalPlayerLandedOnSlice(Slice slice);
        bool AreThereConsonantsLeft();
        bool AreThereVowelsLeft();
        bool AreHintUsesLeft();
        bool AreHintUsesLeftInRound();
        bool AreConsonantsAvailable();
        bool IsTutorial();
        void ShowHintsTrialTutorialPrompt(Action onComplete = null);
        void ShowEditPlayerNameTutorialPrompt(Action onComplete = null);
        /// <summary>
        /// onComplete receives a bool and the tile-selection arguments; AbortHintTileSelect is the
        /// matching call that cancels a selection in progress.
        /// </summary>
        void StartHintTileSelect(bool fromPurchase, int reward, Action<bool, BoardTileSelectedArgs> onComplete);
        void AbortHintTileSelect();

        VowelKeyboardManager VowelKeyboardManager { get; }

        /// <summary>
        /// Executes a bankrupt on the device player
        /// </summary>
        void ExecuteBankrupt();

        void BotIsSolving(int? solverID);
        void PlayOutOfTimeAnimation(Action onComplete);

        /// <summary>
        /// Starts the timer with the given length
        /// </summary>
        /// <param name="length">Length in seconds. Duh!</param>
        void StartTimer(float length);

        /// <summary>
        /// Stops the timer if it's running
        /// </summary>
        void StopTimer();

        /// <summary>
        /// Pauses the timer if it's running
        /// </summary>
        void PauseTimer();

        /// <summary>
        /// Unpauses the timer if it's running
        /// </summary>
        void UnpauseTimer();

        /// <summary>
        /// See if the guessed letter is contained in either the bonus, vowel, or extraBonus list
        /// </summary>
        /// <param name="letter"></param>
        /// <returns>
        /// 1. If 1 return if its a standard vowel, extra bonus (aka "E") or bonus vowel (in that order)
        /// 2. if 2 then guessed bonus letter
        /// 0. no match
        /// </returns>
        int CheckForLetterOrVowel(Letter letter);
        void PlaySolveFailedMoment(Action onComplete);

        /// <summary>
        /// Returns a SkippableCoroutine so the caller can skip the reveal; completionHandler
        /// receives a bool result.
        /// </summary>
        SkippableCoroutine RevealGuessedLetters(Letter letter, int count, int moneyValue, RoundPrizeType prizeType, Slice slice, Action<bool> completionHandler);
        /// <summary>
        /// isExtra defaults to false in both AddBonusConsonant and AddBonusVowel, so callers pass
        /// true only for the extra letter.
        /// </summary>
        void AddBonusConsonant(Letter letter, bool isExtra = false);
        void AddBonusVowel(Letter letter, bool isExtra = false);
        /// <summary>
        /// completionHandler is optional here and in RevealFreeBonusLetters, so callers may omit
        /// it.
        /// </summary>
        void RevealBonusLetters(IEnumerable<Letter> letters, bool free, Action<bool> completionHandler = null);
        void AttemptBonusRetryPurchase(Action<bool> onComplete);
        void PlaySolveMomentAnimation(Action onComplete);
        void RevealFreeBonusLetters(Action<bool> onComplete = null);
        void TrackIncorrectSolveAttempt();
        int GetBonusRetryCount();
        void FailBonusRound();
    }
}
