/*
 * Lets the player buy a vowel from a vowel keyboard, with vowels already guessed disabled and the
 * fixed cost shown. On a choice the letter's occurrences are counted, the purchase is recorded,
 * the timer is stopped, the cost is deducted and the letters are revealed. Then the module reports
 * a solve, returns to the select menu if the vowel was found, or ends the turn if it was not.
 * Cancelling returns to the select menu with a config flag set and no charge. The timer is not
 * restarted on entry, and on expiry the keyboard is aborted before the base handling.
 */
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Enums.Round;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound
{
    public class StandardVowelPurchaseGLM : GameLogicModule
    {
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                return Rounds.GameLogicModules.ActionPromptConfig.SetText("Buy a vowel");
            }
        }

        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get { return ActionTimerConfigRequest.Ignore(); }
        }

        protected override void DidStart()
        {
            ConfigureVowelKeyboard();
        }

        private void ConfigureVowelKeyboard()
        {
            // One constant is both displayed on the keyboard and later subtracted as a negative
            // score change.
            var cost = MeldeVex.Common.Constants.Constants.Show.BuyVowelCost;
            var disabledLetters = RoundManagerAPI.BoardManager.GuessedVowels().ToList();
            var spec = new VowelKeyboardSpec(disabledLetters, true, true, RoundManagerAPI.MoneyFormatSymbol, cost);
            RoundManagerAPI.VowelKeyboardManager.ShowVowelKeyboard(spec, result =>
            {
                if (result.EndReason == VowelKeyboardEndReason.VowelSelected)
                {
                    RoundManagerAPI.SetActionPromptMessage();

                    // The count is taken before the reveal. For example, a vowel appearing twice
                    // gives 2 and leads back to the menu, while 0 ends the turn as an incorrect
                    // vowel guess.
                    int numberFound = RoundManagerAPI.BoardManager.GetLetterCount(result.Letter);
                    TurnControllerAPI.TrackVowelBought(result.Letter, numberFound > 0);
                    RoundManagerAPI.StopTimer();


                    RoundManagerAPI.AddScoreToCurrentPlayer(-cost);
                    RoundManagerAPI.RevealGuessedLetters(result.Letter, numberFound, 0, RoundPrizeType.None, null, solved =>
                    {
                        if (solved)
                        {
                            TurnControllerAPI.Solved();
                        }
                        else
                        {
                            if (numberFound > 0) TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM>();
                            else TurnControllerAPI.EndTurn(TurnEndReason.IncorrectVowelGuess);
                        }
                    });
                }
                else if (result.EndReason == VowelKeyboardEndReason.Cancelled)
                {
                    // Cancelling charges nothing and reopens the menu with its config flag set to
                    // true.
                    TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM, StandardSelectMenuGLMConfig>(new StandardSelectMenuGLMConfig(true));
                }
            });
        }

        protected override void ActionTimerExpired()
        {
            RoundManagerAPI.VowelKeyboardManager.Abort();
            base.ActionTimerExpired();
        }
    }
}
