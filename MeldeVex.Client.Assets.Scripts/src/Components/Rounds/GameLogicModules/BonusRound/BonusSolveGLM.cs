using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound
{
    public partial class BonusSolveGLM : GameLogicModule<BonusSolveStateOptions>
    {
        #region GameLogicModule Overrides

        /// <summary>
        /// The timer is restarted only when the state options ask for it; otherwise the running
        /// timer is left alone, so re-entering this step after a hint or a failed attempt keeps the
        /// time already used.
        /// </summary>
        public override ActionTimerConfigRequest ActionTimerConfigRequest => Args != null && Args.RestartTimer
            ? ActionTimerConfigRequest.Restart(GameConfigurations.TimePerBonusRoundSolve)
            : ActionTimerConfigRequest.Ignore();

        protected override ActionPromptConfig ActionPromptConfig => ActionPromptConfig.SetText($"Solve the puzzle before time runs out!");

        protected override RoundUIManager.VisibilityState InitialUIState => new RoundUIManager.VisibilityState
        {
            ActionPromptVC = true,
            BonusLettersDisplayVC = true,
            BotTurnVC = false,
            ClueVC = true,
            PauseGameVC = true,
            RoundPlayersUiVC = true,
        };

        public override void PrepareUIForStart(Action onComplete = null)
        {
            this.PlayIntroIfNeeded(() =>
            {
                this.ShowSolveTutorialIfNeeded(() => base.PrepareUIForStart(onComplete));
            });
        }

        protected override void DidStart()
        {
            // Auto-solve skips the music, keyboard and input setup entirely and goes straight to
            // the correct-solve path, so none of the clock audio below ever starts.
            if (Args != null && Args.AutoSolve)
            {
                this.SolveCorrect();
                return;
            }

            // Both loops are stopped before the clock loop is started again, so re-entering this
            // step never stacks a second copy of the clock track on top of the first.
            AudioManager.Instance.StopMusic(AudioClipName.Tracks.BonusEntryLoop);
            AudioManager.Instance.StopMusic(AudioClipName.Tracks.BonusClockLoop);
            AudioManager.Instance.PlayMusic(AudioClipName.Tracks.BonusClockLoop, loop: true);
            PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Solve.Hint);

            this.ConfigureKeyboard();
            // Everything that follows arrives through KeyboardDidFinish; this step does nothing
            // more until the keyboard reports an end reason.
            RoundManagerAPI.KeyboardManager.BeginInput(RoundManagerAPI.BoardManager, this.KeyboardDidFinish);
        }

        #endregion

        /// <summary>
        /// Entering from the letter picks or a bought retry, the solve UI animates in before the
        /// tutorial prompt; on other entries (after a hint or a wrong guess) it is already showing.
        /// </summary>
        private void PlayIntroIfNeeded(Action onComplete)
        {
            if (Args != null && Args.PlayIntroAnimation)
            {
                RoundManagerAPI.RoundUIManager.ApplyVisibilityState(InitialUIState, onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }

        /// <summary>
        /// The prompt is marked complete only after it has been shown and dismissed, so a player
        /// who quits mid-prompt sees it again next time. In either branch onComplete runs exactly
        /// once.
        /// </summary>
        private void ShowSolveTutorialIfNeeded(Action onComplete)
        {
            if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.BonusSolveStart))
            {
                TutorialService.Instance.ShowPrompt("Tut_FirstBonusSolveStart", () =>
                {
                    TutorialService.Instance.CompletePrompt(TutorialPrompt.BonusSolveStart);
                    CoEx.SafeCall(onComplete);
                });
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }
        
        /// <summary>
        /// Rebuilt on every return to the normal input state (start, unfilled board, cleared board,
        /// wrong guess), so the hint and solve buttons always reflect the current attempt and the
        /// hints left.
        /// </summary>
        private void ConfigureKeyboard()
        {
            var round = (BonusModel)ShowService.Instance.CurrentShow.CurrentRound;
            var hintsReactivityIsEnabled = GameConfigurations.Hints.EnableHintsInBonusRound;
            // With a maximum of 1 the message reads "Only 1 hint per show!", and with 3 it reads
            // "Only 3 hints per show!".
            var howManyHintsMessage = round.AreHintsEnabled
                ? $"Only {GameConfigurations.Hints.MaxHintsPerBonusRound} {"hint".Pluralize(GameConfigurations.Hints.MaxHintsPerBonusRound, "hints")}" + " per " + "show!"
                : $"Hints are not available here!";

            // The first flag enables solving only when the attempt already holds letters. The
            // guessed letters are passed along so the keyboard can treat them as already used.
            var spec = new KeyboardSpec(
				!RoundManagerAPI.BoardManager.IsSolveAttemptEmpty(), false, false, true,
				hintsReactivityIsEnabled, round.CanUseHints, true, false, false, false, false, true,
				1, 0f,
				"Are you sure you want to forfeit the Bonus Round?", howManyHintsMessage,
				true, true, false, true,
				Letter.None, RoundManagerAPI.BoardManager.GuessedLetters().ToList());

            RoundManagerAPI.KeyboardManager.ConfigureForSpec(spec);
        }

        /// <summary>
        /// End reasons not listed here are dropped, which leaves the keyboard in whatever state it
        /// ended in.
        /// </summary>
        private void KeyboardDidFinish(KeyboardResult result)
        {
            switch (result.EndReason)
            {
                case KeyboardEndReason.HintDesired:
                    this.BeginHint();
                    break;

                case KeyboardEndReason.SolvePressed:
                    this.ExecuteAttemptSolve();
                    break;

                case KeyboardEndReason.BoardFilled:
					// The attempt is now full, so we'll make the user pass if they want to continue.
					var passSpec = new KeyboardSpec
					(
						true, true, false, false, false, false, false, false, false, false, false, true,
						1, 0.5f,
						"Are you sure you want to pass your turn?", null,
						true, false, false, true,
						Letter.None, null
					);
					RoundManagerAPI.KeyboardManager.ConfigureForSpec(passSpec);
                    break;

                case KeyboardEndReason.BoardUnfilled:
                    // The board was unfilled, so go back to our normal state.  That'll re-enable the arrow (and set its
                    // animation state).
                    this.ConfigureKeyboard();
                    break;

				case KeyboardEndReason.ClearButtonHeld:
					// The board was cleared, so go back to our normal state.  That'll disable/stop-animating the arrow,
					// and make sure we didn't leave any other buttons in a bad state.
					this.ConfigureKeyboard();
					break;

                case KeyboardEndReason.UserPassed:
                    this.PassSolveAttempt();
                    break;
            }
        }

        #region Hint Flow

        /// <summary>
        /// The cursor hide and timer pause below must stay paired with the unpause and cursor
        /// restore in the callback. Every return path from HintsHelper has to undo them.
        /// </summary>
        private void BeginHint()
        {
            if (this.IsTimerExpired == true)
            {
                // If the timer has already expired, we must ignore all input (since the request may have been queued
                // up while the timer expired).
                return;
            }

            // Before we use the hint, we will hide the cursor.  It'll either get shown again when we come back, or
            // it'll stay gone until we transition to a new GLM.
            RoundManagerAPI.BoardManager.SetCursorVisible(false);
            
            // To avoid auto-resolve of the BG solve race condition, pause the timer during hint flow.
            RoundManagerAPI.PauseTimer();

            HintsHelper.PrepareForHintUse(result =>
            {
                // On return from the HintsHelper, we need to unpause the timer.  Technically, the entire game is paused
                // anyway, so this isn't necessary, but it defends against changes in how the game is paused versus the
                // code behavior being so tightly coupled.
                RoundManagerAPI.UnpauseTimer();

                if (result.Success)
                {
                    // We've been told the buy hint was successful.  We need to tell the board manager to start select
                    // mode.  This is where it gets a little hairy - we can't do anything until the keyboard has exited.
                    // We don't care about the result of aborting the input.
                    RoundManagerAPI.KeyboardManager.AbortInput(() =>
                    {
                        // Once the keyboard input is cleanly aborted, we need to make sure we haven't expired the timer.
                        // That can happen because the purchase may have successfully returned at the last possible
                        // moment.  If we have actually expired the timer, don't do anything.  This turn is now going to
                        // automatically solve itself (so showing the hint is no longer relevant).  If and when the
                        // auto-solve succeeds, this hint attempt will be re-done in a standard solve to award stats
                        // properly (and prevent the purchase from being wasted).  If the auto-solve fails, when we get
                        // back to the standard solve GLM it'll take us right back to this hint request (same as if we'd
                        // aborted out of the purchase) and the user will get a chance to use the hint.
                        if (this.IsTimerExpired == false)
                        {
                            var hintConfig = new HintGLMConfig(result.ShownStore);
                            // Control now passes to the hint step, so nothing else in this step
                            // should run after the transition is requested.
                            TurnControllerAPI.RequestModuleTransition<BonusHintGLM, HintGLMConfig>(hintConfig);
                        }
                    });
                }
                else
                {
                    RoundManagerAPI.BoardManager.SetCursorVisible(true);
                }
            });
        }

        #endregion

        private void ExecuteAttemptSolve()
        {
            // Shared by the solve button and by timer expiry: a correct attempt sitting on the
            // board when time runs out still counts as solved.
            if (RoundManagerAPI.BoardManager.CurrentAttemptIsCorrect())
            {
                SolveCorrect();
            }
            else
            {
                this.SolveIncorrect();
            }
        }

        private void SolveCorrect()
        {
            // Input is aborted first so no further keyboard result can reach KeyboardDidFinish
            // while the solved transition is in progress.
            RoundManagerAPI.KeyboardManager.AbortInput(null);

            RoundManagerAPI.RoundUIManager.ApplyDeltaVisibilityState(new RoundUIManager.VisibilityState
            {
                RoundPlayersUiVC = false, ClueVC = false, ActionPromptVC = false, PauseGameVC = false,
            });
            
            // The attempt is recorded before Solved() is called, while the board still holds the
            // player's letters.
            TurnControllerAPI.TrackSolveAttempt(true, RoundManagerAPI.BoardManager.GetCurrentAttempt());
            TurnControllerAPI.Solved();
        }
        
        private void SolveIncorrect()
        {
            AudioManager.Instance.PlaySound(AudioClipName.Effects.BonusIncorrect);

            // The attempt is read before the letters are cleared, so the tracked attempt is the
            // player's guess.
            var attempt = RoundManagerAPI.BoardManager.GetCurrentAttempt();
            RoundManagerAPI.BoardManager.BoardClearSolveLetters(true);

            MagicMomentManager.Dispatch(MagicMomentType.BonusSolveIncorrect);
            TurnControllerAPI.TrackSolveAttempt(false, attempt);

            // A wrong guess does not end the round. The keyboard goes back to normal input and the
            // timer keeps running.
            this.ConfigureKeyboard();
        }

        private void PassSolveAttempt()
        {
            this.EndSolve(BonusRoundFailureReason.Pass);
        }

        protected override void ActionTimerExpired()
        {
            RoundManagerAPI.PlayOutOfTimeAnimation(() =>
            {
                if (RoundManagerAPI.BoardManager.CurrentAttemptIsCorrect())
                {
                    SolveCorrect();
                }
                else
                {
                    this.EndSolve(BonusRoundFailureReason.TimerExpired);
                }
            });
        }

        private void EndSolve(BonusRoundFailureReason reason)
        {
            RoundManagerAPI.KeyboardManager.AbortInput(null);
            RoundManagerAPI.StopTimer();

            AudioManager.Instance.StopMusic(AudioClipName.Tracks.BonusClockLoop);

            var effect = reason == BonusRoundFailureReason.TimerExpired
                ? AudioClipName.Effects.BonusTimeout
                : AudioClipName.Effects.BonusIncorrect;
            AudioManager.Instance.PlaySound(effect);
            
            var round = (BonusModel) ShowService.Instance.CurrentShow.CurrentRound;
            // The round ends when no retry remains, or when the player passed and a retry would
            // not allow letter selection. Any other failure moves on to the fail step so the
            // player can retry.
            var reallyEnd = !round.CanRetry ||
                            (reason == BonusRoundFailureReason.Pass &&
                             !GameConfigurations.BonusRound.RetryAllowsLetterSelect);
            if (reallyEnd)
            {
                ReallyEndSolve();
            }
            else
            {
                TurnControllerAPI.RequestModuleTransition<BonusFailGLM>();
            }
        }
        
        private void ReallyEndSolve()
        {
            // When we're done, the board should have the cursor hidden.  The round UI should also be hidden.
            RoundManagerAPI.BoardManager.SetCursorVisible(false);
            // The round UI is hidden before EndRoundPlay is called, so whatever follows starts
            // from no visible round UI.
            RoundManagerAPI.RoundUIManager.ApplyVisibilityState(RoundUIManager.VisibilityState.NoUI());
            
            RoundManagerAPI.EndRoundPlay();

            // Always switch to the loss track.  This round UI has failed.  If you trigger the failure path
            // again, you'll get the retry UI (where the music looks like it's playing twice).
            AudioManager.Instance.PlayMusic(AudioClipName.Tracks.BonusLose);
        }
    }
}
