/*
 * Carries the code that was in the input when the keyboard's solve key ended input.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare {
    public class PuzzleShareFindPuzzleKeyboardEventArgs : EventArgs
    {
        public PuzzleShareFindPuzzleKeyboardEventArgs(string puzzleCode)
        {
            PuzzleCode = puzzleCode;
        }

        public string PuzzleCode { get; private set; }
    }
}
