/*
 * Builds the KeyboardSpec for a show turn, either a one-letter guess or a full solve, from the
 * board's guessed letters, hint configuration and turn flags. The free-spin variant is a guess
 * with vowels and passing allowed.
 */
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Enums;
using System.Linq;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    public static class KeyboardSpecExtensions
    {
        public static KeyboardSpec KeyboardSpecForWorldTourShow(IBoardManagement boardManagement,
            bool solving,
            bool allowVowels,
            bool hintsAvailable,
            bool isTutorial,
            bool allowPassing)
        {
            // The hints flag drives both the hint row and its button, so a tutorial or disabled
            // config hides both together. A guess takes one letter and ends; solving types the
            // whole alphabet onto the board.
            var showHints = GameConfigurations.Hints.EnableHintsInStandardSolve && !isTutorial;

            // Guessed letters become pre-disabled letters, which KeyboardModel disables when the
            // spec is assigned, so they cannot be picked again. Solving always allows vowels;
            // guessing allows them only when the caller does. Submit and delete start disabled and
            // the numeric and special rows are hidden. The out-of-hints count comes from
            // MaxHintsPerTurn, with the noun form from Pluralize.
            return new KeyboardSpec(
                showNumeric: false,
                showSpecialRow: false,
                showPass: allowPassing,
                showHintRow: showHints,
                showHintButton: showHints,
                hintLetterButtonAvailable: hintsAvailable,
                enableSubmit: false,
                enableDelete: false,
                isSolving: solving,
                passConfirmationText: "Are you sure you want to pass your turn?",
                outOfHintsText: string.Format("Only {0} {1} per {2}!", GameConfigurations.Hints.MaxHintsPerTurn, "hint".Pluralize(GameConfigurations.Hints.MaxHintsPerTurn, "hints"), "turn"),
                allowVowels: solving || allowVowels,
                allowConsonants: true,
                oneKeyOnly: !solving,
                boardEntry: solving,
                preDisabledLetters: boardManagement.GuessedLetters().ToList());
        }

        public static KeyboardSpec KeyboardSpecForFreeSpin(IBoardManagement boardManagement,
            bool hintsAvailable,
            bool isTutorial)
        {
            // Takes the guessing path with vowels and passing allowed.
            return KeyboardSpecForWorldTourShow(
                boardManagement,
                solving: false,
                allowVowels: true,
                hintsAvailable: hintsAvailable,
                isTutorial: isTutorial,
                allowPassing: true);
        }
    }
}
