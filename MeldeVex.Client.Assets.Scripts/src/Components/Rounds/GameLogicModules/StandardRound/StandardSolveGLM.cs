/*
 * Runs the player's attempt to solve the puzzle by typing letters onto the board with the
 * on-screen keyboard. DidStart builds a solving keyboard spec, clears earlier solve letters and
 * starts input, routing every keyboard ending to KeyboardDidFinish. Those endings either
 * reconfigure the keyboard as the board fills or empties, submit the attempt, pass, or start a
 * hint. A submission (also made when the timer expires) checks and records the attempt. A correct
 * attempt is reported as solved; a wrong one plays the failed moment and then ends the turn.
 * StandardSolveGLMArgs carries two optional flags: one for an immediate debug solve and one to
 * leave the action timer running.
 */
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using TorneVik;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound
{
    /// <summary>
    /// Both flags default to false and can be set only through the constructor.
    /// </summary>
    public class StandardSolveGLMArgs
    {
        public StandardSolveGLMArgs(
            bool debugSolve = false, 
            bool ignoreActionTimer = false)
        {
            DebugSolve = debugSolve;
            IgnoreActionTimer = ignoreActionTimer;
        }

        public bool DebugSolve { get; private set; }
        public bool IgnoreActionTimer { get; private set; }
    }

    public class StandardSolveGLM : GameLogicModule<StandardSolveGLMArgs>
    {
        protected override RoundUIManager.VisibilityState InitialUIState
        {
            get
            {
                return RoundUIManager.VisibilityState.SelectMenu();
            }
        }

        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                return Rounds.GameLogicModules.ActionPromptConfig.SetText("Solve the puzzle");
            }
        }

        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get
            {
                // With IgnoreActionTimer the current timer keeps running. Otherwise it restarts
                // from the general action time plus any buff bonus.
                if (Args != null && Args.IgnoreActionTimer) return ActionTimerConfigRequest.Ignore();

                var time = GameConfigurations.TimePerActionGeneral;
                time = RoundManagerAPI.BuffsManager.ApplyTurnTimeBonus(time);

                return ActionTimerConfigRequest.Restart(time);
            }
        }

        protected override void DidStart()
        {
            // Vowels are typeable only while some remain unrevealed. The hint flag reflects the
            // overall remaining uses.
            var spec = KeyboardSpecExtensions.KeyboardSpecForWorldTourShow(
                RoundManagerAPI.BoardManager,
                solving: true,
                allowVowels: RoundManagerAPI.AreThereVowelsLeft(),
                hintsAvailable: RoundManagerAPI.AreHintUsesLeft(),
                isTutorial: RoundManagerAPI.IsTutorial(),
                allowPassing: RoundManagerAPI.AllowPassOnKeyboard);
            ShowKeyboard(spec);

            // A debug solve runs after the keyboard is shown and immediately records a correct
            // attempt.
            if (Args != null && Args.DebugSolve) DebugSolve();

            PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Solve.Hint);
        }

        /// <summary>
        /// Virtual so subclasses can present input differently. Previous solve letters are cleared
        /// before input begins, so each attempt starts from an empty entry.
        /// </summary>
        protected virtual void ShowKeyboard(KeyboardSpec spec)
        {
            RoundManagerAPI.BoardManager.BoardClearSolveLetters(true);
            RoundManagerAPI.KeyboardManager.ConfigureForSpec(spec);
            RoundManagerAPI.KeyboardManager.BeginInput(RoundManagerAPI.BoardManager, KeyboardDidFinish);
        }

        protected override void ActionTimerExpired()
        {
            // Expiry submits whatever is on the board instead of simply ending the turn.
            SubmitSolveAttempt();
        }

        /// <summary>
        /// A full board switches the flags that take boardFull and its negation. The two
        /// hint-related flags are on only when hints are enabled for solving, this is not the
        /// tutorial, and the board is not full. For example, once the board is full both hint flags
        /// are false. The already-guessed letters are passed last.
        /// </summary>
        private void ReconfigureKeyboard(bool boardFull)
        {
            var hintsVisible = GameConfigurations.Hints.EnableHintsInStandardSolve && !RoundManagerAPI.IsTutorial();
            var spec = new KeyboardSpec(
                true,
                boardFull,
                !boardFull,
                hintsVisible && !boardFull,
                hintsVisible && !boardFull,
                RoundManagerAPI.AreHintUsesLeft(),
                false,
                false,
                false,
                false,
                false,
                true,
                1,
                0f,
                "Are you sure you want to pass your turn?",
                null,
                true,
                true,
                false,
                true,
                Letter.None,
                RoundManagerAPI.BoardManager.GuessedLetters().ToList());
            RoundManagerAPI.KeyboardManager.ConfigureForSpec(spec);
        }

        private void KeyboardDidFinish(KeyboardResult result)
        {
            Log("KeyboardDidFinish: " + result.EndReason);

            // Holding the clear button is treated like an unfilled board. Any other end reason is
            // ignored.
            switch (result.EndReason)
            {
                case KeyboardEndReason.BoardFilled: ReconfigureKeyboard(boardFull: true); break;
                case KeyboardEndReason.BoardUnfilled: ReconfigureKeyboard(boardFull: false); break;
                case KeyboardEndReason.ClearButtonHeld: ReconfigureKeyboard(boardFull: false); break;
                case KeyboardEndReason.SolvePressed: SubmitSolveAttempt(); break;
                case KeyboardEndReason.UserPassed: SolvePassed(); break;
                case KeyboardEndReason.HintDesired: BeginHint(); break;
            }
        }

        private void SubmitSolveAttempt()
        {
            // The timer and input are stopped before the attempt is read, so the board no longer
            // changes while it is checked and recorded.
            RoundManagerAPI.StopTimer();
            RoundManagerAPI.KeyboardManager.AbortInput();
            RoundManagerAPI.BoardManager.SetCursorIndex();
            var solved = RoundManagerAPI.BoardManager.CurrentAttemptIsCorrect();
            string attempt = RoundManagerAPI.BoardManager.GetCurrentAttempt();
            TurnControllerAPI.TrackSolveAttempt(solved, attempt);
            if (solved)
            {
                SolveSuccess();
                return;
            }
            SolveFailed();
        }

        private void SolveSuccess()
        {
            AudioManager.Instance.PlaySound(AudioClipName.Effects.StandardGuessSolve, false);
            PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.StandardRound.Win);
            TurnControllerAPI.Solved();
        }

        private void SolveFailed()
        {
            PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Solve.Incorrect);
            // Clearing the board and ending the turn wait until the failed moment finishes.
            RoundManagerAPI.PlaySolveFailedMoment(() =>
            {
                RoundManagerAPI.BoardManager.BoardClearSolveLetters(false);
                RoundManagerAPI.BoardManager.SetCursorIndex();
                TurnControllerAPI.EndTurn(TurnEndReason.IncorrectSolve);
            });
        }

        /// <summary>
        /// Passing records the current text as a failed attempt and ends the turn with the same
        /// reason as a wrong solve, but skips the failed moment.
        /// </summary>
        private void SolvePassed()
        {
            RoundManagerAPI.KeyboardManager.AbortInput();
            string attempt = RoundManagerAPI.BoardManager.GetCurrentAttempt();
            TurnControllerAPI.TrackSolveAttempt(false, attempt);
            RoundManagerAPI.StopTimer();
            RoundManagerAPI.BoardManager.BoardClearSolveLetters(false);
            RoundManagerAPI.BoardManager.SetCursorIndex();
            TurnControllerAPI.EndTurn(TurnEndReason.IncorrectSolve);
        }

        /// <summary>
        /// Each manager is null-checked before cleanup. The recorded attempt is the trimmed answer,
        /// so the debug solve always counts as correct.
        /// </summary>
        private void DebugSolve()
        {
            if (RoundManagerAPI.SelectMenuManager != null) RoundManagerAPI.SelectMenuManager.Cleanup();
            if (RoundManagerAPI.KeyboardManager != null) RoundManagerAPI.KeyboardManager.Cleanup();
            if (RoundManagerAPI.BoardManager != null) RoundManagerAPI.BoardManager.SetCursorVisible(false);
            RoundManagerAPI.StopTimer();
            TurnControllerAPI.TrackSolveAttempt(true, RoundManagerAPI.BoardManager.TrimmedAnswer());
            SolveSuccess();
        }

        /// <summary>
        /// Ignored once the timer has expired. The cursor is hidden during preparation and shown
        /// again if preparation fails. On success the letters are cleared and input aborted, and
        /// the transition happens in the abort callback. The timer is rechecked there because it
        /// may expire in the meantime.
        /// </summary>
        private void BeginHint()
        {
            if (IsTimerExpired) return;

            RoundManagerAPI.BoardManager.SetCursorVisible(false);

            RoundManagerAPI.PauseTimer();
            HintsHelper.PrepareForHintUse(result =>
            {
                RoundManagerAPI.UnpauseTimer();
                if (result.Success)
                {
                    RoundManagerAPI.BoardManager.BoardClearSolveLetters(false);
                    RoundManagerAPI.KeyboardManager.AbortInput(() =>
                    {
                        if (!IsTimerExpired)
                        {
                            var config = new HintGLMConfig(result.ShownStore);
                            TurnControllerAPI.RequestModuleTransition<StandardHintGLM, HintGLMConfig>(config);
                        }
                    });
                }
                else
                {
                    RoundManagerAPI.BoardManager.SetCursorVisible(true);
                }
            });
        }
    }
}
