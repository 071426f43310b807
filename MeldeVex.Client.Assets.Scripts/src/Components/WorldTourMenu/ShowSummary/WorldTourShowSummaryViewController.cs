/*
 * Builds the world tour show summary screen and then replays it as a final results sequence.
 * ViewDidLoad orders the standings by PlayerOrder and sets each avatar's score from the last
 * round, where only the player who solved first shows money. It also creates one round result
 * child per round in the view's RoundResultsParent slots. Co_AnimateScreen shows the bonus view
 * when the next round is the bonus round or the show is a fast tournament.
 * AdvanceToFinalRoundHandler runs Co_PrepareForFinalResults, which hides everything and then
 * chains into Co_ShowFinalResults to count up each round winner's running total and play win or
 * lose animations. Rounds is filled in ViewDidLoad and later indexed alongside GetRoundResults(),
 * so both must keep the same round order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Components.Summaries;
using MeldeVex.Client.Assets.Scripts.Components.Summaries.Components;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using TorneVik.Common;
using TimeUnit = MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer.TimeUnit;
using CurrencyFormatLength = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.DecimalExtensions.CurrencyFormatLength;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowSummary
{

	public class WorldTourShowSummaryViewController : ShowSummaryViewController
	{
		/// <summary>
		/// Round result controllers in round order; index i pairs with RoundResultsParent[i] and
		/// with the i-th entry of GetRoundResults().
		/// </summary>
		private List<SummaryRoundResultViewController> Rounds 
		{ 
			get; 
			set; 
		}

		private static PuzzleType NextPuzzle
		{
			get { return ShowService.Instance.CurrentShow.NextRoundType; }
		}

		private static bool IsFinalRound
		{
			get { return NextPuzzle.EqualsAny(PuzzleType.BonusRound); }
		}

		protected override bool UseProgressBar
		{
			get { return false; }
		}

		protected override void ViewDidLoad()
		{
			base.ViewDidLoad();
			Rounds = new List<SummaryRoundResultViewController>();
			WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();
			var playerStandings = new List<MeldeVex.Common.Models.Game.Player>();

			// The outer loop keeps PlayerOrder's sequence rather than the standings order; a
			// standing whose UserId matches no player in PlayerOrder is left out.
			foreach(var player in PlayerOrder)
			{
				foreach(var standing in ShowResult.PlayerStandings())
				{
					if(standing.UserId == player.UserId)
					{
						playerStandings.Add(standing);
					}
				}
			}

			InitPlayers(playerStandings);

			RoundResult lastRound = ShowResult.LastRound;
			List<ResultPlayer> lastRoundPlayers = lastRound.Players;

			// Bounded by both counts, so last-round players beyond the available result slots get
			// no score set.
			for(int i = 0; i < lastRoundPlayers.Count && i < view.PlayerResultsParent.Count; i++)
			{
				SummaryPlayerAvatarViewController playerAvatar = SummaryPlayerAvatarCollection.GetPlayerAvatar(lastRoundPlayers[i].UserId);
				playerAvatar.IsScoreMoney = true;
				Tuple<string, int?> scoreForPlayer = GetScoreForPlayer(lastRoundPlayers[i], lastRound.GetPuzzleType());
				playerAvatar.SetScore(scoreForPlayer.Item1, scoreForPlayer.Item2);
			}

			List<RoundResult> rounds = ShowResult.GetRoundResults().ToList();

			for(int i = 0; i < rounds.Count; i++)
			{
				RoundResult round = rounds[i];
				IList<ResultPlayer> roundPlayers = round.Players;
				// Each round is placed in the slot with the same index, so the view needs at least
				// as many RoundResultsParent entries as there are rounds.
				SummaryRoundResultViewController roundVC = ViewControllerExtensions.InstantiateViewController<SummaryRoundResultViewController>(view.RoundResultsParent[i]);
				// The winner is shown with the money earned; an empty score string is used when no
				// index is found.
				int roundWinnerIndex = GetRoundWinner(round);
				ResultPlayer roundWinner = roundWinnerIndex >= 0 ? roundPlayers[roundWinnerIndex] : null;

				string roundWinnerScore;
				if (roundWinner == null)
				{
					roundWinnerScore = string.Empty;
				}
				else
				{
					roundWinnerScore = roundWinner.MoneyEarned.CurrencyFormat(CurrencyFormatLength.Medium);
				}

				roundVC.Init(roundWinner, roundWinnerScore, round.GetPuzzleType(), false);
				Rounds.Add(roundVC);
				AddChild(roundVC);
			}

			if (TutorialService.Instance.InPreShow)
			{
				view.ActionButtonText = "CONTINUE";
			}

			view.ActionButtonText = "CONTINUE";
		}

		protected override void InitShowProgress()
		{
			WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();
			// The progress display takes the current round number against the show's total round
			// count.
			view.SetShowProgress(
				ShowService.Instance.CurrentShow.CurrentRoundNumber,
				ShowService.Instance.CurrentShow.TotalRoundNumber
			);
		}

		protected void AdvanceToFinalRoundHandler(object sender, System.EventArgs eventArgs)
		{
			WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();
			// Unsubscribing first means a repeat press cannot start the final results sequence a
			// second time.
			view.ButtonPressed -= AdvanceToFinalRoundHandler;
			view.ActionButtonVisible = false;
			CoEx.Instance.StartCoroutine(Co_PrepareForFinalResults());
		}

		protected override IEnumerator Co_AnimateScreen()
		{
			
			if (ShowService.Instance.CurrentShow.NextRoundType == PuzzleType.BonusRound ||
			    ShowService.Instance.CurrentShow.IsFastTournament)
			{
				ShowGoToBonusView(false);
			}

			FinishAnimations();
			yield return null;
		}

		private IEnumerator Co_AnimateLastRoundResults(int lastRoundIndex)
		{
			WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();

			// Each Show call returns its animation length, and waiting on it makes background,
			// winner and score play one after another.
			yield return new WaitForSeconds(this.Rounds[lastRoundIndex].ShowBackground());
			yield return new WaitForSeconds(this.Rounds[lastRoundIndex].ShowWinner());
			yield return new WaitForSeconds(view.DelayBeforeRoundResultScore);
			yield return new WaitForSeconds(this.Rounds[lastRoundIndex].ShowScore());
		}

		protected override IEnumerator Co_UpdateShowProgressBar()
		{
			WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();
			yield return new WaitForSeconds(view.AnimateProgressMade()); 

		}

	    private IEnumerator Co_PrepareForFinalResults()
        {
            WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();

            for (int i = 0; i < this.Rounds.Count; ++i)
			{
				SummaryRoundResultViewController roundVC = this.Rounds[i];
				// Each round view is reset onto its own slot before being hidden, so it reappears
				// in place when the final results replay it.
				roundVC.gameObject.InitTransform(view.RoundResultsParent[i]);
				roundVC.SetViewIsVisible(false, false);
			}

			foreach (SummaryPlayerAvatarViewController playerAvatar in this.SummaryPlayerAvatarCollection)
			{
				playerAvatar.SetViewIsVisible(false, true);
				playerAvatar.SetScoreVisible(false, true);
			}

            yield return new WaitForSeconds(view.SetHeaderVisible(false, true));

            yield return new WaitForSeconds(view.DelayAfterFinalResultsStartCleanup);

			// Waits for the whole final results sequence before this coroutine ends.
			yield return CoEx.Instance.StartCoroutine(Co_ShowFinalResults());
        }

		private IEnumerator Co_ShowFinalResults()
		{
			WorldTourShowSummaryView view = GetView<WorldTourShowSummaryView>();
			List<RoundResult> roundResults = ShowResult.GetRoundResults().ToList();

			view.RoundOrGameType = "WORLD TOUR";
			view.SummaryName = "FINAL RESULTS";
			yield return new WaitForSeconds(view.SetHeaderVisible(true, true));

            foreach(SummaryPlayerAvatarViewController playerAvatar in SummaryPlayerAvatarCollection)
            {
                playerAvatar.SetScore(0.CurrencyFormat(CurrencyFormatLength.Medium), 0);
                playerAvatar.SetScoreVisible(true, true);
                // Waits for each avatar's show callback before moving on, so the avatars appear
                // one at a time.
                yield return CoEx.YieldForCallback<bool, bool>(CoEx.Instance, playerAvatar.SetViewIsVisible, true, true);
            }

            yield return new WaitForSeconds(view.DelayAfterFinalResultsPlayerHeaders);

            // Running totals keyed by UserId; only players who win a round get an entry.
            Dictionary<int, int> playerTotals = new Dictionary<int, int>();
			for(int i = 0; i < Rounds.Count; i++)
			{
				List<ResultPlayer> roundPlayers = roundResults[i].Players;
				int roundWinnerIndex = GetRoundWinner(roundResults[i]);

				// The round score starts at zero so its count-up begins from an empty amount.
				Rounds[i].Score = 0.CurrencyFormat(CurrencyFormatLength.Medium);
				Rounds[i].SetViewIsVisible(true, true);
				yield return CoEx.Instance.StartCoroutine(Co_AnimateLastRoundResults(i));

				if(roundWinnerIndex >= 0)
				{
					ResultPlayer roundWinningPlayer = roundPlayers[roundWinnerIndex];
					SummaryPlayerAvatarViewController roundWinnerAvatar = SummaryPlayerAvatarCollection.GetPlayerAvatar(roundWinningPlayer.UserId);

					if(!playerTotals.ContainsKey(roundWinningPlayer.UserId))
					{
						playerTotals[roundWinningPlayer.UserId] = 0;
					}

					float countUpDuration = roundWinnerAvatar.PlayScoreCountUpAnimation();
					// The avatar counts from the winner's previous total to that total plus this
					// round's money. For example, with 500 already earned and 300 won, it counts
					// 500 to 800 while the round view counts 0 to 300.
					CoEx.Instance.StartCoroutine(Co_CountTo(countUpDuration, playerTotals[roundWinningPlayer.UserId], playerTotals[roundWinningPlayer.UserId] + roundWinningPlayer.MoneyEarned,
						value => roundWinnerAvatar.SetScore(value.CurrencyFormat(CurrencyFormatLength.Medium), value)));

					float roundCountUpDuration = Rounds[i].PlayScoreCountUpAnimation();
					CoEx.Instance.StartCoroutine(Co_CountTo(roundCountUpDuration, 0, roundWinningPlayer.MoneyEarned, value => Rounds[i].Score = value.CurrencyFormat(CurrencyFormatLength.Medium)));

					yield return new WaitForSeconds(countUpDuration);

					// Sets the exact end value after the wait, so the avatar shows the correct sum
					// even if the count-up coroutine has not landed on it.
					int score = playerTotals[roundWinningPlayer.UserId] + roundWinningPlayer.MoneyEarned;
					roundWinnerAvatar.SetScore(score.CurrencyFormat(CurrencyFormatLength.Medium), score);

					// Waits out whichever count-up is longer before going to the next round.
					if(roundCountUpDuration > countUpDuration)
					{
						yield return new WaitForSeconds(roundCountUpDuration - countUpDuration);
					}

					// The stored total is only raised here because the count-up above reads the
					// old total as its start value.
					playerTotals[roundWinningPlayer.UserId] += roundWinningPlayer.MoneyEarned;
					yield return new WaitForSeconds(view.DelayBetweenFinalResultsRoundCountUps);
				}
			}

			yield return new WaitForSeconds(view.DelayBeforeFinalResultsWinner);

			List<MeldeVex.Common.Models.Game.Player> playerStandings = ShowResult.PlayerStandings();
			float winnerDuration = 0f;
			for(int i = 0; i < playerStandings.Count; i++)
			{
				SummaryPlayerAvatarViewController playerAvatar = SummaryPlayerAvatarCollection.GetPlayerAvatar(playerStandings[i].UserId);
				// Standings index 0 gets the win animation and the rest get the lose animation.
				// The wait is the longest of these animations.
				winnerDuration = Mathf.Max(winnerDuration, (i == 0) ? playerAvatar.PlayShowWinAnimation() : playerAvatar.PlayShowLoseAnimation());
			}

			// The win sound plays only when this device's own user tops the standings.
			if (playerStandings[0].UserId == UserService.Instance.DeviceUserDtoId)
			{
				PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.Summary.Win);
			}

			yield return new WaitForSeconds(winnerDuration);
			view.ActionButtonVisible = true;
			FinishAnimations();

		}

		static int GetRoundWinner(RoundResult round)
		{
			List<ResultPlayer> players = round.Players;
			// Picks the lowest SolveOrder, and the earliest index wins ties. For example,
			// SolveOrders [3, 1, 1] give index 1.
			int roundWinnerIndex = 0;

			for (int j = 0; j < players.Count; ++j)
			{
				if(j != roundWinnerIndex)
				{
					if(players[j].SolveOrder < players[roundWinnerIndex].SolveOrder)
					{
						roundWinnerIndex = j;
					}
				}
			}
		
			return roundWinnerIndex;
		}

		static Tuple<string, int?> GetScoreForPlayer(ResultPlayer lastRoundPlayer, PuzzleType puzzleType)
		{
			// Only the player who solved first shows money; everyone else shows a formatted zero.
			return lastRoundPlayer.SolvedFirst
				? new Tuple<string, int?>(lastRoundPlayer.MoneyEarned.CurrencyFormat(CurrencyFormatLength.Medium), lastRoundPlayer.MoneyEarned)
				: new Tuple<string, int?>(0.CurrencyFormat(CurrencyFormatLength.Medium), 0);
		}

		private static string GetSolveTimeString(float seconds) {
			// Rounds to whole seconds and prints minutes and seconds only. For example, 75.6 s
			// becomes 76 s, shown as "1:16".
			System.TimeSpan time = System.TimeSpan.FromSeconds (Mathf.RoundToInt (seconds));
			return string.Format ("{0:D1}:{1:D2}", time.Minutes, time.Seconds);
		}
	}

}
