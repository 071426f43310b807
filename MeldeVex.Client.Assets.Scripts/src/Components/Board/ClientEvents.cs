/*
 * Defines read-only event payloads for the board: progress while the letters of a combo are
 * revealed, and which tile was tapped along with its letter.
 */
using System;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{

    public class LetterInComboRevealedArgs : EventArgs
    {
        public int LetterCounter { get; private set; }
        public int NumLetters { get; private set; }
        /// <summary>
        /// Values are set only here, and the private setters keep them fixed after construction.
        /// </summary>
        public LetterInComboRevealedArgs(int letterCounter, int numLetters)
        {
            this.LetterCounter = letterCounter;
            this.NumLetters = numLetters;
        }
    }

	public class BoardTileTappedArgs : EventArgs
	{
		public Letter Letter { get; private set; }

		public int TileIndex { get; private set; }

		public BoardTileTappedArgs(Letter letter, int tileIndex)
		{
			this.Letter = letter;
			this.TileIndex = tileIndex;
		}
	}
}
