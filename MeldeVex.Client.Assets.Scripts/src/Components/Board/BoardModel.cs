using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Services;
namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    /// <summary>
    /// This class is the model for the main vertical board controller.
    /// This model keeps track of the letters revealed and guessed, as well as the solve the human
    /// attempts to construct. Only this class should update RevealedLetters to maintain
    /// consistency in the model.
    /// </summary>
    public class BoardModel
    {
        private string _puzzleAnswer;

        internal BoardModel()
        {
            RevealedLetters = new List<Letter>();
            SolveLetters = new List<Letter>();
            GuessedLetters = new HashSet<Letter>();
            GuessedLettersByPlayer = new List<Letter>();
        }

        #region Properties

        // Original puzzle answer from the server. NOT USED for determining game state.
        public string PuzzleAnswer {
            get {
                return _puzzleAnswer;
            }
            set {
                // The answer is uppercased and extra whitespace is collapsed. TrimmedAnswer keeps
                // only the letters, so "NEW YORK!" becomes "NEWYORK" with 7 slots.
                _puzzleAnswer = value.ToUpper().RemoveExcessiveWhiteSpace();
                TrimmedAnswer = _puzzleAnswer.RemoveAllWhiteSpace().RemoveNonLetters();
                // Setting the answer discards all revealed state and makes RevealedLetters exactly
                // as long as TrimmedAnswer. SolveLetters is not resized here; it only matches
                // after ResetSolveLetters.
                RevealedLetters.Clear();
                int trimmedAnswerLength = this.TrimmedAnswer.Length;
                for (int i = 0; i < trimmedAnswerLength; i++) {
                    RevealedLetters.Add(Letter.None);
                }
            }
        }
        // Puzzle Answer without whitespace
        public string TrimmedAnswer { get; private set; }
        // The letters currently revealed on the board. The count of this array is equal to
        // the length of the TrimmedAnswer, and all the indices line up.
        public List<Letter> RevealedLetters { get; set; }
        // The letters guessed by the player that may or may not be revealed already.
        public List<Letter> SolveLetters { get; private set; }
        public HashSet<Letter> GuessedLetters { get; private set; }
        public List<Letter> GuessedLettersByPlayer { get; private set; }
        public bool AllLettersSolved
        {
            // This reads true when no solve slot is empty. Revealed tiles count as filled because
            // SolveLetters is copied from RevealedLetters.
            get { return !this.SolveLetters.Contains(Letter.None); }
        }
        public List<Letter> CorrectGuesses
        {
            get { return this.RevealedLetters.FindAll(x => x != Letter.None); }
        }
        #endregion

        /// <summary>
        /// See if a given char is a separator
        /// </summary>
        /// <returns><c>true</c>, if separator was ised, <c>false</c> otherwise.</returns>
        /// <param name="c">C.</param>
        public bool IsSeparator(char c)
        {
            return c.EqualsAny(LetterBoardFormatter.SeparatorCharacters);
        }
        /// <summary>
        /// Reset the letters the player has guessed. Should only call this directly from the Server Manager.
        /// </summary>
        public void ResetSolveLetters()
        {
            // The solve attempt starts as a copy of the revealed letters, so revealed tiles are
            // already filled and only the empty slots take typed letters.
            this.SolveLetters = new List<Letter>(RevealedLetters);
        }
        /// <summary>
        /// Removes the last guessed letter from the SolveLetters array.
        /// </summary>
        /// <returns>Index of the right-most guessed letter in the SolveLetters list</returns>
        public int? RemoveLastLetterFromSolve()
        {
            int? nextIndex = this.GetPrevSolveIndex();
            // The range check guards against an index taken from a list of a different length than
            // SolveLetters.
            if (nextIndex != null && nextIndex >= 0 && nextIndex < this.SolveLetters.Count) {
                this.SolveLetters[(int)nextIndex] = Letter.None;
            }
            return nextIndex;
        }
        /// <summary>
        /// Adds a letter to the SolveLetters array at the next available index
        /// </summary>
        /// <returns>Index of the next SolveLetter, if it exists</returns>
        /// <param name="letter">Letter to add.</param>
        public int? AddLetterToSolve(Letter letter)
        {
            int? index = this.GetNextSolveIndex();

            if (index != null && index >= 0 && index < this.SolveLetters.Count) {
                this.SolveLetters[(int)index] = letter;
            }
            return index;
        }
        public void AddLetterToGuessed(Letter letter)
        {
            this.GuessedLetters.Add(letter);
        }
        public void AddLetterToGuessedByPlayer(Letter letter)
        {
            this.GuessedLettersByPlayer.Add(letter);
        }
        private int? GetPrevSolveIndex()
        {
            // This search only runs when the two lists line up. Otherwise it returns null, for
            // example before ResetSolveLetters is called.
            if (SolveLetters.Count == RevealedLetters.Count) {
                var initial = this.GetNextSolveIndex() - 1;
                // With no empty slot left, the search starts from the last tile. It then walks
                // left to the nearest tile not revealed, skipping revealed tiles because the
                // player cannot erase those.
                initial = initial == null || initial < 0 ? SolveLetters.Count - 1 : initial;
                if (initial != null && initial >= 0) {
                    for (int i = (int)initial; i >= 0; --i) {
                        if (RevealedLetters[i] == Letter.None) {
                            return i;
                        }
                    }
                }
            }
            return null;
        }
        public int? GetNextSolveIndex()
        {
            for (int i = 0; i < this.SolveLetters.Count; ++i) {
                // A slot is free only if it is neither typed nor revealed. RevealedLetters is
                // indexed with SolveLetters' count, so it must be at least as long.
                if (this.SolveLetters[i] == Letter.None && this.RevealedLetters[i] == Letter.None) {
                    return i;
                }
            }
            return null;
        }
        public bool IsSolveAttemptEmpty()
        {
            for (int i = 0; i < this.SolveLetters.Count; ++i) {
                // Only the first unrevealed slot decides the result: it is empty if nothing was
                // typed there. A fully revealed board reports false.
                if (this.RevealedLetters[i] == Letter.None)
                {
                    if (this.SolveLetters[i] == Letter.None) {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Builds the attempt from the letters in SolveLetters
        /// </summary>
        /// <returns>The current attempt.</returns>
        public string GetCurrentAttempt()
        {
            StringBuilder sb = new StringBuilder();
            foreach(var letter in this.SolveLetters) {
                sb.Append(letter.ToChar());
            }
            return sb.ToString();
        }
        /// <summary>
        /// This method OVERRIDES ALL revealed letters for the SolveLetters
        /// </summary>
        public bool BoardIsAutoSolved()
        {
            // SolveLetters is replaced with the revealed letters, which discards whatever the
            // player typed, before comparing with the answer.
            this.SolveLetters = new List<Letter>(this.RevealedLetters);
            return this.IsCurrentSolveAttemptCorrect();
        }
        public bool IsCurrentSolveAttemptCorrect()
        {
            return this.GetCurrentAttempt().Equals(this.TrimmedAnswer);
        }
        /// <summary>
        /// Are there any vowels remaining in the puzzle?
        /// </summary>
        public bool AreThereVowelsLeft()
        {
            foreach(char letter in this.PuzzleAnswer) {
                if(((Letter)letter).IsVowel() && !this.RevealedLetters.Contains((Letter)letter)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Are there any consonants remaining in the puzzle?
        /// </summary>
        public bool AreThereConsonantsLeft()
        {
            return KeyboardModel.CONSONANTS.Any(letter =>
                this.PuzzleAnswer.Contains(letter) && !this.RevealedLetters.Contains((Letter)letter));
        }
        /// <summary>
        /// The share of board tiles that have been revealed
        /// </summary>
        public float PercentageSolved()
        {
            // This gives NaN when the answer has no letters, because 0 is divided by 0.
            return (float)CorrectGuesses.Count / (float)RevealedLetters.Count;
        }
        public bool WouldLetterSolvePuzzle(Letter letter) {
            foreach(char c in this.TrimmedAnswer) {
                Letter l = (Letter)c;
                if(!this.RevealedLetters.Contains(l) && letter != l) {
                    return false;
                }
            }
            return true;
        }
        public bool SelectLetterIndex(int letterIndex, Letter letter) {
            WoFDebug.Assert(this.PuzzleAnswer != null, "Puzzle answer is null");
            if (RevealedLetters[letterIndex] == Letter.None)
            {
                RevealedLetters[letterIndex] = letter;
                return true;
            }
            return false;
        }
        /// <summary>
        /// <see cref="MeldeVex.Client.Assets.Scripts.Components.Board.BoardManager.SelectLetter(Letter)"/>
        /// </summary>
        /// <param name="letter">The letter whose instances to reveal</param>
        /// <returns>The count of revealed tiles</returns>
        public int SelectLetter(Letter letter)
        {
            WoFDebug.Assert(this.PuzzleAnswer != null, "Puzzle answer is null");
            // Splitting on the letter yields one more piece than there are matches. The piece
            // lengths give each match's position, so "BANANA" split on A gives B,N,N,"" and fills
            // indices 1, 3 and 5.
            string[] split = this.TrimmedAnswer.Split(new char[]{ letter.ToChar() });
            int amtLettersRevealed = split.Length - 1;
            if (amtLettersRevealed > 0) {
                int index = 0;
                foreach(string str in split) {
                    index += str.Length;
                    // This stops after the final match when the answer ends with the letter,
                    // leaving an empty last piece.
                    if(index >= this.TrimmedAnswer.Length) {
                        break;
                    }
                    RevealedLetters[index] = letter;
                    ++index;
                }
                return amtLettersRevealed;
            }
            return 0;
        }
        /// <summary>
        /// Gets the vowels guessed
        /// </summary>
        /// <returns>The vowels guessed.</returns>
        public List<Letter> VowelsGuessed()
        {
            List<Letter> vowels = new List<Letter>();
            foreach(var letter in this.GuessedLetters) {
                if(letter.IsVowel()) {
                    vowels.Add(letter);
                }
            }
            return vowels;
        }
        public void AddAllVowelsToGuessedLetters()
        {
            foreach(var letter in LetterExtensions.AllVowels) {
                this.AddLetterToGuessed(letter);
            }
        }
    }
}
