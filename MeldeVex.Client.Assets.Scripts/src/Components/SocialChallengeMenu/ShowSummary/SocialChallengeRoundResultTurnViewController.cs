/*
 * Drives one turn-result panel of the social challenge summary by passing each request on to the
 * SocialChallengeRoundResultTurnView it owns. Each method and property looks the view up again
 * with GetView and either forwards the call or returns the view's value, so the controller keeps
 * no state of its own. A caller first picks one of the two Init methods to fill the panel, then
 * runs the intro, the turn bonus amount animation and the outro in turn. Each animation has a
 * completion callback and, apart from the outro, a matching SkipToEnd call for skipping. The Delay
 * properties give the caller the view's timing values for spacing those steps.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    using System;

    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SocialChallengeRoundResultTurnViewController : ViewController
    {
        /// <summary>
        /// Fills the panel for the case where only player one has finished, passing player one's
        /// turn count and whether player two resigned.
        /// </summary>
        public void InitForPlayerOneCompleted(int player1TurnCount, bool player2Resigned)
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.InitForPlayerOneCompleted(player1TurnCount, player2Resigned);
        }

        /// <summary>
        /// Fills the panel once both players have finished, with both turn counts and the bonus
        /// amount that the later bonus animation shows.
        /// </summary>
        public void InitForBothPlayersCompleted(int player1TurnCount, int player2TurnCount, int bonus)
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.InitForBothPlayersCompleted(player1TurnCount, player2TurnCount, bonus);
        }

        /// <summary>
        /// The view calls onComplete when the intro ends, so the caller can chain the next step
        /// from it.
        /// </summary>
        public void PlayIntro(Action onComplete)
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.PlayIntro(onComplete);
        }

        /// <summary>
        /// Jumps the intro straight to its end state for a skip instead of letting it play out.
        /// </summary>
        public void SkipToEndIntro()
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.SkipToEndIntro();
        }

        /// <summary>
        /// Plays the bonus amount animation and calls onComplete when it ends;
        /// SkipToEndTurnBonusAmountAnimation below is its skip counterpart.
        /// </summary>
        public void PlayTurnBonusAmountAnimation(Action onComplete)
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.PlayTurnBonusAmountAnimation(onComplete);
        }

        public void SkipToEndTurnBonusAmountAnimation()
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.SkipToEndTurnBonusAmountAnimation();
        }

        public void PlayOutro(Action onComplete)
        {
            SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
            socialChallengeTurnView.PlayOutro(onComplete);
        }

        /// <summary>
        /// Each Delay property below reads the value from the view on every access, so a change
        /// made on the view shows up without refreshing the controller.
        /// </summary>
        public float DelayAfterPlayerTurnCounts
        {
            get
            {
                SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
                return socialChallengeTurnView.DelayAfterPlayerTurnCounts;
            }
        }

        public float DelayAfterTurnCount
        {
            get
            {
                SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
                return socialChallengeTurnView.DelayAfterTurnCount;
            }
        }

        public float DelayAfterTurnAmount
        {
            get
            {
                SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
                return socialChallengeTurnView.DelayAfterTurnAmount;
            }
        }

        public float DelayAfterTurnAmountCountDuration
        {
            get
            {
                SocialChallengeRoundResultTurnView socialChallengeTurnView = GetView<SocialChallengeRoundResultTurnView>();
                return socialChallengeTurnView.DelayAfterTurnAmountCountDuration;
            }
        }
    }
}
