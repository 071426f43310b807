/*
 * Picks between a dice-game value and another value, based on the game type last assigned to Game.
 */
namespace TorneVik.Client.Services {
    using System;

    internal class GameSpecific {
        private static bool _isDice;

        internal static int Game {
            set { _isDice = (value == (int)TorneVik.Common.GameTypeDto.Name.Yahtzee || value == (int)TorneVik.Common.GameTypeDto.Name.YahtzeeMusical); }
        }

        internal static T Choice<T>(T diceChoice, T otherChoice) {
            return _isDice ? diceChoice : otherChoice;
        }

        internal static T Choice<T>(Func<T> diceChoice, Func<T> otherChoice) {
            // Only the chosen delegate runs; before Game is set, the other choice is taken.
            return _isDice ? diceChoice() : otherChoice();
        }

        internal static void Choice(Action diceChoice, Action otherChoice) {
            if (_isDice)
                diceChoice();
            else
                otherChoice();
        }

    }
}
