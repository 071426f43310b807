/*
 * Prize wedge: every guess on this slice is tagged with the Common prize type, and the wedge adds
 * a prize commentary clip. The prompt always uses the prize wording, whatever the buff state.
 * Scoring and turn flow are the base ones.
 */
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Enums.Round;
    using Extensions.CymetecExtensions;

    public class PrizeWedgeGLM : BaseWheelSpinResultGLM
    {
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                string currencySign = RoundManagerAPI.MoneyFormatSymbol.GetStringForCurrencySymbol();
                // Always uses the prize format, with FinalSlice.TotalAmount, without checking
                // HasPrizeBuff.
                string text = string.Format("Guess a letter for {0}{1} and a          ", currencySign, MoneyAmountWithBuff);
                return ActionPromptConfig.SetText(text, PrizeType);
            }
        }

        protected override RoundPrizeType PrizeType
        {
            get
            {
                // Passed to both the prompt and the reveal, so the prize goes with any guess on
                // this slice.
                return RoundPrizeType.Common;
            }
        }

        protected override void PlayWedgeAudio()
        {
            base.PlayWedgeAudio();
            PlayPatAudio(PatAudioClip.Show.Wedge.Prize);
        }

        protected override void PostLetterReveal(int countRevealed, bool solved)
        {
            base.PostLetterReveal(countRevealed, solved);
        }
    }
}
