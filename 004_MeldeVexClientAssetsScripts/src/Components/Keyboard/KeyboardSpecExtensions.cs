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
            // The hints flag also drives the solve button, so a tutorial or disabled config hides
            // both together.
            var showHints = GameConfigurations.Hints.EnableHintsInStandardSolve && !isTutorial;

            return new KeyboardSpec(
                showNumeric: false,
                showSpecialRow: false,
                allowPassing: allowPassing,
                showSolve: showHints,
                showHints: showHints,
                allowHints: hintsAvailable,
                enableSpace: false,
                textNotificationEnabled: false,
                isTextBoxVisible: false,
                enableSubmit: false,
                enableDelete: false,
                enableSolve: solving,
                rowsVisible: 1,
                hintsButtonBaseOpacity: solving ? 0f : 0.5f,
                passConfirmationMessage: "Are you sure you want to pass your turn?",
                textNotificationText: string.Format("Only {0} {1} per {2}!", GameConfigurations.Hints.MaxHintsPerTurn, "hint".Pluralize(GameConfigurations.Hints.MaxHintsPerTurn, "hints"), "turn"),
                enableHints: true,
                enableVowels:  allowVowels,
                enableConsonants: !solving,
                enablePass: solving,
                preDisabledLetters: boardManagement.GuessedLetters().ToList());
        }

        public static KeyboardSpec KeyboardSpecForFreeSpin(IBoardManagement boardManagement,
            bool hintsAvailable,
            bool isTutorial)
        {
            // A free spin is a non-solving turn that also allows vowels and passing.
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
