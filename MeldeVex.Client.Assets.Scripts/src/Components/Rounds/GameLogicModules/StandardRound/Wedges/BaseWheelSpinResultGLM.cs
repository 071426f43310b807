/*
 * Runs the player's turn after the wheel stops on a slice: it shows the landing animation and
 * audio, then opens the letter keyboard, scores the guessed consonant and decides how the turn
 * continues. Args carries the spin result, and most steps read it: FinalSlice supplies the amount
 * and buff flag, OriginalSlice and ReplacementSlice choose the audio and animation. Control passes
 * through callbacks, from PrepareUIForStart to DidStart, then to the keyboard, KeyboardDidFinish,
 * ApplyLetterGuess, RevealGuessedLetters and PostLetterReveal. The wedge subclasses change the
 * outcome by overriding the virtual steps, for example scoring, audio, prize type or what follows
 * a reveal.
 */
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using System;
    using Common.Enums;
    using Common.Models.Game;
    using Configuration;
    using Enums.Round;
    using Extensions.CymetecExtensions;
    using Hints;
    using Keyboard;
    using Pat;
    using Services.Tutorial;
    using TorneVik.Common;
    using Wheel;

    public class BaseWheelSpinResultGLM : GameLogicModule<WheelSpinResult>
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
                string currencySign = RoundManagerAPI.MoneyFormatSymbol.GetStringForCurrencySymbol();
                var finalSlice = Args.FinalSlice;
                // When the final slice has a prize buff, a second format string is used; both take
                // the currency sign and FinalSlice.TotalAmount, so sign S and amount 500 give
                // "Guess a letter for S500".
                string format = HasPrizeBuff ? "Guess a letter for {0}{1} and a          " : "Guess a letter for {0}{1}";
                string text = string.Format(format, currencySign, finalSlice.TotalAmount);
                RoundPrizeType prizeType = PrizeType;
                return ActionPromptConfig.SetText(text, prizeType);
            }
        }

        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get
            {
                // When Args is set and asks to ignore the timer, the timer is left alone;
                // otherwise it restarts at the general per-action time after the buffs manager
                // adds any turn-time bonus.
                if (Args != null && Args.IgnoreActionTimer)
                {
                    return ActionTimerConfigRequest.Ignore();
                }

                var requestedTimerDuration = RoundManagerAPI.BuffsManager.ApplyTurnTimeBonus(GameConfigurations.TimePerActionGeneral);
                return ActionTimerConfigRequest.Restart(requestedTimerDuration);
            }
        }
        protected bool HasPrizeBuff
        {
            get
            {
                return Args.FinalSlice.HasPrizeBuff;
            }
        }

        /// <summary>
        /// Defaults to None; subclasses override it, and the value goes both to the action prompt
        /// and to RevealGuessedLetters.
        /// </summary>
        protected virtual RoundPrizeType PrizeType
        {
            get
            {
                return RoundPrizeType.None;
            }
        }

        /// <summary>
        /// Despite the name, this is just FinalSlice.TotalAmount, the same figure the base prompt
        /// shows.
        /// </summary>
        protected int MoneyAmountWithBuff
        {
            get
            {
                return Args.FinalSlice.TotalAmount;
            }
        }

        public override void PrepareUIForStart(Action onComplete = null)
        {
            // Animated landing path: the UI is hidden and the timer stopped first, so the player
            // can't act or run out of time while the slice animates.
            if (Args.ShowAnimatedSlice)
            {
                RoundManagerAPI.RoundUIManager.ApplyVisibilityState(RoundUIManager.VisibilityState.NoUI());
                ApplyActionTimerConfigRequest(ActionTimerConfigRequest.Stop());

                if (Args.IsSurpriseSlice)
                {
                    PlaySurpriseWedgeAudio();
                }
                else
                {
                    PlayWedgeAudio();
                }
                
                var shouldAnimate = Args.OriginalSlice.ShouldAnimateWedge();
                var isSpecialWedge = Args.OriginalSlice.IsSpecialWedge();
                // The first callback resumes the normal start only after the animation ends; the
                // second callback plays the wedge audio, which prefers the replacement slice.
                RoundManagerAPI.WheelManager.AnimateLandedOnSlice(Args, shouldAnimate, isSpecialWedge, () =>
                {
                    base.PrepareUIForStart(onComplete);
                },
                () =>
                {
                    PlayWedgeAudio();
                });
            }
            else
            {
                // With no animation, the start continues at once with the module's initial UI
                // state.
                base.PrepareUIForStart(onComplete);
            }
        }

        protected override void DidStart()
        {
            WheelLandedOnSliceHandler(Args);
        }

        protected void PlayPatAudio(PatAudioClip patClip)
        {
            Singleton<PatAudioManager>.Instance.PlayAudio(patClip);
        }
        
        private void PlaySurpriseWedgeAudio()
        {
            Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.Wedge.Special.Surprise);
            Args.OriginalSlice.PlaySliceAudio();
        }

        protected virtual void PlayWedgeAudio()
        {
            // A replacement slice, when there is one, takes precedence over the slice the wheel
            // physically hit.
            var audioSlice = Args.ReplacementSlice ?? Args.OriginalSlice;
            audioSlice.PlaySliceAudio();
        }

        /// <summary>
        /// Hook called on start; the base goes straight to input, while LoseATurnWedgeGLM overrides
        /// it to end the turn instead.
        /// </summary>
        protected virtual void WheelLandedOnSliceHandler(WheelSpinResult spinResult)
        {
            SliceAnimationFinished();
        }

        private void SliceAnimationFinished()
        {
            ShowUserInput();
        }

        protected virtual void ShowUserInput()
        {
            // With no consonants left there is nothing to buy, so the turn goes back to the select
            // menu without showing the keyboard.
            if (!RoundManagerAPI.AreThereConsonantsLeft())
            {
                TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM>();
            }
            else
            {
                ShowKeyboardForLetterSelect();
            }
        }

        protected virtual void ShowKeyboardForLetterSelect()
        {
            // A keyboard spec from the tutorial service wins; the standard spec is built only when
            // it returns null.
            var spec = Singleton<TutorialService>.Instance.DesiredKeyboardSpec(RoundManagerAPI.BoardManager, false) 
                       ?? KeyboardSpecExtensions.KeyboardSpecForWorldTourShow(RoundManagerAPI.BoardManager, false, false, RoundManagerAPI.AreHintUsesLeft(), RoundManagerAPI.IsTutorial(), RoundManagerAPI.AllowPassOnKeyboard);

            ShowKeyboard(spec);
        }

        protected virtual void ShowKeyboard(KeyboardSpec spec)
        {
            RoundManagerAPI.KeyboardManager.ConfigureForSpec(spec);
            RoundManagerAPI.KeyboardManager.BeginInput(RoundManagerAPI.BoardManager, KeyboardDidFinish);
        }

        protected virtual void KeyboardDidFinish(KeyboardResult result)
        {
            // Reasons other than these three cases fall through with no action.
            switch (result.EndReason)
            {
                // The timer is stopped and input aborted before the guess is applied, so expiry
                // can't fire while letters are revealed.
                case KeyboardEndReason.MaxInputReceived:
                    RoundManagerAPI.StopTimer();
                    RoundManagerAPI.KeyboardManager.AbortInput();
                    ApplyLetterGuess(result.LastKeyPressed);
                    break;
                case KeyboardEndReason.UserPassed:
                    RoundManagerAPI.StopTimer();
                    RoundManagerAPI.KeyboardManager.AbortInput();
                    // A pass counts as zero letters revealed and not solved, so in the base flow
                    // it ends the turn as IncorrectLetterGuess.
                    PostLetterReveal(0, false);
                    break;
                case KeyboardEndReason.HintDesired:
                    BeginHint();
                    break;
            }
        }

        protected virtual void ApplyLetterGuess(Letter letter)
        {
            int countRevealed = RoundManagerAPI.BoardManager.GetLetterCount(letter);
            ApplyLetterGuess(letter, countRevealed);
        }

        protected virtual int GetScoreForLetterGuessOnSlice(Slice slice, Letter letter, int letterCount)
        {
            // Slice amount times occurrences, e.g. 300 with 2 matches scores 600; a letter not on
            // the board scores 0.
            return slice.TotalAmount * letterCount;
        }

        protected virtual int GetScoreForLetterGuess(Letter letter, int letterCount)
        {
            return GetScoreForLetterGuessOnSlice(Args.FinalSlice, letter, letterCount);
        }

        protected virtual void ApplyLetterGuess(Letter letter, int countRevealed)
        {
            var score = GetScoreForLetterGuess(letter, countRevealed);

            Singleton<TutorialService>.Instance.EventOccurred(countRevealed > 0 ? MeldeVex.Common.Models.Tutorial.TutorialEvent.CorrectLetterGuess : MeldeVex.Common.Models.Tutorial.TutorialEvent.IncorrectLetterGuess);
            TurnControllerAPI.TrackLetterGuessed(letter, countRevealed > 0);
            RoundManagerAPI.SetActionPromptMessage();
            // The reveal reports through the callback whether the puzzle is now solved, and that
            // result picks the next step.
            RoundManagerAPI.RevealGuessedLetters(letter, countRevealed, score, PrizeType, Args.FinalSlice, solved =>
            {
                PostLetterReveal(countRevealed, solved);
            });
        }

        protected virtual void PostLetterReveal(int countRevealed, bool solved)
        {
            if (solved)
            {
                TurnControllerAPI.Solved();
            }
            else
            {
                if (countRevealed > 0)
                {
                    // A correct guess keeps the turn unless the round auto-ends after each spin,
                    // in which case the turn ends as Passed.
                    if (RoundManagerAPI.ShouldAutoEndAfterSpin)
                    {
                        TurnControllerAPI.EndTurn(TurnControllers.TurnEndReason.Passed);
                    }
                    else
                    {
                        TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM>();
                    }
                }
                else
                {
                    TurnControllerAPI.EndTurn(TurnControllers.TurnEndReason.IncorrectLetterGuess);
                }
            }
        }

        protected override void ActionTimerExpired()
        {
            // The keyboard manager is checked for null before the base expiry handling runs.
            if (RoundManagerAPI.KeyboardManager != null)
            {
                RoundManagerAPI.KeyboardManager.AbortInput();
            }

            base.ActionTimerExpired();
        }

        private void BeginHint()
        {
            // A hint can't start once the timer has expired.
            if (IsTimerExpired)
            {
                return;
            }

            // Hint flow has its own popups that can be triggered by timer expiring.
            // It's easier to just freeze the timer when we're in this flow.
            RoundManagerAPI.PauseTimer();

            // The timer is unpaused whatever the result; on success the keyboard closes first, and
            // the hint module starts only if time hasn't run out in the meantime.
            HintsHelper.PrepareForHintUse(result =>
            {
                RoundManagerAPI.UnpauseTimer();
                if (result.Success)
                {
                    RoundManagerAPI.KeyboardManager.AbortInput(() =>
                    {
                        if (!IsTimerExpired)
                        {
                            var config = new HintGLMConfig(result.ShownStore);
                            TurnControllerAPI.RequestModuleTransition<StandardHintGLM, HintGLMConfig>(config);
                        }
                    });
                }
            });
        }

    }
}
