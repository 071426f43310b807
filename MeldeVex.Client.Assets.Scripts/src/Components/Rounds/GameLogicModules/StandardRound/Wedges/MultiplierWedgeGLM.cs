/*
 * Multiplier wedge: a correct guess scores from the current player's balance instead of the slice
 * amount, with a fixed prompt and a Buff prize type when the final slice carries a buff.
 */
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Common.Enums;
    using Common.Models.Game;
    using Enums.Round;

    public class MultiplierWedgeGLM : BaseWheelSpinResultGLM
    {
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                return ActionPromptConfig.SetText("Guess correctly to multiply your balance", PrizeType);
            }
        }

        protected override RoundPrizeType PrizeType
        {
            get
            {
                return HasPrizeBuff ? RoundPrizeType.Buff : RoundPrizeType.None;
            }
        }

        protected override int GetScoreForLetterGuessOnSlice(Slice slice, Letter letter, int letterCount)
        {
            // A letter not on the board scores nothing, and the balance isn't read.
            if (letterCount <= 0)
            {
                return 0;
            }

            // get my score
            int currentScore = RoundManagerAPI.GetScoreOfCurrentPlayer();
            int score;
            // A positive balance is added once more through tempScore. Balance 1000 with 2 matches
            // and BuffAmount 0 gives 1000 + 2000 + 0 = 3000. A balance of 0 or less uses 500 with
            // tempScore 0, so 2 matches give 1000 plus BuffAmount.
            int tempScore = 0;

            // If zero, gain a boost of 500
            if ( currentScore <= 0)
            {
                score = 500;
            }
            else
            {
                score = currentScore;
                tempScore = score;
            }
            
            // multiply my score
            return tempScore + score * letterCount + slice.BuffAmount;

        }
    }
}
