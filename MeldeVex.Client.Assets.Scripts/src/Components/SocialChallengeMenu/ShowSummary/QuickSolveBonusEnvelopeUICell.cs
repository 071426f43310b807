/*
 * Shows one quick-solve bonus envelope: a text mesh with the amount, a reveal animation, and win
 * or lose animations that follow it. The amount is pushed in through the write-only MoneyAmount.
 * The reveal runs as a skippable coroutine or jumps straight to its end.
 */
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    public class QuickSolveBonusEnvelopeUICell : MonoBehaviour
    {
        [SerializeField] private SingleAnimation _revealAnimation;
        [SerializeField] private SingleAnimation _winRevealAnimation;
        [SerializeField] private SingleAnimation _loseRevealAnimation;

        [SerializeField] private TMPro.TextMeshPro _textMesh;

        /// <summary>
        /// Write-only: the amount is formatted without a currency symbol and written straight to
        /// the text mesh.
        /// </summary>
        internal int MoneyAmount
        {
            set
            {
                string moneyText = value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.None);
                _textMesh.text = moneyText;
            }
        }

        /// <summary>
        /// A null result maps to no animation; callers passing a plain bool always get the win or
        /// lose animation.
        /// </summary>
        private SingleAnimation GetAnimationForWinType(bool? won)
        {
            if (won == null)
                return null;

            return won.Value ? _winRevealAnimation : _loseRevealAnimation;
        }

        public SkippableCoroutine PlayRevealAnimation()
        {
            return this.StartSkippableCoroutine(Co_PlayRevealAnimation());
        }

        internal IEnumerator Co_PlayRevealAnimation()
        {
            yield return _revealAnimation.SafePlayAsSkippableCoroutine();
        }

        public void PlayWinLoseAnimation(bool won)
        {
            SingleAnimation winLossAnimation = GetAnimationForWinType(won);
            if (winLossAnimation != null)
                winLossAnimation.Play();
        }

        public void JumpToEndOfRevealAnimation()
        {
            // The null check lets the cell work without an assigned reveal animation.
            if (_revealAnimation != null)
                _revealAnimation.JumpToEnd();
        }
    }
}
