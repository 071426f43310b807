/*
 * Runs the single-round summary animation and then waits for the player to send the challenge.
 * Co_AnimateScreen works on the SocialChallengeRoundSummaryView in a fixed order: a delay, then
 * the quick solve bonus together with the first avatar, then the total score, then the action
 * button together with the second avatar. The skip handler is subscribed for the whole sequence,
 * and the continue handler is attached only once the sequence is done. The round data comes from
 * Player1ForSummary, and the bonus rule comes from the game in ShowResult.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    using System.Collections;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
    using MeldeVex.Client.Assets.Scripts.Components.Results;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SocialChallengeRoundSummaryViewController : BaseSocialChallengeSummaryViewController
    {
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SocialChallengeRoundSummaryView socialChallengeRoundSummaryView = GetView<SocialChallengeRoundSummaryView>();
            // Sets the action button label as soon as the view loads, before any animation runs.
            socialChallengeRoundSummaryView.ActionButtonText = "SEND CHALLENGE";
        }

        protected override IEnumerator Co_AnimateScreen()
        {
            SocialChallengeRoundSummaryView socialChallengeRoundSummaryView = GetView<SocialChallengeRoundSummaryView>();
            socialChallengeRoundSummaryView.SkipButtonPressed += SkipButtonPressedHandler;
            yield return new WaitForSeconds(socialChallengeRoundSummaryView.DelayBeforeAvatars);

            // QUICK SOLVE BONUS
            SocialChallengeShowResult socialChallengeShowResult = ShowResult as SocialChallengeShowResult;
            // Player1ForSummary.Round may be null, in which case no turns and no bonus are counted.
            int numTurns = Player1ForSummary.Round == null ? 0 : Player1ForSummary.Round.Turns.Count;
            // The bonus comes from the game's rule for the given turn count; with no round, both
            // the count and the bonus stay 0 and ShowResult is not read.
            int turnBonus = Player1ForSummary.Round == null ? 0 : socialChallengeShowResult.TurnBasedGame.GetQuickSolveBonusForTurnCount(numTurns);
            socialChallengeRoundSummaryView.QuickSolveBonusScore = turnBonus;
            yield return SkippableCoroutineHelper.StartParallelSkippableCoroutines(
                this,
                socialChallengeRoundSummaryView.PlayQuickSolveBonusIntro(),
                AnimatePlayerAvatarIntro(0, true));

            // TOTAL SCORE
            int roundScore = Player1ForSummary.Round == null ? 0 : Player1ForSummary.Round.Score;
            // The displayed total is the round score plus the turn bonus, e.g. a score of 1200 and
            // a bonus of 300 show 1500; with no round it shows 0 plus the bonus, which is also 0.
            socialChallengeRoundSummaryView.TotalScore = roundScore + turnBonus;
            yield return socialChallengeRoundSummaryView.PlayTotalScoreIntro();

            // CONTINUE BUTTON
            yield return SkippableCoroutineHelper.StartParallelSkippableCoroutines(
                this,
                socialChallengeRoundSummaryView.PlayActionButtonIntro(),
                AnimatePlayerAvatarIntro(1, false));
            // Skip is unhooked before the continue handler is hooked, so from here on a press
            // counts only as continue.
            socialChallengeRoundSummaryView.SkipButtonPressed -= SkipButtonPressedHandler;

            // The continue handler is attached last, so the button does nothing while the
            // animation sequence is still running.
            socialChallengeRoundSummaryView.ButtonPressed += ContinueButtonHandler;
        }
    }
}
