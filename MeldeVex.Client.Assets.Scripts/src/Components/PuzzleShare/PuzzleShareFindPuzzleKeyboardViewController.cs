/*
 * Manages typing a puzzle code on the game's keyboard and raises SubmitButtonPressed when solve is
 * pressed. Init creates a KeyboardManager, aligns it to the view and starts input, with callbacks
 * for each key and for the end of input. Every change to the code goes through the PuzzleCode
 * setter, which copies it to the view's label. ConfigureKeyboard follows each change so that
 * backspace, solve and typing match the current length. ViewWillDisappear releases the manager, so
 * Init must run again before SetState or key input reaches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using TorneVik.Common;

using P = MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.PuzzleShareInfo;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareFindPuzzleKeyboardViewController : ViewController
    {
        public event EventHandler<PuzzleShareFindPuzzleKeyboardEventArgs> SubmitButtonPressed;

        #region Fields

        /// <summary>
        /// Backing value for PuzzleCode. It stays null until the first SetState with KEYBOARD.
        /// </summary>
        private string _puzzleCode;

        #endregion

        #region Properties

        private KeyboardManager KeyboardManager { get; set; }
        private string PuzzleCode {
            get {
                return _puzzleCode;
            }
            set {
                _puzzleCode = value;
                UpdatePuzzleCode(_puzzleCode);
            }
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Configures the keyboard before input begins, using the current code length, which counts
        /// as zero while the code is still null.
        /// </summary>
        public void Init(Transform placeholder)
        {
            PuzzleShareFindPuzzleKeyboardView view = GetView<PuzzleShareFindPuzzleKeyboardView>();
            view.Init(placeholder);
            
            KeyboardManager = new KeyboardManager();
            KeyboardManager.Init();            
            
            ConfigureKeyboard();
            
            KeyboardManager.AlignKeyboardToNode(view.KeyboardViewPlaceholder);
            KeyboardManager.BeginInput(null, KeyboardDidFinish, KeyNotifier);
        }

        /// <summary>
        /// Cleans up and drops the manager. The null check stops a second disappear from cleaning
        /// up twice.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            if (KeyboardManager != null)
            {
                KeyboardManager.Cleanup(null);
                KeyboardManager = null;
            }
        }

        #endregion

        public void SetState(PuzzleShareFindPuzzleKeyboardState state, string initialPuzzleCode = null)
        {
            var view = GetView<PuzzleShareFindPuzzleKeyboardView>();
            view.SetState(state);

            switch (state)
            {
                case PuzzleShareFindPuzzleKeyboardState.KEYBOARD:
                    // Entering KEYBOARD always replaces the code, with the initial code if one is
                    // given and otherwise with an empty string, as after a failed lookup.
                    PuzzleCode = initialPuzzleCode != null ? initialPuzzleCode : string.Empty;
                    ConfigureKeyboard();
                    break;
            }

        }

        #region Utilities

        private void ConfigureKeyboard()
        {
            // Solve is shown from 4 characters on, and typing stops at 10. For example,
            // "ABCD" can be submitted, and after 10 characters only clear or backspace work.
            var numberOfLettersInPuzzleCode = PuzzleCode == null ? 0 : PuzzleCode.Length;
            
            bool hasEnoughLetters = numberOfLettersInPuzzleCode >= PuzzleShareConstants.PuzzleShareUI.FindPuzzleMinuminCharacterAmount;

            // The first flag is on only when there is text to remove; the second shows solve.
            // Vowels are allowed so the whole alphabet types while solve is hidden.
            var spec = new KeyboardSpec(numberOfLettersInPuzzleCode > 0, hasEnoughLetters, false, false, false,
                                        false, false, false, allowVowels: true);
            
            KeyboardManager.ConfigureForSpec(spec);
            KeyboardManager.AllowTyping(numberOfLettersInPuzzleCode < PuzzleShareConstants.PuzzleShareUI.FindPuzzleMaximumCharacterAmount);
        }

        private void KeyboardDidFinish(KeyboardResult result)
        {
            switch (result.EndReason)
            {
                // Solve sends the current code out in the event args, with a null sender.
                case KeyboardEndReason.SolvePressed:
                    SubmitButtonPressed.InvokeIfNotNull(null, new PuzzleShareFindPuzzleKeyboardEventArgs(PuzzleCode));
                    break;
                case KeyboardEndReason.ClearButtonHeld:
                    // Holding clear empties the code. Reconfiguring then disables backspace and
                    // hides solve.
                    PuzzleCode = string.Empty;
                    ConfigureKeyboard();
                    break;
                // Other end reasons change nothing.
                default:
                    break;
            }
        }        

        private void KeyNotifier(char letter)
        {
            switch (letter)
            {
                case '/': // Backspace
                    // Relies on SetState having made PuzzleCode non-null. Backspace on an empty
                    // code is ignored. For example, "ABCD" becomes "ABC", and the reconfigure
                    // below hides solve again.
                    if (PuzzleCode.Length > 0)
                    {
                        PuzzleCode = PuzzleCode.Remove(PuzzleCode.Length - 1);
                    }
                    break;
                default: // Letter
                    // Any other character is appended as typed; for example, "ABC" plus 'D' gives
                    // "ABCD".
                    PuzzleCode += letter;
                    break;
            }

            // The keyboard is reconfigured after every key, so the solve button and typing
            // limit track the length.
            ConfigureKeyboard();
        }

        private void KeyboardClearButtonHeldHandler(object sender, System.EventArgs e)
        {
            PuzzleCode = string.Empty;
        }

        /// <summary>
        /// Keeps the view's label in step with each assignment to PuzzleCode.
        /// </summary>
        private void UpdatePuzzleCode(string puzzleCode)
        {
            var view = GetView<PuzzleShareFindPuzzleKeyboardView>();
            view.SetCode(puzzleCode);
        }

        #endregion
    }
}
