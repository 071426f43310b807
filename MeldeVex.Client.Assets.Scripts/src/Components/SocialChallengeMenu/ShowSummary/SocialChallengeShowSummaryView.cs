/*
 * Two-player summary screen for a finished show. It extends the base summary view with a second
 * PlayerResultsUI at index 1, a parent transform for the turn-result panel, and a shared totals
 * reveal animation. The setters and Play methods come in pairs, one for each player, and each pair
 * forwards to the matching PlayerResultsUI. The controller runs the paired coroutines side by
 * side.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    using System.Collections;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
    using MeldeVex.Client.Assets.Scripts.Effects;

    public class SocialChallengeShowSummaryView : BaseSocialChallengeSummaryView
    {
        [SerializeField]
        private Transform _turnResultParent;

        [SerializeField]
        private SingleAnimation _totalsRevealAnimation;

        public Transform TurnResultParent
        {
            // The controller parents its turn-result child controller under this transform.
            get { return _turnResultParent; }
        }

        public PlayerResultsUI PlayerTwoResultsUI
        {
            // Player two's UI is the second entry in PlayerResultsUIs, so that list needs at least
            // two entries.
            get { return PlayerResultsUIs[1]; }
        }

        public int? PlayerOneTotalScore
        {
            set { PlayerOneResultsUI.SetTotalScore(value); }
        }

        public int? PlayerTwoTotalScore
        {
            set { PlayerTwoResultsUI.SetTotalScore(value); }
        }

        public int PlayerOneQuickSolveBonusScore
        {
            set { PlayerOneResultsUI.SetQuickSolveBonusScore(value); }
        }

        public int PlayerTwoQuickSolveBonusScore
        {
            set { PlayerTwoResultsUI.SetQuickSolveBonusScore(value); }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // Both totals start as null, so that neither shows a score until the controller sets
            // them.
            PlayerOneTotalScore = null;
            PlayerTwoTotalScore = null;
        }

        public SkippableCoroutine PlayQuickSolveBonusOneIntro()
        {
            return PlayQuickSolveBonusIntro(PlayerOneResultsUI);
        }

        public SkippableCoroutine PlayQuickSolveBonusTwoIntro()
        {
            return PlayQuickSolveBonusIntro(PlayerTwoResultsUI);
        }

        /// <summary>
        /// The reveal comes after the intro of the same player's bonus in the controller's
        /// sequence.
        /// </summary>
        public SkippableCoroutine PlayQuickSolveBonusOneReveal()
        {
            return PlayQuickSolveBonusReveal(PlayerOneResultsUI);
        }

        public SkippableCoroutine PlayQuickSolveBonusTwoReveal()
        {
            return PlayQuickSolveBonusReveal(PlayerTwoResultsUI);
        }

        public SkippableCoroutine PlayTotalsReveal()
        {
            return this.StartSkippableCoroutine(Co_PlayTotalsReveal());
        }

        private IEnumerator Co_PlayTotalsReveal()
        {
            // A single animation reveals both totals at once, not one for each player.
            yield return _totalsRevealAnimation.PlayAsSkippableCoroutine();
        }

        /// <summary>
        /// The two flags are independent, so a tie can pass true for both.
        /// </summary>
        public void PlayTotalsWinLoseAnimations(bool playerOneWon, bool playerTwoWon)
        {
            PlayerOneResultsUI.PlayTotalsWinLoseAnimation(playerOneWon);
            PlayerTwoResultsUI.PlayTotalsWinLoseAnimation(playerTwoWon);
        }
    }
}
