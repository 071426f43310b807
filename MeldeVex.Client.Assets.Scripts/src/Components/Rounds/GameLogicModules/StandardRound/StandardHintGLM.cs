/*
 * Defines the letter-pick step that follows a hint, plus the config that says whether the step was
 * entered from a hint purchase. On entry, the base class applies the select-menu UI and the
 * prompt, and applies the timer request before DidStart. DidStart hands tile selection to the
 * round manager. Its callback credits money for a revealed consonant, then either reports the
 * round solved or returns to the select menu. A selection that ends as Selected or Cancelled
 * without success also goes back to the select menu, with the action timer resumed.
 */
using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound
{
    public class HintGLMConfig
    {
        /// <summary>
        /// The flag defaults to false, so a config built without arguments acts like a missing
        /// config: the timer is left running and tile selection is not freed.
        /// </summary>
        public HintGLMConfig(bool wasFromPurchase = false)
        {
            this.WasFromPurchase = wasFromPurchase;
        }

        public bool WasFromPurchase { get; private set; }
    }

    public class StandardHintGLM : GameLogicModule<HintGLMConfig>
    {
        private int LetterMoneyAmount
        {
            get { return GameConfigurations.Hints.RevealedLetterMoneyAmount; }
        }

        #region GameLogicModule overrides

        protected override RoundUIManager.VisibilityState InitialUIState { get { return RoundUIManager.VisibilityState.SelectMenu(); } }

        // We need to make sure the Action Prompt gets set up correctly from the start.
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                var currencyString = RoundManagerAPI.MoneyFormatSymbol.GetStringForCurrencySymbol();
                var actionPrompt = $"Pick a letter! Consonants earn you {currencyString}{LetterMoneyAmount}, " +
                                   "vowels are free.";
                return ActionPromptConfig.SetText(actionPrompt);
            }
        }

        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get
            {
                // Only a purchase entry restarts the timer; every other entry returns Ignore, so
                // the countdown already running keeps its remaining time.
                if (this.Args != null && this.Args.WasFromPurchase)
                {
                    var time = TurnControllerAPI.HasDevicePlayerSpunThisTurn()
                        ? GameConfigurations.TimePerAfterSpinSelect
                        : GameConfigurations.TimePerActionGeneral;

                    // The buff bonus is applied after the base time is chosen, so it adjusts the
                    // after-spin time and the general time alike.
                    time = RoundManagerAPI.BuffsManager.ApplyTurnTimeBonus(time);

                    return ActionTimerConfigRequest.Restart(time);
                }

                return ActionTimerConfigRequest.Ignore();
            }
        }

        protected override void DidStart()
        {
            // If we're showing a purchased hint, or we're re-entering the hint selection from a cancel, we need to
            // free the letter selection, otherwise staying on the best letter will just get us stuck here!
            var wasFromPurchase = this.Args != null && this.Args.WasFromPurchase;
            RoundManagerAPI.StartHintTileSelect(wasFromPurchase, this.LetterMoneyAmount, (success, args) =>
            {
                if (success)
                {
                    // When no tapped letter is reported, Letter.None is tracked as the hint letter
                    // and goes through the vowel check below.
                    var selectedLetter = args.TappedArgs != null ? args.TappedArgs.Letter : Letter.None;
                    this.TurnControllerAPI.TrackHintUsed(selectedLetter);

                    // Handle money awarding in the hint GLM.  If uncovering a vowel, no money is awarded.
                    // Otherwise, money is calculated based on the number of times the letter has been
                    // solved on the board.
                    if (!selectedLetter.IsVowel())
                    {
                        var letterCount = RoundManagerAPI.BoardManager.GetLetterCount(selectedLetter);
                        // The award scales with how often the letter occurs on the board; for
                        // example, an amount of 100 with the letter on three tiles gives 300.
                        var scoreForLetter = this.LetterMoneyAmount * letterCount;
                        RoundManagerAPI.AddScoreToCurrentPlayer(scoreForLetter);
                    }

                    this.FinishHintTileSelect();
                }
                else if (args.SelectionResult.EqualsAny(BoardTileSelectedArgs.ResultType.Selected, BoardTileSelectedArgs.ResultType.Cancelled))
                {
                    // Failures whose result is neither Selected nor Cancelled cause no transition
                    // from this callback.
                    this.CancelHintTileSelect();
                }
            });
        }
        #endregion

        protected void CancelHintTileSelect()
        {
            // Resuming the timer lets the countdown continue from where it was, rather than
            // restarting it, when the player backs out of the hint.
            var newConfig = new StandardSelectMenuGLMConfig(resumeActionTimer:true);
            TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM, StandardSelectMenuGLMConfig>(newConfig);
        }

        protected void FinishHintTileSelect()
        {
            // Revealing the letter may complete the board, so this check comes before the return
            // to the select menu.
            if (RoundManagerAPI.BoardManager.BoardIsAutoSolved())
            {
                TurnControllerAPI.Solved();
            }
            else
            {
                TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM>();
            }
        }

        protected override void ActionTimerExpired()
        {
            // Tile selection is aborted before the base out-of-time animation, so it is no longer
            // active when the turn ends.
            RoundManagerAPI.AbortHintTileSelect();
            base.ActionTimerExpired();
        }
    }
}
