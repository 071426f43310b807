/*
 * Checks the Letter enum's extension methods: the vowel, alphabetic and wide checks, conversion to
 * char, and membership in EasyLetters. It also covers two frequency tables indexed from A,
 * membership of chars and of enum values, and Puzzle.TrimmedAnswerAsList, which keeps only the
 * letters, in upper case.
 */
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using Xunit;

namespace MeldeVex.Common.Tests
{
    public class LetterExtensionsTests
    {
        [Fact]
        public void ClassifiesLetters()
        {
            Assert.True(Letter.E.IsVowel());
            Assert.False(Letter.R.IsVowel());
            Assert.True(Letter.R.IsAlphabetic());
            Assert.False(Letter.None.IsAlphabetic());
            Assert.True(Letter.W.IsWide());
            Assert.Equal('Q', Letter.Q.ToChar());
            Assert.Contains(Letter.N, LetterExtensions.EasyLetters);
        }

        [Fact]
        public void FrequenciesAreIndexedFromA()
        {
            Assert.Equal(0.08167, Letter.A.Frequency());
            Assert.Equal(0.12702, Letter.E.Frequency());
            Assert.Equal(0.00074, Letter.Z.Frequency());
            // None has no table entry and gives 0 instead of throwing.
            Assert.Equal(0, Letter.None.Frequency());
            // WofFrequency uses a separate table, so Z gets 0.0292 there against 0.00074 from
            // Frequency.
            Assert.Equal(0.0292, Letter.Z.WofFrequency());
        }

        [Fact]
        public void ContainsOnlyDefinedLetters()
        {
            Assert.True(LetterExtensions.Contains('K'));
            // Lower-case k is rejected, so the char check is case-sensitive.
            Assert.False(LetterExtensions.Contains('k'));
            // A value cast outside the enum's defined members is not contained.
            Assert.False(LetterExtensions.Contains((Letter)1000));
        }

        [Fact]
        public void PuzzleAnswerBecomesUpperCaseLetters()
        {
            var puzzle = new Puzzle { Answer = "it's a b" };

            // For "it's a b", the apostrophe and spaces are dropped and the letters come back
            // upper-cased in order.
            Assert.Equal(new[] { Letter.I, Letter.T, Letter.S, Letter.A, Letter.B }, puzzle.TrimmedAnswerAsList.ToArray());
        }
    }
}
