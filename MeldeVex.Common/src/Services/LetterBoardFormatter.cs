/*
 * Lays a puzzle phrase out on a four-row letter board whose rows hold 12, 14, 14 and 12 tiles.
 * FormatPuzzle passes the whitespace-normalised text to SplitStringIntoRows, which word-wraps it
 * greedily into rows and pads the result to four rows, centred vertically. Errors come back
 * through Result rather than as exceptions. LayoutSplits then centres the longest row horizontally
 * and sets every other row's count of empty leading tiles so that it starts in line with that row.
 * In composing mode FormatPuzzle appends one or two spaces to the bottom row and lays the rows out
 * a second time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MeldeVex.Common.Extensions;
using TorneVik.Common;

namespace MeldeVex.Common.Services
{
    public class LetterBoardFormatter
    {
        /// <summary>
        /// Tile capacity of each row from top to bottom; its length also fixes the number of rows
        /// in every layout. LeftJustify treats the 12-tile and 14-tile rows as centred on each
        /// other, one tile apart on each side.
        /// </summary>
        public static readonly int[] TilesPerRow = { 12, 14, 14, 12 };
        /// <summary>
        /// Word boundaries for wrapping: a space is dropped and put back only between words on the
        /// same row, while a hyphen stays attached to the end of the word before it.
        /// </summary>
        public static readonly char[] SeparatorCharacters = { ' ', '-' };

        /// <summary>
        /// Success is true only while Error is unset, so a fresh instance counts as a success even
        /// though its Data is still the default.
        /// </summary>
        public class Result<T>
        {
            private T _data = default(T);
            public T Data
            {
                get { return _data; }
                set { _data = value; }
            }

            private ErrorCode? _error = null;
            public ErrorCode? Error
            {
                get { return _error; }
                set { _error = value; }
            }

            public bool Success { get { return !Error.HasValue; } }
        }

       public enum ErrorCode
        {
            WordTooLongError,
            MaxPuzzleLengthError,
        }

        private const string SingleSpace = " ";
        private const string DoubleSpace = "  ";

        public Result<LetterBoardLayoutDescriptor> FormatPuzzle(string puzzle, bool composingMode)
        {
            Result<LetterBoardLayoutDescriptor> result = new Result<LetterBoardLayoutDescriptor>();
            string trimmedPuzzle = puzzle.RemoveExcessiveWhiteSpace();
            Result<string[]> splitResult = SplitStringIntoRows(trimmedPuzzle, composingMode, puzzle.EndsWith(SingleSpace));
            // An empty puzzle is not an error, because SplitStringIntoRows returns no error and
            // null Data for it, so the layout continues.
            if (!puzzle.NullOrEmpty() && !splitResult.Success)
            {
                result.Error = splitResult.Error;
                return result;
            }

            var splitPuzzle = splitResult.Data;

            var layout = new LetterBoardLayoutDescriptor(TilesPerRow.Length);
            // This is computed once, before any composing-mode spaces are appended, so both
            // LayoutSplits passes anchor on the same row. With no rows it falls back to 1.
            int longestRow = LongestRow(splitPuzzle);
            if (!splitPuzzle.IsNullOrEmpty())
            {
                LayoutSplits(longestRow, layout, splitPuzzle);
            }

            // This is the highest row index that holds letters, or 1 when no row does, and it is
            // the row that composing mode extends.
            int bottomContentRow = BottomContentRow(layout);

            if (composingMode)
            {
                if (puzzle.NullOrEmpty())
                {
                    // The layout is still empty here, so BottomContentRow returned 1 and the space
                    // goes into row 1 after 14 / 2 = 7 empty tiles.
                    puzzle = SingleSpace;
                    layout.Rows[bottomContentRow].Letters = puzzle;
                    layout.Rows[bottomContentRow].EmptyTilePrefix = TilesPerRow[bottomContentRow] / 2;
                }
                else
                {
                    var bottomRowLetters = layout.Rows[bottomContentRow].Letters;
                    if (!bottomRowLetters.NullOrEmpty())
                    {
                        if (layout.Rows[bottomContentRow].Letters.Length < TilesPerRow[bottomContentRow])
                        {
                            // Two tiles are added when the raw puzzle ends in a space and one
                            // otherwise, matching what SplitStringIntoRows reserved. The addition
                            // goes into splitPuzzle, so the second LayoutSplits pass counts it
                            // when computing prefixes.
                            string lineBreakCharacter = puzzle.EndsWith(SingleSpace) ? DoubleSpace : SingleSpace;
                            splitPuzzle[bottomContentRow] += lineBreakCharacter;
                        }
                    }
                }
            }

            if (!splitPuzzle.IsNullOrEmpty())
            {
                LayoutSplits(longestRow, layout, splitPuzzle);
            }

            result.Data = layout;
            return result;
        }

        private void LayoutSplits(int longestRowIndex, LetterBoardLayoutDescriptor result, string[] splitPuzzle)
        {
            result.Rows[longestRowIndex].Letters = splitPuzzle[longestRowIndex];
            // Centres the anchor row with prefix = ceil(tiles / 2 - length / 2). Eight letters in
            // row 1 (14 tiles) give ceil(7 - 4) = 3, and seven letters give ceil(3.5) = 4, so an
            // odd leftover tile goes on the left.
            result.Rows[longestRowIndex].EmptyTilePrefix = (int)Math.Ceiling((double)(TilesPerRow[longestRowIndex] * 0.5f - splitPuzzle[longestRowIndex].Length * 0.5f));

            for (int i = 0; i < TilesPerRow.Length; i++)
            {
                if (i == longestRowIndex)
                {
                    continue;
                }

                result.Rows[i].Letters = splitPuzzle[i];
                // An empty row's prefix is its full width. A row with text takes LeftJustify's
                // prefix so that it starts in the same place as the anchor row.
                int prefix = splitPuzzle[i].NullOrEmpty() ? TilesPerRow[i] : LeftJustify(result, longestRowIndex, i);
                // The prefix is capped at the row's free tiles so the text stays on the board; for
                // example, 10 letters in a 12-tile row allow a prefix of at most 2.
                result.Rows[i].EmptyTilePrefix = Math.Min(prefix, TilesPerRow[i] - splitPuzzle[i].Length);
            }
        }

        private int BottomContentRow(LetterBoardLayoutDescriptor layout)
        {
            // The search starts from 1 so that an empty board reports the first 14-tile row. Each
            // match overwrites the last one, which leaves the highest index that has letters.
            int rowWithContent = 1;

            for (int i = 0; i < TilesPerRow.Length; i++)
            {
                if (!layout.Rows[i].Letters.NullOrEmpty())
                {
                    rowWithContent = i;
                }
            }

            return rowWithContent;
        }

        private int LongestRow(string[] rows)
        {
            // The strict > keeps the first of several equally long rows, and a null or empty array
            // reports row 1.
            int maxWidth = -1;
            int maxRow = -1;
            if (rows.IsNullOrEmpty())
            {
                return 1;
            }

            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i].Length > maxWidth)
                {
                    maxWidth = rows[i].Length;
                    maxRow = i;
                }
            }

            return maxRow;
        }

        private int LeftJustify(LetterBoardLayoutDescriptor layout, int anchorRow, int floatingRow)
        {
            // gap converts a prefix between rows of different widths. With anchor row 1 (14 tiles)
            // at prefix 3, row 0 (12 tiles) gets gap 1 and prefix 2, so both texts start four
            // tiles left of centre. With anchor row 0 at prefix 3, row 1 gets gap -1 and prefix 4.
            // Negative results are raised to 0.
            int gap = (TilesPerRow[anchorRow] - TilesPerRow[floatingRow]) / 2;
            return Math.Max(layout.Rows[anchorRow].EmptyTilePrefix - gap, 0);
        }

        private bool ShouldSeparatorBeIncluded(char c)
        {
            // Among SeparatorCharacters this is true only for the hyphen; '\0' stands for no
            // separator seen yet.
            return (c != 0  && c != ' ');
        }

        private Result<string[]> SplitStringIntoRows(string inputString, bool composingMode, bool separatorLineBreak)
        {
            Result<string[]> result = new Result<string[]>();
            // Empty input returns no error and null Data.
            if (String.IsNullOrEmpty(inputString))
            {
                return result;
            }

            List<string> rows = new List<string>();

            StringBuilder sb = new StringBuilder();
            string word = string.Empty;
            // separator is the character that ended the current word and prevSeparator the one
            // that ended the previous word; '\0' means there was none.
            char separator = '\0';
            char prevSeparator = '\0';
            int start = 0;
            int end = 0;

            Action endRow = () =>
            {
                rows.Add(sb.ToString());
                sb.Remove(0, sb.Length);
            };

            Action<string> appendString = (text) =>
            {
                sb.Append(text);
            };

            while (start < inputString.Length)
            {
                // Once four rows exist, 12 is used as the limit so that scanning can go on and the
                // row-count check after the loop reports MaxPuzzleLengthError.
                int curRowLengthLimit = TilesPerRow[0];
                if (rows.Count < TilesPerRow.Length)
                {
                    curRowLengthLimit = TilesPerRow[rows.Count];
                }

                prevSeparator = separator;

                end = inputString.IndexOfAny(SeparatorCharacters, start);
                if (end >= 0)
                {
                    separator = inputString[end];
                    int wordLength = end - start;
                    if (ShouldSeparatorBeIncluded(separator))
                    {
                        wordLength++;
                    }

                    // A hyphen counts toward its word's width. One more tile is added for a
                    // joining space when the previous break was a space or there was none.
                    int effectiveWordLength = wordLength;
                    if (!ShouldSeparatorBeIncluded(prevSeparator))
                    {
                        effectiveWordLength++;
                    }

                    word = inputString.Substring(start, wordLength);
                    if (word.Length > curRowLengthLimit)
                    {
                        //  if there is no existing row, then push the string into multiple rows
                        //  if there is an existing row, then give the user an error
                        if (rows.Count == 0)
                        {
                            if (sb.Length > 0)
                            {
                                // The row built so far becomes row 0, or an empty row 0 when
                                // nothing was built. Scanning restarts at the input index just
                                // past it, so the long word is retried against the 14-tile row 1.
                                // The +1 skips the space that ended that row, while a trailing
                                // hyphen is already inside sb.
                                start = ShouldSeparatorBeIncluded(prevSeparator) ? sb.Length : sb.Length + 1;
                            }
                            else
                            {
                                start = 0;
                            }
                            endRow();
                            continue;
                        }
                        else
                        {
                            result.Error = ErrorCode.WordTooLongError;
                            return result;
                        }
                    }

                    // An empty row always takes the word, because words wider than the row were
                    // rejected above.
                    if (sb.Length == 0 || sb.Length + effectiveWordLength <= curRowLengthLimit)
                    {
                        if (sb.Length > 0 && !ShouldSeparatorBeIncluded(prevSeparator))
                        {
                            appendString(prevSeparator.ToString());
                        }
                        appendString(word);

                        // A row that is full, or one tile short, has no room for a space plus
                        // another letter, so it is closed at once.
                        if (sb.Length == curRowLengthLimit || sb.Length + 1 == curRowLengthLimit)
                        {
                            endRow();
                        }
                    }
                    else
                    {
                        // The word does not fit, so the row is closed and the next row starts with
                        // the word and no separator.
                        endRow();
                        appendString(word);
                    }
                }
                else
                {
                    // This branch handles the final word, since no separator is left. Its
                    // wordLength includes the joining space when one is needed.
                    word = inputString.Substring(start, inputString.Length - start);
                    int wordLength = word.Length;
                    if (!ShouldSeparatorBeIncluded(prevSeparator))
                    {
                        wordLength++;
                    }

                    bool composingOnLastLine = (rows.Count == TilesPerRow.Length - 1);
                    if (composingMode)
                    {
                        // Composing mode reserves the one or two tiles FormatPuzzle later appends,
                        // except on the last row when they would not fit there anyway.
                        bool noRoomForLineBreak = sb.Length + wordLength >= curRowLengthLimit;
                        if (!(composingOnLastLine && noRoomForLineBreak))
                        {
                            wordLength += separatorLineBreak ? 2 : 1;
                        }
                    }

                    if (sb.Length == 0 && word.Length > curRowLengthLimit)
                    {
                        // If we are on the first line - set the start and append empty string so start a new line
                        if (rows.Count == 0)
                        {
                            // An empty row 0 is pushed and the whole input is scanned again, now
                            // starting against the 14-tile row 1.
                            start = 0;
                            rows.Add(string.Empty);
                            continue;
                        }
                        else
                        {
                            // On the last row the board is full, which gives MaxPuzzleLengthError;
                            // on any other row the word itself is too long.
                            result.Error = (composingOnLastLine) ? ErrorCode.MaxPuzzleLengthError : ErrorCode.WordTooLongError;
                            return result;
                        }
                    }

                    if (sb.Length == 0 || sb.Length + wordLength <= curRowLengthLimit)
                    {
                        if (sb.Length > 0 && !ShouldSeparatorBeIncluded(prevSeparator))
                        {
                            appendString(prevSeparator.ToString());
                        }

                        appendString(word);
                        // The final word always closes its row.
                        endRow();
                    }
                    else
                    {
                        // Current row has something so we have to end it and start a new row
                        endRow();

                        // The final word gets a row of its own if one is left and the word fits
                        // that row's width.
                        if (rows.Count < TilesPerRow.Length && word.Length <= TilesPerRow[rows.Count])
                        {
                            rows.Add(word);
                        }
                        else
                        {
                            // This is recomputed because endRow has just added a row.
                            composingOnLastLine = rows.Count >= TilesPerRow.Length - 1;
                            result.Error = (composingOnLastLine) ? ErrorCode.MaxPuzzleLengthError : ErrorCode.WordTooLongError;
                            return result;
                        }
                    }
                    break;
                }
                // Input that ends in a separator leaves no final word, so the pending row is
                // closed here.
                if (end == (inputString.Length - 1) && sb.Length > 0)
                {
                    endRow();
                }
                start = end + 1;
            }////end while

            if (rows.Count > TilesPerRow.Length)
            {
                result.Error = ErrorCode.MaxPuzzleLengthError;
                return result;
            }

            // The rows are padded to four and centred vertically. One row goes to row 1. Two rows
            // move to rows 1–2, or stay at 0–1 when row 0 is the empty placeholder from the retry,
            // which still puts the text on row 1. Three rows shift down only when the longest is
            // first, which moves it onto the 14-tile row 1. For example, ["AB CD", "EFG"] becomes
            // ["", "AB CD", "EFG", ""].
            if (rows.Count == 1)
            {
                rows.Insert(0, string.Empty);
                rows.Insert(2, string.Empty);
                rows.Insert(3, string.Empty);
            }
            else if (rows.Count == 2)
            {
                if (rows[0] == string.Empty)
                {
                    rows.Insert(2, string.Empty);
                    rows.Insert(3, string.Empty);
                }
                else
                {
                    rows.Insert(0, string.Empty);
                    rows.Insert(3, string.Empty);
                }
            }
            else if (rows.Count == 3)
            {
                int index = LongestRow(rows.ToArray());
                if (index == 0)
                {
                    rows.Insert(0, string.Empty);
                }
                else
                {
                    rows.Insert(3, string.Empty);
                }
            }

            // FormatPuzzle and LayoutSplits index rows 0–3 directly, which relies on this padding
            // yielding four rows whenever the input gives one to four.
            result.Data = rows.ToArray();

            return result;
        }
    }
}
