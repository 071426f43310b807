/*
 * Holds a bot's chosen move: the move type, the slice and the letter guess result, plus a
 * completion routine that runs as an IEnumerator. ExecuteMoveCompletion passes the move itself to
 * that routine.
 */
using System;
using System.Collections;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots {
    public class LetterResult {
        public Letter Letter {
            get;
            set;
        }

        /// <summary>
        /// True when at least one letter matched: a NumCorrect of 2 gives true, and 0 gives false.
        /// </summary>
        public bool GoodGuess {
            get {
                return NumCorrect > 0;
            }
        }

        public int NumCorrect {
            get;
            set;
        }
    }

    public class BotMove {
        public BotMove( MoveType move, Slice slice, LetterResult guess, Func<BotMove, IEnumerator> completionHandler ) {
            Move = move;
            Slice = slice;
            LetterGuessResult = guess;
            Completion = completionHandler;
            // HideAfterRendering defaults to true, and callers can clear it afterwards.
            HideAfterRendering = true;
        }

        public MoveType Move {
            get;
            private set;
        }

        public Slice Slice {
            get;
            private set;
        }

        public LetterResult LetterGuessResult {
            get;
            private set;
        }

        private Func<BotMove, IEnumerator> Completion {
            get;
            set;
        }

        public bool HideAfterRendering {
            get;
            set;
        }

        public IEnumerator ExecuteMoveCompletion() {
            return Completion( this );
        }
    }
}
