/*
 * Checks LetterBoardFormatter.FormatPuzzle placing a puzzle on a four-row board. Short answers are
 * centred on row 1. Longer answers wrap at word breaks across rows 1 to 3 and are aligned to the
 * first longest row. Words or answers that do not fit return error codes. When the second argument
 * is true, as in the composing tests, empty input gets special handling.
 */
using MeldeVex.Common.Services;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class LetterBoardFormatterTests
    {
        private readonly LetterBoardFormatter _formatter = new LetterBoardFormatter();

        [Fact]
        public void ShortPuzzleIsCentredOnTheSecondRow()
        {
            var result = _formatter.FormatPuzzle("CAT NAP", false);

            Assert.True(result.Success);
            var rows = result.Data.Rows;
            Assert.Equal(new[] { "", "CAT NAP", "", "" }, new[] { rows[0].Letters, rows[1].Letters, rows[2].Letters, rows[3].Letters });
            // 14 tiles, 7 letters: ceil(7 - 3.5) = 4 blank tiles before the text.
            Assert.Equal(4, rows[1].EmptyTilePrefix);
        }

        [Fact]
        public void LongPuzzleWrapsAndAlignsRowsToTheLongest()
        {
            var result = _formatter.FormatPuzzle("THE QUICK BROWN FOX JUMPS", false);

            Assert.True(result.Success);
            var rows = result.Data.Rows;
            Assert.Equal("", rows[0].Letters);
            Assert.Equal("THE QUICK", rows[1].Letters);
            Assert.Equal("BROWN FOX", rows[2].Letters);
            Assert.Equal("JUMPS", rows[3].Letters);
            // The first longest row (row 1) is centred; the others start at its column.
            Assert.Equal(3, rows[1].EmptyTilePrefix);
            Assert.Equal(3, rows[2].EmptyTilePrefix);
            Assert.Equal(2, rows[3].EmptyTilePrefix);
        }

        [Fact]
        public void WordsThatDoNotFitGiveErrors()
        {
            // A 16-letter word fits no row. Each 10-letter word in the second puzzle fits alone,
            // so the failure there comes from the overall length.
            Assert.Equal(LetterBoardFormatter.ErrorCode.WordTooLongError,
                _formatter.FormatPuzzle("A ABCDEFGHIJKLMNOP", false).Error);
            Assert.Equal(LetterBoardFormatter.ErrorCode.MaxPuzzleLengthError,
                _formatter.FormatPuzzle("ABCDEFGHIJ ABCDEFGHIJ ABCDEFGHIJ ABCDEFGHIJ ABCDEFGHIJ", false).Error);
        }

        [Fact]
        public void EmptyPuzzleWhileComposingShowsOneCentredBlank()
        {
            // Composing with no text gives one blank, centred: ceil(7 − 0.5) = 7.
            var result = _formatter.FormatPuzzle("", true);

            Assert.True(result.Success);
            Assert.Equal(" ", result.Data.Rows[1].Letters);
            Assert.Equal(7, result.Data.Rows[1].EmptyTilePrefix);
        }

        [Fact]
        public void SpaceOnlyPuzzleWhileComposingGivesAnEmptyBoard()
        {
            // A single space gives no letters in any row, unlike empty text, which shows a blank.
            var result = _formatter.FormatPuzzle(" ", true);

            Assert.True(result.Success);
            Assert.All(result.Data.Rows, row => Assert.Equal("", row.Letters));
        }
    }
}
