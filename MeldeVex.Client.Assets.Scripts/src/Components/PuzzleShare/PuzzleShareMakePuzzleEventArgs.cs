/*
 * Carries the phrase typed on the make-puzzle screen to SubmitButtonPressed handlers in its
 * read-only PuzzleWord.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareMakePuzzleEventArgs : EventArgs
    {
        public PuzzleShareMakePuzzleEventArgs(string data)
        {
            PuzzleWord = data;
        }

        public string PuzzleWord { get; private set; }
    }
}
