/*
 * Puzzle answer helpers for comparing guesses, counting letters and picking the tentpole letters
 * at word edges. Plain answers go through RemoveAllWhiteSpace and then RemoveNonLetters, while
 * AnswerAsList keeps the raw answer with spaces and punctuation, which TentpoleLetters needs to
 * find where words start and end.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
	public static class PuzzleExtensions
	{
		public static string ToAnalyticsTypeName(this PuzzleType roundType)
		{
			return roundType.ToString();
		}

		public static string GetPlainAnswer(this Puzzle puzzle)
		{
			return MakeAnswerPlain(puzzle.Answer);
		}

		public static bool TryAnswer(this Puzzle puzzle, string attempt)
		{
			// Both sides are normalised the same way. string.Equals is ordinal, so letter case
			// must match.
			return string.Equals(puzzle.GetPlainAnswer(), MakeAnswerPlain(attempt));
		}

		public static string MakeAnswerPlain(string answer)
		{
			return answer.RemoveAllWhiteSpace().RemoveNonLetters();
		}

		public static int GetLetterCountInAnswer(this Puzzle puzzle, Letter letter)
		{
			// Counts over the plain answer, comparing each char with the letter's underlying
			// value.
			return GetPlainAnswer(puzzle).Count(currentLetter => currentLetter == (char) letter);
		}

		public static List<Letter> AnswerAsList(this Puzzle puzzle)
		{
			return puzzle.Answer.ToCharArray().Select(source => (Letter) source).ToList();
		}

		public static List<Letter> TentpoleLetters(this Puzzle puzzle)
		{
			// The first and last positions are always taken, whatever the character, and inner
			// positions count when a letter sits next to a non-letter. For example, "RED CAR"
			// gives R, D and C, with the repeated R kept once by the set.
			var answer = puzzle.AnswerAsList();
			var tentpoleLetters = new HashSet<Letter>();

			for (var i = 0; i < answer.Count; i++)
			{
				var characterFound = false;
				var currentLetter = answer[i];

				// Handling the first and last index first keeps the i + 1 and i - 1 lookups below
				// in range.
				if (i == 0)
				{
					characterFound = true;
				}
				else if (i == answer.Count - 1)
				{
					characterFound = true;
				}
				else if (LetterExtensions.IsAlphabetic(answer[i]) && !LetterExtensions.IsAlphabetic(answer[i + 1]))
				{
					characterFound = true;
				}
                else if (LetterExtensions.IsAlphabetic(answer[i]) && !LetterExtensions.IsAlphabetic(answer[i - 1]))
                {
                    characterFound = true;
                }

                if (characterFound)
				{
					tentpoleLetters.Add(currentLetter);
				}
			}

			return tentpoleLetters.ToList();
		}
	}
}
