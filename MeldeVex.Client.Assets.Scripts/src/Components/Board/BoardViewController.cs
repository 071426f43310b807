/*
 * Wraps a BoardView so game code can drive the letter board: loading and updating puzzles,
 * revealing, hiding and assigning tiles, moving the cursor tile and switching named board effect
 * states. Each call fetches the view afresh with GetView<BoardView>() and forwards to it. The
 * view's combo-reveal and hint-tap events are subscribed in ViewDidLoad and dropped in
 * ViewWillDisappear. Reveal calls store a callback that the combo handler later invokes, and taps
 * only reach TileSelected while tile selection is switched on.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Services;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public class BoardViewController : ViewController
    {
        /// <summary>
        /// Effect state names passed to the view; the round-end names "Win" and "Incorrect" are
        /// written inline in ApplyRoundEndBoardEffect instead.
        /// </summary>
        private const string HintEffectState = "Hint";
        private const string IntroEffectState = "Intro";
        
        internal event EventHandler<BoardTileTappedArgs> TileSelected;

        protected override bool LookForOrphanViewInScene
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Holds the callback of the most recent reveal call; each reveal overwrites it, with null
        /// when none is given, so a later reveal replaces an earlier one's callback.
        /// </summary>
        private Action<LetterInComboRevealedArgs> RevealedLetterInCombo { get; set; }

        /// <summary>
        /// Starts false, so SetupTileSelection(false) before any enabling call returns at once
        /// without touching the view or the effect state.
        /// </summary>
        private bool TileSelectionAllowed { get; set; }
        
        internal Material RimLightsMaterial
        {
            set
            {
                // Routed through ExecuteWhenLoaded because the BoardView may not be loaded yet
                // when this is set.
                ExecuteWhenLoaded(() => GetView<BoardView>().RimLightsMaterial = value);
            }
        }

        internal void AdjustVerticalPosition(float y)
        {
            GetView<BoardView>().AdjustVerticalPosition(y);
        }

        internal void PlayTileIntros(Action onComplete)
        {
            GetView<BoardView>().PlayTileIntros(onComplete);
            
            // The start-of-round audio plays straight away, not after the intros finish;
            // onComplete is only handed to the view.
            Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.StandardRound.Start);
        }

        internal SkippableCoroutine RevealLettersLeftToRight(List<Letter> letters, Action onComplete, Action<LetterInComboRevealedArgs> onLetterRevealed = null)
        {
            // Stored before the reveal starts so the combo handler already has it when the view
            // raises its first LetterInComboRevealed.
            RevealedLetterInCombo = onLetterRevealed;

            return GetView<BoardView>().RevealBoardTilesLeftToRight(letters, onComplete);
        }

        internal SkippableCoroutine RevealBoardLetter(Letter letter, bool isComboReveal, float startDelay = 0, Action onComplete = null, Action<LetterInComboRevealedArgs> onLetterRevealed = null)
        {
            RevealedLetterInCombo = onLetterRevealed;

            return GetView<BoardView>().RevealBoardTileForLetter(letter, isComboReveal, startDelay, onComplete);
        }
        
        internal void RevealSingleBoardTile(int index, Action onComplete = null)
        {
            GetView<BoardView>().RevealSingleBoardTile(index, true, 0, onComplete);
        }

        internal int GetRightmostLetterIndex()
        {
            return GetView<BoardView>().RightmostAnswerTile;
        }

        internal void HideBoardLetter(int index)
        {
            GetView<BoardView>().ShowBoardTile(index, false);
        }

        /// <summary>
        /// Returns the view's load result; in composing mode the cursor tile is put at the end,
        /// otherwise it is hidden.
        /// </summary>
        internal bool LoadPuzzle(Puzzle puzzle, bool startTilesVisible = true, bool composingMode = false)
        {
            var successfullyLoadedPuzzle = GetView<BoardView>().LoadPuzzle(puzzle.Answer, startTilesVisible, composingMode);

            if (composingMode)
            {
                SetCursorTileAtTheEnd();
            }
            else
            {
                HideCursorTile();
            }

            return successfullyLoadedPuzzle;
        }

        internal LetterBoardFormatter.Result<LetterBoardLayoutDescriptor> UpdatePuzzle(Puzzle puzzle)
        {
            var result = GetView<BoardView>().UpdatePuzzle(puzzle.Answer);

            // Unlike LoadPuzzle, the cursor is always moved to the end here, whatever the update
            // result.
            SetCursorTileAtTheEnd();

            return result;
        }

        internal void AssignLetterToBoardTile(Letter letter, int index)
        {
            GetView<BoardView>().AssignLetterToBoardTile(letter, index);
        }

        /// <summary>
        /// The cursor moves to index, which may be null; with an index, the tile there gets letter
        /// when one is supplied and is hidden otherwise.
        /// </summary>
        internal void SetCursorIndex(int? index, Letter? letter = null)
        {
            GetView<BoardView>().SetCursorTile(index);

            if (index.HasValue)
            {
                if (letter.HasValue)
                {
                    AssignLetterToBoardTile(letter.Value, index.Value);
                }
                else
                {
                    HideBoardLetter(index.Value);
                }
            }
        }

        internal void AssignBoardLetterList(List<Letter> letters)
        {
            // Letter i goes to tile i from index 0, so the list must line up with the board's tile
            // order.
            for(int i = 0; i < letters.Count; i++)
            {
                GetView<BoardView>().AssignLetterToBoardTile(letters[i], i);
            }
        }

        internal void RevealAllLetters(IEnumerable<Letter> easyLetters = null, bool composingMode = false)
        {
            GetView<BoardView>().RevealAllTiles(easyLetters, composingMode);
        }

        internal void SetTileBlue(int index, bool isBlue)
        {
            var boardView = GetView<BoardView>();
            boardView.SetTileBlue(index, isBlue);
        }

        internal void ApplyNewRoundBoardEffect()
        {
            SetBoardEffectsState(IntroEffectState);
        }

        internal void ApplyRoundEndBoardEffect(bool playerSolvedPuzzle)
        {
            // All letters are revealed first so the board is complete when the win or incorrect
            // effect is applied.
            RevealAllLetters();
            SetBoardEffectsState(playerSolvedPuzzle ? "Win" : "Incorrect");
        }

        internal void SetBoardEffectsState(string settingName)
        {
            GetView<BoardView>().SetBoardEffectState(settingName);
        }

        internal void SetupTileSelection(bool allowed = true)
        {
            // A call with the current value returns early, so the view setup and effect switch run
            // only on a change.
            if (TileSelectionAllowed == allowed)
            {
                return;
            }

            var boardView = GetView<BoardView>();
            boardView.SetupTileSelection(allowed);
            // Enabling selection switches to the hint effect; disabling goes back to the intro
            // effect.
            SetBoardEffectsState(allowed ? HintEffectState : IntroEffectState);
            TileSelectionAllowed = allowed;
        }

        internal Vector3 SetupHintTutorialTileSelection()
        {
            // Precondition: selection must still be off; this method then turns it on itself, so a
            // later SetupTileSelection(true) returns early.
            WoFDebug.Assert(!TileSelectionAllowed, "Tile selection allowed before hint tutorial even started? There's something wrong with the tutorial logic.");
            
            var boardView = GetView<BoardView>();
            var result = boardView.SetupHintTutorialTileSelection();
            
            SetBoardEffectsState(HintEffectState);
            TileSelectionAllowed = true;

            return result;
        }

        protected override void ViewDidLoad()
        {
            var v = GetView<BoardView>();

            v.Init();

            // Undone in ViewWillDisappear; if the pairs got out of balance, a view that loads
            // again would run each handler twice.
            v.LetterInComboRevealed += NextLetterInComboRevealed;
            v.HintTileSelected += BoardTileSelectedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var v = GetView<BoardView>();

            v.LetterInComboRevealed -= NextLetterInComboRevealed;
            v.HintTileSelected -= BoardTileSelectedHandler;
        }

        private void NextLetterInComboRevealed(object sender, LetterInComboRevealedArgs e)
        {
            // Hands the current reveal's stored callback a fresh args object carrying the same
            // counter and count.
            CoEx.SafeCall(RevealedLetterInCombo, new LetterInComboRevealedArgs(e.LetterCounter, e.NumLetters));
        }
        
        private void SetCursorTileAtTheEnd()
        {
            GetView<BoardView>().SetCursorTileAtTheEnd();
        }

        private void HideCursorTile()
        {
            GetView<BoardView>().HideCursorTile();
        }

        private void BoardTileSelectedHandler(object sender, BoardTileTappedArgs args)
        {
            // Taps while selection is off are ignored: no effect plays and TileSelected is not
            // raised; otherwise the effect plays before listeners hear of the tap.
            if (TileSelectionAllowed)
            {
                var view = GetView<BoardView>();

                if (view != null)
                {
                    view.PlayTileSelectedEffect(args.TileIndex);
                }

                TileSelected.InvokeIfNotNull(this, args);
            }
        }
    }
}
