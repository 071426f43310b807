/*
 * Handles the free-play wedge: the player always gets the keyboard, even when no consonants
 * remain, and vowels are free while consonants earn the slice amount per occurrence. After any
 * unsolved reveal, and also after the timer runs out, the turn goes to the select menu with a
 * free-spin message rather than ending.
 */
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Common.Enums;
    using Common.Models.Game;
    using Extensions.CymetecExtensions;
    using Hints;
    using Keyboard;

    public class FreePlayWedgeGLM : BaseWheelSpinResultGLM
    {
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                string currencySign = RoundManagerAPI.MoneyFormatSymbol.GetStringForCurrencySymbol();
                string text = string.Format("Pick a letter! Consonants earn you {0}{1}, vowels are free.", currencySign, MoneyAmountWithBuff);
                return ActionPromptConfig.SetText(text);
            }
        }

        protected override void PlayWedgeAudio()
        {
            base.PlayWedgeAudio();
            PlayPatAudio(PatAudioClip.Show.Wedge.Special.FreePlay);
        }

        protected override void ShowUserInput()
        {
            // Skips the base check for remaining consonants, so the keyboard opens even when only
            // vowels are left.
            ShowKeyboardForLetterSelect();
        }

        protected override void ShowKeyboardForLetterSelect()
        {
            KeyboardSpec keyboardSpec = KeyboardSpecExtensions.KeyboardSpecForFreeSpin(RoundManagerAPI.BoardManager, RoundManagerAPI.AreHintUsesLeft(), RoundManagerAPI.IsTutorial());
            ShowKeyboard(keyboardSpec);
        }

        protected override int GetScoreForLetterGuessOnSlice(Slice slice, Letter letter, int letterCount)
        {
            // Vowels score 0; a consonant scores amount times count, e.g. 250 with 3 matches gives
            // 750.
            return letter.IsVowel() ? 0 : MoneyAmountWithBuff * letterCount;
        }

        protected override void PostLetterReveal(int countRevealed, bool solved)
        {
            if (solved)
            {
                TurnControllerAPI.Solved();
                return;
            }

            // A miss, a pass or a correct guess all lead to the free play, so the turn is never
            // lost here.
            TakeFreePlay();
        }

        /// <summary>
        /// Replaces the base expiry handling: after the out-of-time animation it records the expiry
        /// and gives the free play instead of ending the turn.
        /// </summary>
        protected override void ActionTimerExpired()
        {
            RoundManagerAPI.StopTimer();
            RoundManagerAPI.SetActionPromptMessage();

            if (RoundManagerAPI.KeyboardManager != null)
            {
                RoundManagerAPI.KeyboardManager.AbortInput();
            }

            RoundManagerAPI.PlayOutOfTimeAnimation(() =>
            {
                TurnControllerAPI.TrackTimerExpired();
                TakeFreePlay();
            });
        }

        private void TakeFreePlay()
        {
            // The free-spin message shows only while consonants remain; otherwise an empty message
            // is passed.
            string message = RoundManagerAPI.AreThereConsonantsLeft()
                ? "Now, Take a Free Spin!"
                : string.Empty;

            TurnControllerAPI.RequestModuleTransition<StandardSelectMenuGLM, StandardSelectMenuGLMConfig>(new StandardSelectMenuGLMConfig(false, message));
        }
    }
}
