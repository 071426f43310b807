/*
 * Summary screen for a single round, showing player one's quick solve bonus and total score. The
 * score properties write straight into PlayerOneResultsUI, and the Play methods return skippable
 * coroutines that the controller sequences and can skip.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    using System.Collections;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
    using MeldeVex.Client.Assets.Scripts.Effects;

    public class SocialChallengeRoundSummaryView : BaseSocialChallengeSummaryView
    {
        [SerializeField]
        private UIAnimation _totalScoreAnimation;

        public int? TotalScore
        {
            set { PlayerOneResultsUI.SetTotalScore(value); }
        }

        public int QuickSolveBonusScore
        {
            set { PlayerOneResultsUI.SetQuickSolveBonusScore(value); }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // Clears the total on awake so that no score shows before the controller sets one.
            TotalScore = null;
        }

        public SkippableCoroutine PlayQuickSolveBonusIntro()
        {
            // The bonus display is set to its end-of-reveal state first, so this screen plays only
            // the intro, with no separate reveal step.
            PlayerOneResultsUI.JumpToEndOfQuickSolveBonusReveal();
            return PlayQuickSolveBonusIntro(PlayerOneResultsUI);
        }

        public SkippableCoroutine PlayTotalScoreIntro()
        {
            return this.StartSkippableCoroutine(Co_PlayTotalScoreIntro());
        }

        private IEnumerator Co_PlayTotalScoreIntro()
        {
            // The idle loop starts only after the intro coroutine has finished or been skipped.
            yield return _totalScoreAnimation.PlayIntroAsSkippableCoroutine();
            _totalScoreAnimation.PlayIdle();
        }
    }
}
