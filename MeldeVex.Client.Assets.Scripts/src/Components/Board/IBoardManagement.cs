/*
 * Defines the board contract a game scene drives. Init, ShowBoard and Cleanup form the scene
 * lifecycle group, and LoadPuzzle sets up a puzzle. The cursor and keyboard members fill and clear
 * a solve attempt, the reveal members uncover letters, and the query members report what is
 * guessed, left or correct. Callers pass Action callbacks, most of them optional and null by
 * default, to hear when setup, showing, tile selection or a reveal ends.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public interface IBoardManagement
    {
        // Scene lifecycle
        void Init(Action completionHandler = null);
        void Cleanup();
        void ShowBoard(bool show, Action completionHandler = null);
        /// <summary>
        /// Returns a bool, and both flags have defaults, so a call with only the puzzle passes true
        /// for startTilesVisible and false for composingMode.
        /// </summary>
        bool LoadPuzzle(Puzzle puzzle, bool startTilesVisible = true, bool composingMode = false);

        // Cursor
        void BeginBoardTileSelect(HintTileSelectViewController selectionInterface,
            Action<BoardTileSelectedArgs> onComplete,
            Action<Vector3> onTutorialSetUp = null);
        void AbortTileSelect();
        void HideBoardLetter(int index);
        void SetCursorIndex(int? index, Letter? letter = null);
        void SetCursorIndexToNextSolve();
        void SetCursorVisible(bool visible);
        void AssignLetterToBoardTile(Letter letter, int index);

        // Solving
        bool RemoveLastLetterFromSolve();
        
        // Reveal
        void RevealAllLetters(IEnumerable<Letter> easyLetters = null, bool composingMode = false);
        /// <summary>
        /// Both reveal methods return a SkippableCoroutine. Yielding it waits until the reveal has
        /// finished. Calling Skip cuts short every skippable wait it is on or reaches later,
        /// including WaitForSeconds yields, which the handle wraps as skippable, so the reveal runs
        /// straight to its end.
        /// </summary>
        SkippableCoroutine RevealLettersLeftToRight(List<Letter> letters,
            Action onComplete, Action<LetterInComboRevealedArgs> onLetterRevealed = null);
        SkippableCoroutine RevealBoardLetter(Letter letter, bool isComboReveal, float startDelay = 0,
            Action onComplete = null, Action<LetterInComboRevealedArgs> onLetterRevealed = null);

        // Keyboard
        int? AddLetterToSolve(Letter letter);
        /// <summary>
        /// isBotTurn defaults to false; the list overload AddLettersToGuessed has no such flag.
        /// </summary>
        void AddLetterToGuessed(Letter letter, bool isBotTurn = false);
        void AddLettersToGuessed(List<Letter> letters);
        int SelectLetter(Letter letter);
        bool BoardIsFull();
        bool IsSolveAttemptEmpty();
        void BoardClearSolveLetters(bool wantCursor);
        void SetMagnifiedCursorLetter(Letter? letter);

        // Misc
        void AdjustVerticalPosition(float y);
        bool AreConsonantsAvailable();
        bool AreVowelsAvailable();
        int EmptyTileCount();
        int FullTileCount();
        List<int> IndicesRemaining();
        List<Letter> ConsonantsRemaining();
        int GetLetterCount(Letter letter);
        bool OneLetterLeft();
        /// <summary>
        /// GuessedLetters, GuessedVowels and GuessedConsonants return HashSets, so each letter
        /// appears at most once in a result.
        /// </summary>
        HashSet<Letter> GuessedLetters();
        HashSet<Letter> GuessedVowels();
        HashSet<Letter> GuessedConsonants();
        string GetCurrentAttempt();
        bool AllLettersRevealed();
        string TrimmedAnswer();
        bool CurrentAttemptIsCorrect();
        bool BoardIsAutoSolved();
        void SetBoardRenderLayer(int layer);
        void ApplyRoundEndBoardEffect(bool playerSolvedPuzzle);
        void ApplyNewRoundBoardEffect();
        void PlayTileIntros(Action onComplete);
        void SetTileBlue(int index, bool isBlue);
        void SetRimLighting(Material rimLightMaterial);
    }
}
