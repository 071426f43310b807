/*
 * Tracks which keyboard characters are usable and derives the key sets and row count a keyboard
 * view needs from a KeyboardSpec. The constructor fills a private enabled list. Assigning Spec
 * then disables the spec's pre-disabled letters by moving them into a disabled list. The derived
 * properties rebuild their lists on every read: order comes from the static source lists and
 * membership from the enabled list. A toggle through EnableCharacter therefore shows on the next
 * read without reordering keys.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    public class KeyboardModel
    {
        #region Constants

        // Width relative to Height
        public const float BUTTON_HEIGHT_RELATIVE_TO_WIDTH = 1.143f;

        /// <summary>
        /// Base row count before NumOfRows adds the optional numeric and special rows.
        /// </summary>
        public const int NUM_OF_ROWS = 3;

        // Special characters
        public const char SOLVE_CHAR = '*';

        /// <summary>
        /// The delete character is also the last entry of BOT_ROW, so the QWERTY layout ends the
        /// bottom letter row with the delete key.
        /// </summary>
        public const char DELETE_CHAR = '/';
        public const char SUBMIT_CHAR = '@';
        /// <summary>
        /// The space character also appears in SPECIAL_ROW, so it is only in the enabled set when
        /// the constructor's spec shows that row.
        /// </summary>
        public const char SPACE_CHAR = ' ';
        public const char PASS_CHAR = '+';

        public const string SOLVE_BUTTON_TEXT = "SOLVE";
        public const string DELETE_BUTTON_TEXT = "DELETE";
        public const string SPACE_BUTTON_TEXT = "SPACE";

        // Scale of special buttons relative to width of normal letter buttons
        public const float RELATIVE_SCALE_OF_SPECIAL_BUTTON = 1.5f;

        public const float RELATIVE_SCALE_OF_SPACE_BUTTON = 2.3f;

        #endregion

        #region Data

        private KeyboardSpec _spec;
        private readonly List<char> _enabledLetters = new List<char>();
        private readonly List<char> _disabledLetters = new List<char>();

        #region Lifecycle

        /// <summary>
        /// Only characters added here can later be enabled or disabled, because EnableCharacter
        /// just moves characters between the two lists. If this first spec lacks ShowSpecialRow, a
        /// later spec that sets it still gets special characters filtered out.
        /// </summary>
        public KeyboardModel(KeyboardSpec spec)
        {
            // All letters are initially enabled
            _enabledLetters.AddRange(ALPHABET);
            _enabledLetters.AddRange(NUMBERS);

            // Space
            if (spec.ShowSpecialRow)
            {
                _enabledLetters.AddRange(SPECIAL_ROW);
            }

            // Assigned last so ResolveConstraints works against the fully populated enabled list.
            Spec = spec;
        }

        #endregion

        #endregion

        #region Lists

        public static readonly List<char> ALPHABET = new List<char>
        {
            'A',
            'B',
            'C',
            'D',
            'E',
            'F',
            'G',
            'H',
            'I',
            'J',
            'K',
            'L',
            'M',
            'N',
            'O',
            'P',
            'Q',
            'R',
            'S',
            'T',
            'U',
            'V',
            'W',
            'X',
            'Y',
            'Z'
        }; // @formatter:off

        public static readonly List<char> NUMBERS = new List<char>
        {
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            '0'
        }; // @formatter:off

        public static readonly List<char> CONSONANTS = new List<char>
        {
            'B',
            'C',
            'D',
            'F',
            'G',
            'H',
            'J',
            'K',
            'L',
            'M',
            'N',
            'P',
            'Q',
            'R',
            'S',
            'T',
            'V',
            'W',
            'X',
            'Y',
            'Z'
        }; // @formatter:off

        public static readonly List<char> VOWELS = new List<char>
        {
            'A',
            'E',
            'I',
            'O',
            'U'
        }; // @formatter:off

        public static readonly List<char> SPECIAL_KEYS = new List<char>
        {
            // Keep SOLVE and DELETE Letters first
            SOLVE_CHAR,
            DELETE_CHAR,
            PASS_CHAR,
            SPACE_CHAR
        }; // @formatter:off

        public static readonly List<char> TOP_ROW = new List<char>
        {
            'Q',
            'W',
            'E',
            'R',
            'T',
            'Y',
            'U',
            'I',
            'O',
            'P'
        }; // @formatter:off

        public static readonly List<char> MID_ROW = new List<char>
        {
            'A',
            'S',
            'D',
            'F',
            'G',
            'H',
            'J',
            'K',
            'L'
        }; // @formatter:off

        public static readonly List<char> BOT_ROW = new List<char>
        {
            'Z',
            'X',
            'C',
            'V',
            'B',
            'N',
            'M',
            '/' // @formatter:on
        };

        public static readonly List<char> SPECIAL_ROW = new List<char>
        {
            '-',
            '\'',
            '&',
            ':',
            ' ',
            ',',
            '.',
            '!',
            '?'
        };

        public static readonly List<char> NUMERIC_ROW = new List<char>
        {
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            '0'
        };

        public KeyboardSpec Spec
        {
            get { return _spec; }
            set
            {
                _spec = value;
                // Each assignment applies the new spec's pre-disabled letters, but letters
                // disabled under an earlier spec stay disabled.
                ResolveConstraints();
            }
        }

        public List<char> EnabledLetters
        {
            get
            {
                var lettersList = new List<char>();

                // ShowSolve forces the full alphabet whatever the vowel and consonant flags say.
                // Example: consonants allowed, vowels not, no solve, 'B' disabled gives the 21
                // consonants minus 'B', in CONSONANTS order. With neither flag set and no solve,
                // no letters are added.
                if (Spec.ShowSolve || (Spec.AllowConsonants && Spec.AllowVowels))
                {
                    lettersList.AddRange(ALPHABET);
                }
                else if (Spec.AllowConsonants)
                {
                    lettersList.AddRange(CONSONANTS);
                }
                else if (Spec.AllowVowels)
                {
                    lettersList.AddRange(VOWELS);
                }

                if (Spec.ShowNumeric)
                {
                    lettersList.AddRange(NUMBERS);
                }

                if (Spec.ShowSpecialRow)
                {
                    lettersList.AddRange(SPECIAL_ROW);
                }

                // Filtering the spec-built list, rather than returning the enabled list, keeps
                // source-list order even after a re-enabled character is appended to the end of
                // the enabled list.
                return lettersList.Where(letter => _enabledLetters.Contains(letter)).ToList();
            }
        }

        /// <summary>
        /// Both remaining-letter properties ignore the spec's allow flags and use only
        /// per-character state.
        /// </summary>
        public List<char> RemainingConsonants
        {
            get
            {
                return CONSONANTS.Where(letter => _enabledLetters.Contains(letter)).ToList();
            }
        }

        public List<char> RemainingVowels
        {
            get
            {
                return VOWELS.Where(letter => _enabledLetters.Contains(letter)).ToList();
            }
        }

        public List<char> DisabledLetters
        {
            get
            {
                var enabledLetters = EnabledLetters;
                // Only alphabet letters are returned, and a letter counts whether it was toggled
                // off or excluded by the spec; for example, all five vowels when vowels are not
                // allowed. EnabledLetters is read once so it is not rebuilt per letter.
                return ALPHABET.Where(letter => !enabledLetters.Contains(letter)).ToList();
            }
        }

        public static List<char> QwertyLayout
        {
            get
            {
                // Built fresh on every call from all five rows, 10 + 10 + 9 + 8 + 9 = 46
                // characters, whatever the spec.
                var qwertyLayout = new List<char>();
                qwertyLayout.AddRange(NUMERIC_ROW);
                qwertyLayout.AddRange(TOP_ROW);
                qwertyLayout.AddRange(MID_ROW);
                qwertyLayout.AddRange(BOT_ROW);
                qwertyLayout.AddRange(SPECIAL_ROW);
                return qwertyLayout;
            }
        }

        public int NumOfRows
        {
            get
            {
                var extraRows = 0;

                if (Spec.ShowNumeric)
                {
                    extraRows++;
                }

                if (Spec.ShowSpecialRow)
                {
                    extraRows++;
                }

                // Example: numeric and special rows both shown gives 3 + 2 = 5 rows.
                return NUM_OF_ROWS + extraRows;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true only when the character changed state. Enabling an already enabled
        /// character, or disabling one not in the enabled list, returns false and changes nothing.
        /// </summary>
        public bool EnableCharacter(char c, bool enable)
        {
            if (enable)
            {
                if (_disabledLetters.Contains(c))
                {
                    _disabledLetters.Remove(c);
                    _enabledLetters.Add(c);
                    return true;
                }
                return false;
            }

            if (_enabledLetters.Contains(c))
            {
                _enabledLetters.Remove(c);
                _disabledLetters.Add(c);
                return true;
            }
            return false;
        }

        public void EnableLetters(List<Letter> letters, bool enable)
        {
            foreach (var letter in letters)
            {
                // Each Letter is cast to char, so its underlying value must equal the character
                // code used in these lists; per-character results are discarded.
                EnableCharacter((char) letter, enable);
            }
        }

        public void EnableDelete(bool enable)
        {
            // Writes to the spec instance itself, so any other holder of that spec sees the
            // change, and ResolveConstraints is not rerun.
            Spec.EnableDelete = enable;
        }

        public void EnableSubmit(bool enable)
        {
            Spec.EnableSubmit = enable;
        }

        public void DisableAllVowels()
        {
            foreach (var vowel in VOWELS)
            {
                EnableCharacter(vowel, false);
            }
        }

        /// <summary>
        /// Checks per-character state only, not the spec's AllowConsonants flag.
        /// </summary>
        public bool AreConsonantsAvailable()
        {
            return _enabledLetters.Any(c => CONSONANTS.Contains(c));
        }

        #endregion

        #region Private methods

        private void ResolveConstraints()
        {
            if (Spec.PreDisabledLetters.IsNullOrEmpty() == false)
            {
                // Goes through EnableCharacter, so duplicate or already disabled entries are
                // no-ops.
                EnableLetters(Spec.PreDisabledLetters, false);
            }
        }

        #endregion
    }
}
