using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus
{
	/// <summary>
	/// Client-side state for one bonus round, built from the show and the round.
	/// </summary>
	public class BonusModel : BonusRound
	{
		public BonusModel(ShowModel show, BonusRound round)
		{
			IsTimerStarted = false;
			Puzzle = round.Puzzle;
			RoundId = round.RoundId;

			// The players are copied and their money zeroed, so bonus winnings stay apart from the
			// show's player money.
			RoundPlayers = show.Show.Players.Clone();
			RoundPlayers.ForEach(p => p.Money = 0);

			PlayerSolvedPuzzle = false;
			OriginalGuessedLetters = new List<Letter>();
			RetryLetters = new List<Letter>();
			EndedWithGiveup = false;

			BonusRetryCount = 0;
			HintsUsed = 0;
			Wheel = round.Wheel;
			RetryCostInDiamonds = round.RetryCostInDiamonds;
			// Hints are blocked only while a shared puzzle is active and the configuration
			// disables them there.
			AreHintsEnabled = show.CurrentSharedPuzzle == null || GameConfigurations.Hints.EnableHintsInSharedPuzzle;

			// The wheel is the one taken from the round, so reversing its slices here also changes
			// the order seen through round.Wheel.
			if (Wheel != null)
			{
				// reverse the ordering of wheel items so the circle amounts don't show up twice in a row on the wheel
				Wheel.Slices.Reverse();
			}
		}

		/// <summary>
		/// This is set when the player hits the timer button (player presses see if they can solve the puzzle)
		/// and is set to false when the player clicks "finish". This is used to determine if we should show the
		/// bonus round timer countdown (we only show it if <see cref="BonusRetryCount"/> is 0) and is also used
		/// to determine if the puzzle should be revealed right after the simulation.
		/// </summary>
		public bool IsTimerStarted { get; private set; }

		/// <summary>
		/// Players for the bonus round, which may have money values but this does not reflect their actual money values in the player model.
		/// </summary>
		public List<Player> RoundPlayers { get; private set; }

		/// <summary>
		/// The time that the player starts solving the puzzle (hits the timer button).
		/// This is represented as game seconds.
		/// </summary>
		public float PlayerSolveStartTime { get; private set; }

		/// <summary>
		/// The amount of time it takes for the player to solve the puzzle, set when the time finishes (clicking "Finish").
		/// </summary>
		public float? PlayerSolveTime { get; private set; }

		/// <summary>
		/// The number of times that the player has retried this round. Used to select the retry cost.
		/// </summary>
		public int BonusRetryCount { get; private set; }

		/// <summary>
		/// True if the player has retried this bonus round at least once.
		/// Use <see cref="BonusRetryCount"/> to find out how many times they retried.
		/// </summary>
		public bool HasRetried { get { return BonusRetryCount > 0; } }

		/// <summary>
		/// True if the player is allowed to retry (not the first player to access the bonus round, which they don't have to play)
		/// </summary>
		public bool CanRetry { get { return RetryCostInDiamonds != null; } }

		/// <summary>
		/// Cost in diamonds to retry the current bonus round.
		/// </summary>
		public int NextRetryCost
		{
			// The retry count indexes the cost list, and counts past its end reuse the last cost;
			// for costs [5, 10], retries 0, 1, 2 cost 5, 10, 10. A null or empty list costs 0.
			get { return RetryCostInDiamonds.IsNullOrEmpty() ? 0 : RetryCostInDiamonds.GetOrLast(BonusRetryCount); }
		}

		public bool AreHintsEnabled { get; private set; }

		public bool CanUseHints
		{
			// Allowed only while fewer hints than the per-round maximum have been used, and never
			// when hints are disabled for this round.
			get { return AreHintsEnabled && HintsUsed < GameConfigurations.Hints.MaxHintsPerBonusRound; }
		}

		/// <summary>
		/// The original amount of money the player should win back, before get scandalous is used.
		/// This allows to restore the money after a bonus get scandalous event.
		/// </summary>
		public List<Prize> PrizesSupposedToWin { get; set; }

		/// <summary>
		/// Seconds it takes to complete the whole round
		/// </summary>
		public int RoundDuration
		{
			// Both values are truncated to whole seconds, so a start at 10.9 and a read at 12.1
			// gives 12 - 10 = 2. Before StartTimer runs the start is 0 and this returns the time
			// since launch.
			get { return (int) Time.time - TimeAtRoundStarted; }
		}

		/// <summary>
		/// Whether this round ended with a give up or not.
		/// </summary>
		public bool EndedWithGiveup { get; set; }

		/// <summary>
		/// Time, in seconds, that the round started at. This is here to track the client's round duration metric,
		/// which is passed on the end of round event.
		/// </summary>
		private int TimeAtRoundStarted { get; set; }

		/// <summary>
		/// Letters that the player has guessed on the original puzzle, i.e. the player's first time playing the round.
		/// </summary>
		public List<Letter> OriginalGuessedLetters { get; private set; }

		/// <summary>
		/// Letters that the player has guessed on the retried puzzle.
		/// The first set of guessed letters is in <see cref="OriginalGuessedLetters"/>,
		/// the letters guessed on retries are in <see cref="RetryLetters"/>.
		/// </summary>
		public List<Letter> RetryLetters { get; private set; }

		/// <summary>
		/// True if the original letters are being revealed on the retried round, which only happens if
		/// there are no more consonants available and the player is solving the puzzle.
		/// </summary>
		public bool AreOriginalLettersRevealed { get; private set; }

		/// <summary>
		/// Amount of incorrect solve attempts in the whole game.
		/// </summary>
		public int IncorrectSolveAttempts { get; private set; }

		#region Setters

		/// <summary>
		/// Start the bonus round timer, which causes the puzzle to be revealed after the simulation.
		/// </summary>
		public void StartTimer(float startTime)
		{
			// Both clocks are set here: RoundDuration counts from this whole second, while
			// PlayerSolveTime counts from the caller's startTime, so the two can use different
			// time bases.
			TimeAtRoundStarted = (int) Time.time;
			IsTimerStarted = true;
			PlayerSolveStartTime = startTime;
		}

		public void StopTimer(float endTime)
		{
			// Only meaningful after StartTimer; otherwise PlayerSolveStartTime is 0 and the result
			// is the raw endTime. Calling it again overwrites the earlier solve time.
			PlayerSolveTime = endTime - PlayerSolveStartTime;
			IsTimerStarted = false;
		}

		public void OnPlayerSolveSuccess()
		{
			PlayerSolvedPuzzle = true;
		}

		#endregion Setters

		#region Logic

		public List<Letter> GetFreeLetters()
		{
			// Consonants come first and vowels after, and the list is built fresh on each call, so
			// callers may change it.
			List<Letter> freeLetters = new List<Letter>(GameSettings.Bonus.FreeConsonants);
			freeLetters.AddRange(GameSettings.Bonus.FreeVowels);
			return freeLetters;
		}

		public List<Letter> GetOriginalGuessedLetters(bool includeRetries = true)
		{
			// With retries, this returns a new combined list. Without them, it returns the live
			// list, so changes made by the caller reach the model.
			return includeRetries ? OriginalGuessedLetters.Concat(RetryLetters).ToList() : OriginalGuessedLetters;
		}

		/// <summary>
		/// This is only used to track the original guessed letters from the button panel.
		/// </summary>
		public void AddOriginalGuessedLetter(Letter letter)
		{
			OriginalGuessedLetters.Add(letter);
		}

		public void SetGuessedRetryLetters(List<Letter> letters)
		{
			// The given list is copied, so later changes to it by the caller do not affect the
			// retry letters.
			RetryLetters = letters.ToList();
		}

		public void AddGuessedRetryLetter(Letter letter)
		{
			RetryLetters.Add(letter);
		}

		public void ApplyBonusHint()
		{
			HintsUsed++;
		}

		public void ApplyBonusRetry()
		{
			BonusRetryCount++;
		}

		public void TrackIncorrectSolveAttempt()
		{
			IncorrectSolveAttempts++;
		}

		public void OriginalLettersRevealed()
		{
			AreOriginalLettersRevealed = true;
		}

		#endregion Logic
	}
}
