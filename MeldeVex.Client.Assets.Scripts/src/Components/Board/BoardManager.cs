using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Services;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    /**
 * This is the main controller for the board. The board deals with the WoF letter
 * board and everything to do with it (hints, etc).
 */

    public class BoardManager : IBoardManagement
    {
        private BoardViewController BoardVC {
            get;
            set;
        }
        private BoardModel BoardModel {
            get;
            set;
        }
        private HintTileSelectViewController TileSelectVC {
            get;
            set;
        }
        /// populated when BeginBoardTileSelect is called, nulled after TileSelectCancelledHandler or BoardTileSelectedHandler
        private Action<BoardTileSelectedArgs> TileSelectedCallback {
            get;
            set;
        }
        public BoardManager()
        {

        }
        public void Init(Action completionHandler = null)
        {
            BoardModel = new BoardModel();
            ConfigureBoardVC(completionHandler);
            SetCursorVisible(false);
        }
        public void Cleanup()
        {
            this.BoardModel = null;
            CleanupBoardVC();
            CleanUpTileSelectVC();
        }
        public void ShowBoard(bool show, Action completionHandler = null)
        {
            this.BoardVC.SetViewIsVisible(show, animated: true, onComplete: completionHandler);
        }
        /// <summary>
        /// Loads a new answer into the model, which resets RevealedLetters to one empty slot per
        /// letter, then hands the puzzle to the view. A null answer becomes an empty string so the
        /// model's setter can call ToUpper on it.
        /// </summary>
        public bool LoadPuzzle(Puzzle puzzle, bool startTilesVisible = true, bool composingMode = false)
        {
            if(puzzle.Answer == null) {
                puzzle.Answer = String.Empty;
            }
            WoFDebug.Log("BoardModel: " + this.BoardModel);
            WoFDebug.Log("puzzle: " + puzzle);
            // The model must get the answer before the view loads it, because later board queries
            // index RevealedLetters by the trimmed answer's length.
            this.BoardModel.PuzzleAnswer = puzzle.Answer;
            WoFDebug.Log(String.Format("Puzzle Answer = {0}", this.BoardModel.PuzzleAnswer));
            return BoardVC.LoadPuzzle(puzzle, startTilesVisible, composingMode);
        }

        public LetterBoardFormatter.Result<LetterBoardLayoutDescriptor> UpdatePuzzle (Puzzle puzzle)
        {
            return BoardVC.UpdatePuzzle(puzzle);
        }

        ///<summary>Lets the board, any any delegate interfaces know that we are about to get Tile Select taps
        ///onComplete action is called when either BoardTileSelectedHandler or TileSelectCancelledHandler or are hit.
        //relies on Connect interface having a delegate that we can listen into
        //be sure to run: CloseHintTileSelect(Completion) or EndBoardTileSelect to clean up view state
        ///</summary>
        public void BeginBoardTileSelect(HintTileSelectViewController selectionInterface, Action<BoardTileSelectedArgs> onComplete, Action<Vector3> onTutorialSetUp = null)
        {
            // Only one tile select may be pending at a time. The callback and the selection view
            // are cleared together in EndTileSelection, so a second Begin before the first ends
            // trips these asserts.
            WoFDebug.Assert(this.TileSelectedCallback == null, "Already waiting on a TileSelectedCallback!");
            this.TileSelectedCallback = onComplete;
            WoFDebug.Assert(this.TileSelectVC == null, "TileSelectVC already exists!");
            this.TileSelectVC = selectionInterface;
            // The cancel handler is subscribed after the view is registered. CleanUpTileSelectVC
            // unsubscribes it and removes the view, so each Begin must be paired with exactly one
            // end path.
            Singleton<ViewManager>.Instance.AddViewController(this.TileSelectVC);
            this.TileSelectVC.TileSelectCancelled += this.TileSelectCancelledHandler;
            // With a tutorial callback, the view prepares the tutorial tile and returns its
            // position for the caller. Otherwise plain tile selection is switched on.
            if(onTutorialSetUp != null) {
                Vector3 tutorialDestination = BoardVC.SetupHintTutorialTileSelection();
                CoEx.SafeCall(onTutorialSetUp, tutorialDestination);
            } else {
                BoardVC.SetupTileSelection(true);
            }
        }
        public void AbortTileSelect()
        {
            this.EndTileSelection(BoardTileSelectedArgs.ResultType.Aborted);
        }
        public void HideBoardLetter(int index)
        {
            BoardVC.HideBoardLetter(index);
        }
        public void SetCursorIndex(int? index = null, Letter? letter = null)
        {
            BoardVC.SetCursorIndex(index, letter);
        }
        /// Places cursor above the next empty index in the SolveLetters list
        public void SetCursorIndexToNextSolve()
        {
            int? nextIndex = BoardModel.GetNextSolveIndex();
            SetCursorIndex(nextIndex);
        }
        public void SetCursorVisible(bool visible)
        {
            int? newPosition = visible ?
                BoardModel.GetNextSolveIndex() :
                null;
            SetCursorIndex(newPosition);
        }
        public void AssignLetterToBoardTile(Letter letter, int index)
        {
            BoardVC.AssignLetterToBoardTile(letter, index);
        }
        public bool RemoveLastLetterFromSolve()
        {
            // The model clears the right-most letter the player typed into an unrevealed slot and
            // returns its index, or null when nothing was removed. Only then is that tile hidden
            // on the board.
            int? prevIndex = this.BoardModel.RemoveLastLetterFromSolve();
            bool removed = false;
            if (prevIndex.HasValue) {
                this.HideBoardLetter(prevIndex.Value);
                removed = true;
            }

            //set the cursor above that tile
            SetCursorIndex(this.BoardModel.GetNextSolveIndex());
            return removed;
        }
        public void RevealAllLetters(IEnumerable<Letter> easyLetters = null, bool composingMode = false)
        {
            BoardVC.RevealAllLetters(easyLetters, composingMode);
        }
        public SkippableCoroutine RevealLettersLeftToRight(List<Letter> letters, Action onComplete, Action<LetterInComboRevealedArgs> onLetterRevealed = null)
        {
            return BoardVC.RevealLettersLeftToRight(letters, onComplete, onLetterRevealed);
        }
        public SkippableCoroutine RevealBoardLetter(Letter letter, bool isComboReveal, float startDelay = 0f, Action onComplete = null, Action<LetterInComboRevealedArgs> onLetterRevealed = null)
        {
            return BoardVC.RevealBoardLetter(letter, isComboReveal, startDelay, onComplete, onLetterRevealed);
        }
        public void RevealSingleBoardTile(int tileIndex, Action onComplete = null)
        {
            BoardVC.RevealSingleBoardTile(tileIndex, onComplete);
        }

        public int? AddLetterToSolve(Letter letter)
        {
            return BoardModel.AddLetterToSolve(letter);
        }
        public void AddLetterToGuessed(Letter letter, bool isBotTurn = false)
        {
            this.BoardModel.AddLetterToGuessed(letter);
            if(!isBotTurn) {
                this.BoardModel.AddLetterToGuessedByPlayer(letter);
            }
        }
        public void AddLettersToGuessed(List<Letter> letters)
        {
            foreach(var letter in letters) this.AddLetterToGuessed(letter);
        }
        public bool BoardIsFull()
        {
            return this.BoardModel.AllLettersSolved;
        }
        public bool IsSolveAttemptEmpty()
        {
            return this.BoardModel.IsSolveAttemptEmpty();
        }
        public void BoardClearSolveLetters(bool wantCursor)
        {
            // The view is redrawn from the revealed letters first, which wipes the typed solve
            // letters from the tiles. Only then are the model's SolveLetters reset to match.
            this.BoardVC.AssignBoardLetterList(this.BoardModel.RevealedLetters);
            this.BoardModel.ResetSolveLetters();
            int? index = null;
            if (wantCursor) {
                index = this.BoardModel.GetNextSolveIndex();
                // When every slot is filled or revealed there is no next index. The cursor then
                // falls back to tile 0 instead of being hidden.
                if (index == null) {
                    index = 0;
                }
            }
            SetCursorIndex(index);
        }
        public void SetMagnifiedCursorLetter(Letter? letter)
        {
            int? index = this.BoardModel.GetNextSolveIndex();
            // No cursor is shown when the attempt is already full.
            if (index != null) {
                SetCursorIndex(index, letter);
            }
        }
        public void AdjustVerticalPosition(float y)
        {
            BoardVC.AdjustVerticalPosition(y);
        }
        public bool AreConsonantsAvailable()
        {
            return BoardModel.AreThereConsonantsLeft();
        }
        public bool AreVowelsAvailable()
        {
            return BoardModel.AreThereVowelsLeft();
        }
        /// returns the Number of empty tiles. If this function and FullTileCount() does not add to the Total
        /// Number of tiles there are missing tiles in the animation cycle and are not being tracked correctly!
        public int EmptyTileCount()
        {
            // Total tiles equals the trimmed answer's length, and full tiles are those with a
            // revealed letter. For example, with 10 tiles and 3 revealed, this returns 7.
            return this.BoardModel.RevealedLetters.Count - this.FullTileCount();
        }
        /// returns the Number of full tiles. If this function and FullTileCount() does not add to the Total
        /// Number of tiles there are missing tiles in the animation cycle and are not being tracked correctly!
        public int FullTileCount()
        {
            return this.BoardModel.CorrectGuesses.Count;
        }
        public List<int> IndicesRemaining()
        {
            List<int> indicesRemaining = new List<int>();
            for(int i = 0; i < this.BoardModel.RevealedLetters.Count; i++) {
                if(this.BoardModel.RevealedLetters[i] == Letter.None) {
                    indicesRemaining.Add(i);
                }
            }
            return indicesRemaining;
        }
        public int GetLetterCount(Letter letter)
        {
            var letterChar = letter.ToChar();
            // This counts occurrences in the trimmed answer, so spaces and punctuation never
            // match.
            return this.BoardModel.TrimmedAnswer.Count(t => letterChar == t);
        }
        public List<Letter> ConsonantsRemaining()
        {
            List<Letter> remainingConsonants = new List<Letter>();
            foreach(char letter in KeyboardModel.CONSONANTS) {
                // A consonant counts as remaining when it appears in the answer and no tile has
                // revealed it yet. Letters the player has only typed into the solve attempt do not
                // count as revealed.
                if(this.BoardModel.PuzzleAnswer.IndexOf(letter) >= 0 &&
                    !this.BoardModel.RevealedLetters.Contains((Letter)letter)) {
                    remainingConsonants.Add((Letter)letter);
                }
            }
            return remainingConsonants;
        }
        public bool OneLetterLeft()
        {
            
            return this.BoardModel.RevealedLetters.FindAll(x => x == Letter.None).Count == 1;
        }
        public HashSet<Letter> GuessedLetters()
        {
            // This returns a copy, so callers cannot change the model's set.
            // GuessedLettersByPlayer and CorrectGuessedLetters below return the model's own list
            // or a freshly built one.
            return new HashSet<Letter>(this.BoardModel.GuessedLetters);
        }
        public List<Letter> GuessedLettersByPlayer()
        {
            return this.BoardModel.GuessedLettersByPlayer;
        }
        public List<Letter> CorrectGuessedLetters()
        {
            return this.BoardModel.CorrectGuesses;
        }
        public HashSet<Letter> GuessedVowels()
        {
            HashSet<Letter> vowelsGuessed = new HashSet<Letter>(this.BoardModel.GuessedLetters);
            // A vowel set is formed by removing all consonants from the guessed letters. Any
            // guessed letter that is neither consonant nor vowel would stay in it.
            vowelsGuessed.ExceptWith(LetterExtensions.AllConsonants);
            return vowelsGuessed;
        }
        public HashSet<Letter> GuessedConsonants()
        {
            HashSet<Letter> vowelsGuessed = new HashSet<Letter>(this.BoardModel.GuessedLetters);
            vowelsGuessed.ExceptWith(LetterExtensions.AllVowels);
            return vowelsGuessed;
        }
        /// <summary>
        /// Returns the answer assembled by the player so far.
        /// Provides Math.Abs(Solveletters.Count - RevealedLetters.Count()]) number of null placeholders for remaining
        /// unguessed letters.
        /// </summary>
        public string GetCurrentAttempt()
        {
            return this.BoardModel.GetCurrentAttempt();
        }
        public string TrimmedAnswer()
        {
            return this.BoardModel.TrimmedAnswer;
        }
        public bool CurrentAttemptIsCorrect()
        {
            // The attempt has one char per slot, including unfilled ones, so it can only equal the
            // trimmed answer once every slot holds the right letter.
            return this.GetCurrentAttempt().Equals(this.TrimmedAnswer());
        }
        public bool BoardIsAutoSolved()
        {
            return this.BoardModel.BoardIsAutoSolved();
        }
        public bool AllLettersRevealed()
        {
            return !this.BoardModel.RevealedLetters.Contains(Letter.None);
        }
        public List<Letter> RevealedLetters()
        {
            return new List<Letter>(this.BoardModel.RevealedLetters);
        }
        /// <summary>
        /// Finds all instances of a particular letter in a puzzle and reveals them
        /// without regard to game-specific criterion (e.g. consonants, vowels, etc)
        /// </summary>
        /// <param name="letter">The letter to reveal</param>
        /// <returns>The amount of tiles revealed</returns>
        public int SelectLetter(Letter letter)
        {
            return this.BoardModel.SelectLetter(letter);
        }
        /// <summary>
        /// Changes the render layer of the board view controller and the view controllers within it recursively
        /// </summary>
        /// <param name="layer">The render layer, typically defined in Render Layers util. Values defined start at 0 and increment by 1 for higher prioritizied layers.</param>
        public void SetBoardRenderLayer(int layer)
        {
            this.BoardVC.gameObject.ChangeLayerRecursively(layer);
        }
        /// <summary>
        /// Applies a board effect cascade at the end of a round starting at the leftmost tile.
        /// If the board is filled in when this is called then this will start at the Tile indexed at 0
        /// </summary>
        /// <param name="playerSolvedPuzzle">True if the player solved the puzzle</param>
        public void ApplyRoundEndBoardEffect(bool playerSolvedPuzzle)
        {
            this.BoardVC.ApplyRoundEndBoardEffect(playerSolvedPuzzle);
        }
        public void ApplyNewRoundBoardEffect()
        {
            this.BoardVC.ApplyNewRoundBoardEffect();
        }
        public void PlayTileIntros(Action onComplete)
        {
            this.BoardVC.PlayTileIntros(onComplete);
        }
        public void SetTileBlue(int index, bool isBlue)
        {
            this.BoardVC.SetTileBlue(index, isBlue);
        }

        public void SetRimLighting(Material rimLightMaterial)
        {
            BoardVC.RimLightsMaterial = rimLightMaterial;
        }

        #region Private methods

        private void ConfigureBoardVC(Action completionHandler)
        {
            // On a repeat Init the existing view is kept and the completion runs at once. Only the
            // first call creates the view and subscribes TileSelected.
            if (BoardVC != null) {
                CoEx.SafeCall(completionHandler);
                return;
            }
            BoardVC = ViewControllerExtensions.InstantiateRoot3DViewController<BoardViewController>();
            BoardVC.TileSelected += this.BoardTileSelectedHandler;
            Singleton<ViewManager>.Instance.AddViewController(BoardVC, completionHandler);
        }
        private void CleanupBoardVC()
        {
            if(BoardVC != null) {
                BoardVC.TileSelected -= this.BoardTileSelectedHandler;
                Singleton<ViewManager>.Instance.RemoveViewController(BoardVC);
                BoardVC = null;
            }
        }
        private void CleanUpTileSelectVC()
        {
            if (this.TileSelectVC != null) {
                TileSelectVC.TileSelectCancelled -= this.TileSelectCancelledHandler;
                Singleton<ViewManager>.Instance.RemoveViewController(TileSelectVC);
                TileSelectVC = null;
            }
        }
        /// <summary>
        /// Cleans up state and then calls the person who started the TileSelect (see BeginBoardTileSelect)
        /// </summary>
        private void EndTileSelection(BoardTileSelectedArgs.ResultType resultType, BoardTileTappedArgs tapArgs = null)
        {
            // State is cleared and the callback taken out before the callback is invoked. This
            // lets the callback start a new tile select without tripping the asserts in
            // BeginBoardTileSelect.
            BoardVC.SetupTileSelection(false);
            this.CleanUpTileSelectVC();
            WoFDebug.Assert(this.TileSelectedCallback != null, "TileSelectedCallback is null");
            var callback = this.TileSelectedCallback;
            this.TileSelectedCallback = null;
            var completionArgs = new BoardTileSelectedArgs(resultType, tapArgs);
            CoEx.SafeCall(callback, completionArgs);
        }
        private void BoardTileSelectedHandler(object sender, BoardTileTappedArgs e)
        {
            this.EndTileSelection(BoardTileSelectedArgs.ResultType.Selected, e);
        }
        private void TileSelectCancelledHandler(object sender, EventArgs args)
        {
            this.EndTileSelection(BoardTileSelectedArgs.ResultType.Cancelled);
        }

        #endregion // Private methods
    }
}
