/*
 * Declares what a turn controller offers: starting and ending a turn, switching game logic
 * modules, and recording turn events such as letter guesses, vowel purchases, solve attempts,
 * spins and hints. TurnEndReason names why a turn ended and is the argument passed to EndTurn.
 */
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers
{
    public interface ITurnControllerAPI
    {
        bool PlayerCanSpin { get; }
        bool CanShowCategoryBoost { get; }
        void Start();
        void EndTurn(TurnEndReason reason);
        void Solved();

        /// <summary>
        /// The new() constraint lets the controller create the module instance itself; the
        /// two-parameter form also hands typed args to a GameLogicModule&lt;U&gt;.
        /// </summary>
        void RequestModuleTransition<T>() where T : GameLogicModule, new();
        void RequestModuleTransition<T, U>(U args) where T : GameLogicModule<U>, new();
        bool IsBotTurn { get; }
        void ActionTimerExpired();
        bool HasDevicePlayerSpunThisTurn();
        bool HasBoughtVowelThisTurn();
        void TrackLetterGuessed(Letter letter, bool correct);
        void TrackVowelBought(Letter letter, bool correct);
        void TrackSolveAttempt(bool correct, string attempt);
        void TrackTimerExpired();
        void TrackWheelSpin(SliceType sliceType, int amount);
        void TrackHintUsed(Letter letter);
    }

    /// <summary>
    /// Provides information about why the round ended. Used primarily for Asp analytics.
    /// </summary>
    public enum TurnEndReason
    {
        None,
        IncorrectLetterGuess,
        IncorrectVowelGuess,
        IncorrectSolve,
        TimerExpired,
        OutOfMoves,
        Passed,
        Bankrupt,
        LoseATurn,
        SolvedPuzzle
    }
}
