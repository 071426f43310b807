/*
 * Money wedge: it scores the slice amount per revealed letter, marks the prize as Buff when the
 * final slice has a buff, and picks commentary audio by amount.
 */
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Common.Enums;
    using Common.Models.Game;
    using Enums.Round;

    public class MoneyWedgeGLM : BaseWheelSpinResultGLM
    {
        protected override RoundPrizeType PrizeType
        {
            get
            {
                return HasPrizeBuff ? RoundPrizeType.Buff : RoundPrizeType.None;
            }
        }

        protected override void PlayWedgeAudio()
        {
            base.PlayWedgeAudio();
            // Amounts at or above the configured wedge animate threshold get the big-money clip;
            // smaller ones get the guess-letter clip.
            if (MoneyAmountWithBuff >= GameConfigurations.WedgeAnimateThreshold)
            {
                PlayPatAudio(PatAudioClip.Show.Wedge.BigMoney);
            }
            else
            {
                PlayPatAudio(PatAudioClip.Show.GuessLetter.Hint);
            }
        }

        protected override int GetScoreForLetterGuessOnSlice(Slice slice, Letter letter, int letterCount)
        {
            // Ignores the slice argument and uses FinalSlice.TotalAmount times the count.
            return MoneyAmountWithBuff * letterCount;
        }
    }
}
