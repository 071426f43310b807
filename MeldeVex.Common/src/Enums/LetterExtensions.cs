/*
 * Sorts Letter values into consonant, vowel and easy-letter sets and builds extension checks on
 * those sets. It also provides two per-letter number tables read by offset from Letter.A. Both
 * Contains overloads scan every defined Letter member rather than the sets, so they report whether
 * a value is a defined member, not whether it is alphabetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldeVex.Common.Enums
{
    public static class LetterExtensions
    {
        /// <summary>
        /// Y counts as a consonant here, so IsVowel(Letter.Y) is false. These 21 letters plus the
        /// five vowels cover 26 letters.
        /// </summary>
        public static readonly HashSet<Letter> AllConsonants = new HashSet<Letter>
        {
            Letter.B,
            Letter.C,
            Letter.D,
            Letter.F,
            Letter.G,
            Letter.H,
            Letter.J,
            Letter.K,
            Letter.L,
            Letter.M,
            Letter.N,
            Letter.P,
            Letter.Q,
            Letter.R,
            Letter.S,
            Letter.T,
            Letter.V,
            Letter.W,
            Letter.X,
            Letter.Y,
            Letter.Z
        };

        public static readonly HashSet<Letter> AllVowels = new HashSet<Letter>
        {
            Letter.A,
            Letter.E,
            Letter.I,
            Letter.O,
            Letter.U
        };

        /// <summary>
        /// A six-letter subset of the two sets above; E is its only vowel.
        /// </summary>
        public static readonly HashSet<Letter> EasyLetters = new HashSet<Letter>
        {
            Letter.R,
            Letter.S,
            Letter.T,
            Letter.L,
            Letter.N,
            Letter.E
        };

        public static bool IsVowel(this Letter letter)
        {
            return AllVowels.Contains(letter);
        }

        public static bool IsAlphabetic(this Letter letter)
        {
            // Letter.None, and any member outside both sets, returns false.
            return AllVowels.Contains(letter) || AllConsonants.Contains(letter);
        }

        public static bool IsWide(this Letter letter)
        {
            return letter == Letter.M || letter == Letter.W;
        }

        public static char ToChar(this Letter letter)
        {
            // Returns the character whose code equals the enum's underlying numeric value.
            return (char) letter;
        }

        /// <summary>
        /// Has 26 entries; entry i belongs to the letter at offset i from Letter.A.
        /// </summary>
        public static readonly double[] Frequencies =
        {
            0.08167, 0.01492, 0.02782, 0.04253, 0.12702, 0.02228, 0.02015, 0.06094, 0.06966, 0.00153, 0.00772, 0.04025,
            0.02406, 0.06749, 0.07507, 0.01929, 0.00095, 0.05987, 0.06327, 0.09056, 0.02758, 0.00978, 0.02360, 0.00150, 
            0.01974, 0.00074
        };

        public static double Frequency(this Letter letter)
        {
            // None returns 0 without indexing the array. Any other letter indexes by its distance
            // from Letter.A, so a letter two past A reads Frequencies[2], which is 0.02782.
            return letter == Letter.None ? 0 : Frequencies[(int)letter - (int)Letter.A];
        }

        public static readonly double[] WoFFrequencies =
        {
            0.8585, 0.3060, 0.5464, 0.5091, 0.9254, 0.3212, 0.4562, 0.5594, 0.8248, 0.0441, 0.2284, 0.6311, 0.4043,
            0.7975, 0.7982, 0.4079, 0.0159, 0.8141, 0.7771, 0.8287, 0.4559, 0.1665, 0.2719, 0.0331, 0.2959, 0.0292
        };

        public static double WofFrequency(this Letter letter)
        {
            // Does the same offset lookup as Frequency, but against WoFFrequencies.
            return letter == Letter.None ? 0 : WoFFrequencies[(int)letter - (int)Letter.A];
        }

        public static bool Contains(Letter letter)
        {
            // Enum.GetValues includes every defined member, None among them, so any defined value
            // returns true.
            var values = Enum.GetValues(typeof(Letter));
            foreach (var value in values)
            {
                if(letter.Equals(value))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Contains(char c)
        {
            // The char is cast directly to Letter, so 'B' (code 66) matches only if a member's
            // underlying value is 66. Lowercase 'b' (98) fails unless some member has the value
            // 98.
            Letter letter = (Letter) c;
            var values = Enum.GetValues(typeof(Letter));
            foreach (var value in values)
            {
                if (letter.Equals(value))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
