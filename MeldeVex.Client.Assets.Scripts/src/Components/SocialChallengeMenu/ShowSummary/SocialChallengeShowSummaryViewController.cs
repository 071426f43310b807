/*
 * Runs the end-of-show summary that compares both players. Co_AnimateScreen plays both avatars,
 * then both quick solve bonuses (intro, then reveal), then both totals, then the win and lose
 * animations. It finishes either in the bonus flow or by showing the continue button. The winner
 * is read from the game's WinningPlayerId, where an id of 0 means a tie that counts as a win for
 * both players. The skip handler stays attached from the start of the sequence until the outcome
 * animations have been triggered.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.ShowSummary
{
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
    using MeldeVex.Client.Assets.Scripts.Components.Results;
    using MeldeVex.Client.Assets.Scripts.Components.Summaries.Components;
    using MeldeVex.Client.Assets.Scripts.Services.Social;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common.Models.TurnBasedAsync;

    public class SocialChallengeShowSummaryViewController : BaseSocialChallengeSummaryViewController
    {
        /// <summary>
        /// The child controller is created once in ViewDidLoad.
        /// </summary>
        private SocialChallengeRoundResultTurnViewController RoundResultTurnVC { get; set; }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SocialChallengeShowSummaryView view = GetView<SocialChallengeShowSummaryView>();
            // Creates the turn-result controller under the view's TurnResultParent transform.
            RoundResultTurnVC = this.InstantiateChildUiViewController<SocialChallengeRoundResultTurnViewController>(view.TurnResultParent);
        }

        protected override IEnumerator Co_AnimateScreen()
        {
            SocialChallengeShowSummaryView view = GetView<SocialChallengeShowSummaryView>();
            view.SkipButtonPressed += SkipButtonPressedHandler;

            yield return new WaitForSeconds(view.DelayBeforeAvatars);

            // Both avatar intros start together, and the sequence goes on only when both have
            // finished or been skipped.
            yield return SkippableCoroutineHelper.StartParallelSkippableCoroutines(
                this,
                AnimatePlayerAvatarIntro(0, true),
                AnimatePlayerAvatarIntro(1, true));

            // 1st ROUND QUICK SOLVE BONUS
            view.PlayerOneQuickSolveBonusScore = Player1ForSummary.GetBonusForRound();
            view.PlayerTwoQuickSolveBonusScore = Player2ForSummary.GetBonusForRound();

            SocialChallengeShowResult result = (SocialChallengeShowResult)ShowResult;
            int? winningId = result.TurnBasedGame.WinningPlayerId;

            // players can tie for scoring
            bool playerOneWon = (winningId == 0) || (Player1ForSummary.UserId == winningId);
            bool playerTwoWon = (winningId == 0) || (Player2ForSummary.UserId == winningId);

            yield return SkippableCoroutineHelper.StartParallelSkippableCoroutines(
                this,
                view.PlayQuickSolveBonusOneIntro(),
                view.PlayQuickSolveBonusTwoIntro());

            yield return SkippableCoroutineHelper.StartParallelSkippableCoroutines(
                this,
                view.PlayQuickSolveBonusOneReveal(),
                view.PlayQuickSolveBonusTwoReveal());

            // A fixed half-second pause between the bonus reveals and the totals; this wait is not
            // part of a skippable coroutine.
            yield return new WaitForSeconds(0.5f);

            // FINAL SCORE
            view.PlayerOneTotalScore = Player1ForSummary.Score;
            // Unlike the round summary, the totals here are the players' own Score values, and the
            // bonus is not added on screen.
            view.PlayerTwoTotalScore = Player2ForSummary.Score;

            yield return view.PlayTotalsReveal();

            // The avatar result coroutine contains no waits, so all the avatar animations are
            // started within this one step.
            yield return this.StartSkippableCoroutine(Co_AnimatePlayerAvatarResultAnimations());

            view.PlayTotalsWinLoseAnimations(playerOneWon, playerTwoWon);
            view.SkipButtonPressed -= SkipButtonPressedHandler;
            // When the game needs the bonus step, that view is shown instead of the action button,
            // and no continue handler is attached here.
            if (SocialChallengeGamesService.NeedGoToBonus(TurnBasedGame))
            {
                ShowGoToBonusView(IsDebugShowResult);
            }
            else
            {
                // The button is made visible before its intro plays, and the continue handler is
                // attached only after the intro ends.
                view.ActionButtonVisible = true;
                yield return view.PlayActionButtonIntro();
                view.ButtonPressed += ContinueButtonHandler;
            }
        }

        /// <summary>
        /// Starts a win or lose animation on every summary player's avatar, with the same tie rule
        /// as the totals: an id of 0 makes every player play the win animation.
        /// </summary>
        protected IEnumerator Co_AnimatePlayerAvatarResultAnimations()
        {
            SocialChallengeShowResult result = (SocialChallengeShowResult)ShowResult;
            int? winningId = result.TurnBasedGame.WinningPlayerId;

            foreach (TurnBasedPlayer player in TurnBasedPlayersForSummary)
            {
                var userId = player.UserId;
                // Looks up the avatar controller by the player's UserId in the summary avatar
                // collection.
                SummaryPlayerAvatarViewController playerVC = SummaryPlayerAvatarCollection.GetPlayerAvatar(userId);
                if (userId == winningId || (winningId.HasValue && winningId == 0))
                {
                    playerVC.PlayShowWinAnimation();
                }
                else
                {
                    playerVC.PlayShowLoseAnimation();
                }
            }

            yield break;
        }
    }
}
