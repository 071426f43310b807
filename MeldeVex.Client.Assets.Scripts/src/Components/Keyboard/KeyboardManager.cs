/*
 * Drives on-screen keyboard input for a board. Init builds and subscribes to one keyboard view
 * controller. ConfigureForSpec must then install a KeyboardModel built from a KeyboardSpec, and
 * BeginInput opens a session with a fresh KeyboardResult and a completion callback. Key presses
 * from the view delete or add letters on the board through IBoardManagement, or pass characters to
 * an optional notifier. Session ends (filled or unfilled board, solve, hint, pass, clear, abort)
 * are reported through EndInput. Every change to the model is followed by UpdateKeyboard, so the
 * view redraws from the model.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using System.Collections.Generic;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    /// <summary>
    /// Immutable keyboard setup passed to ConfigureForSpec. Only EnableDelete and EnableSubmit can
    /// change after construction.
    /// </summary>
    public class KeyboardSpec
    {
        //Constructor w/ named and optional values
        public KeyboardSpec(
            bool enableDelete = false,
            bool showSolve = false,
            bool showPass = false,
            bool showHintRow = false,
            bool showHintButton = false,
            bool hintLetterButtonAvailable = false,
            bool showEndShowButton = false,
            bool showSpecialRow = false,
            bool showSubmit = false,
            bool enableSubmit = false,
            bool showNumeric = false,
            bool isSolving = false,
            int panelDepth = UISettings.BaseDepths.ShowDepths.KeyboardPanelDepth,
            float buttonCooldown = UISettings.GuessLetterKeyboardInputCooldown,
            string passConfirmationText = "Are you sure you want to pass your turn?",
            string outOfHintsText = null,
            bool allowConsonants = true,
            bool allowVowels = false,
            bool oneKeyOnly = false,
            bool boardEntry = true,
            Letter keyHighlight = Letter.None,
            List<Letter> preDisabledLetters = null)
        {
            EnableDelete = enableDelete;
            ShowSolve = showSolve;
            ShowPass = showPass;
            ShowHintRow = showHintRow;
            ShowHintButton = showHintButton;
            HintLetterButtonAvailable = hintLetterButtonAvailable;
            ShowEndShowButton = showEndShowButton;
            ShowSpecialRow = showSpecialRow;
            ShowSubmit = showSubmit;
            EnableSubmit = enableSubmit;
            ShowNumeric = showNumeric;
            IsSolving = isSolving;
            PanelDepth = panelDepth;
            ButtonCooldown = buttonCooldown;
            PassConfirmationText = passConfirmationText;
            OutOfHintsText = outOfHintsText;
            AllowConsonants = allowConsonants;
            AllowVowels = allowVowels;
            OneKeyOnly = oneKeyOnly;
            BoardEntry = boardEntry;
            KeyHighlight = keyHighlight;
            // Copies the caller's list, so later changes to it do not reach the spec. A null
            // argument gives an empty list.
            PreDisabledLetters = new List<Letter>(preDisabledLetters ?? new List<Letter>());
        }     

        public bool EnableDelete { get; set; }
        public bool ShowSolve { get; private set; }
        public bool ShowPass { get; private set; }
        public bool ShowHintRow { get; private set; }
        public bool ShowHintButton { get; private set; }
        public bool HintLetterButtonAvailable { get; private set; }
        public bool ShowEndShowButton { get; private set; }
        public bool ShowSpecialRow { get; private set; }
        public bool ShowSubmit { get; private set; }
        public bool EnableSubmit { get; set; }
        public bool ShowNumeric { get; private set; }
        public bool IsSolving { get; private set; }
        public int PanelDepth { get; private set; }
        public float ButtonCooldown { get; private set; }
        public string PassConfirmationText { get; private set; }
        public string OutOfHintsText { get; private set; }
        public bool AllowConsonants { get; private set; }
        public bool AllowVowels { get; private set; }
        public bool OneKeyOnly { get; private set; }
        public bool BoardEntry { get; private set; }
        public Letter KeyHighlight { get; private set; }
        public List<Letter> PreDisabledLetters { get; private set; }
    }

    /// <summary>
    /// Handed to the completion handler when input ends. The same instance is reused for every end
    /// reported in one session.
    /// </summary>
    public class KeyboardResult
    {
        /// <summary>
        /// Written only when a key is accepted as a letter. Delete and solve keys leave it
        /// unchanged.
        /// </summary>
        public Letter LastKeyPressed { get; set; }
        public KeyboardEndReason EndReason { get; set; }
    }

    public class KeyboardManager : IKeyboardManagement
    {
        private KeyboardViewController KeyboardVC { get; set; }
        private KeyboardModel KeyboardModel { get; set; }

        private KeyboardResult Result { get; set; }

        private Action<KeyboardResult> CompletionHandler { get; set; }
        private Action<char> KeyNotifier { get; set; }

        private IBoardManagement BoardManagement { get; set; }

        /// <summary>
        /// True between BeginInput and the next EndInput. InputInProgress reports it.
        /// </summary>
        private bool InputOpen { get; set; }

        public void Init()
        {
            // A second Init would create another view controller and subscribe the handlers twice.
            WoFDebug.Assert(KeyboardVC == null, "KeyboardVC already exists! Init() should only be called once!");

            KeyboardVC = ViewControllerExtensions.InstantiateUiViewController<KeyboardViewController>();
            Singleton<ViewManager>.Instance.AddViewController(KeyboardVC);
            KeyboardVC.Init();

            // The view's events are the only entry points for key, clear, magnify, pass and hint
            // input.
            KeyboardVC.ButtonWasPressed += KeyboardButtonPressedHandler;
            KeyboardVC.ClearButtonHeld += KeyboardClearButtonHeldHandler;
            KeyboardVC.ButtonMagnified += KeyboardButtonMagnifiedHandler;
            KeyboardVC.SolveAttemptPassed += KeyboardSolveAttemptPassedHandler;
            KeyboardVC.PlayerHintRequested += PlayerHintRequestedHandler;

            InputOpen = false;
        }

        public void ConfigureForSpec(KeyboardSpec spec)
        {
            // Replacing the model discards earlier per-key enable changes. The view then redraws
            // from the new spec.
            KeyboardModel = new KeyboardModel(spec);
            KeyboardVC.UpdateKeyboard(KeyboardModel);
        }

        public void Cleanup(Action completionHandler = null)
        {
            // When no view controller exists this does nothing, and completionHandler is not
            // invoked.
            if (KeyboardVC != null)
            {
                KeyboardVC.ButtonWasPressed -= KeyboardButtonPressedHandler;
                KeyboardVC.ClearButtonHeld -= KeyboardClearButtonHeldHandler;
                KeyboardVC.ButtonMagnified -= KeyboardButtonMagnifiedHandler;
                KeyboardVC.SolveAttemptPassed -= KeyboardSolveAttemptPassedHandler;

                // The view manager receives the completion callback and runs the removal. Nulling
                // the field makes a second Cleanup a no-op.
                Singleton<ViewManager>.Instance.RemoveViewController(KeyboardVC, completionHandler);
                KeyboardVC = null;
            }
        }

        public void BeginInput(IBoardManagement boardManagement, Action<KeyboardResult> completionHandler, Action<char> keyNotifier = null)
        {
            // BeginInput reads KeyboardModel.Spec, so ConfigureForSpec must run first.
            WoFDebug.Assert(KeyboardModel != null, "KeyboardModel is null! Call ConfigureForSpec() first!");

            InputOpen = true;

            // A new result per session. EndInput uses it, returning early before the first
            // session.
            Result = new KeyboardResult();

            CompletionHandler = completionHandler;
            KeyNotifier = keyNotifier;

            BoardManagement = boardManagement;
            // Clears the board's solve letters, passing false when the spec takes only one key.
            if (BoardManagement != null) { BoardManagement.BoardClearSolveLetters(!KeyboardModel.Spec.OneKeyOnly); }

            ShowKeyboard(true);
        }

        public void AbortInput(Action completionHandler = null)
        {
            // The caller's completion handler hears AbortedByCaller before the keyboard starts
            // hiding.
            EndInput(KeyboardEndReason.AbortedByCaller);
            ShowKeyboard(false, completionHandler);
        }

        public void EnableCharacter(char ch, bool enable)
        {
            KeyboardModel.EnableCharacter(ch, enable);
            KeyboardVC.UpdateKeyboard(KeyboardModel);
        }

        public void EnableSubmit(bool enable)
        {
            KeyboardModel.EnableSubmit(enable);
            KeyboardVC.UpdateKeyboard(KeyboardModel);
        }

        public void DisableAllVowels() 
        {
            if (KeyboardModel != null)
            {
                KeyboardModel.DisableAllVowels();
                KeyboardVC.UpdateKeyboard(KeyboardModel);
            }
        }

        public bool InputInProgress() { return InputOpen; }

        public void AlignKeyboardToNode(Transform transform)
        {
            KeyboardVC.ResetTransformToNewParent(transform);
        }

        public void AllowTyping(bool allow)
        {
            // Applies the flag to the model's currently enabled letters only, so keys the model
            // disables stay disabled.
            KeyboardVC.EnableLetters(KeyboardModel.EnabledLetters, allow);
        }

        private void EndInput(KeyboardEndReason reason)
        {
            InputOpen = false;

            // Before any BeginInput there is no result or handler, so ending only closes input.
            // Later calls reuse the session's result, so the handler can be called several times
            // per session, for example BoardFilled and then BoardUnfilled.
            if (Result == null) { return; }

            Result.EndReason = reason;
            // The handler is called directly and must have been supplied to BeginInput.
            CompletionHandler(Result);
        }

        private void ShowKeyboard(bool show, Action completionHandler = null)
        {
            if (KeyboardVC != null)
            {
                KeyboardVC.ShowKeyboard(show, completionHandler);
            }
        }

        private void DeleteLetter()
        {
            // Fullness is sampled before removal, because afterwards the board can no longer be
            // full.
            var wasFull = false;

            if (BoardManagement != null)
            {
                wasFull = BoardManagement != null && BoardManagement.BoardIsFull();

                // Delete is turned off only when a letter was actually removed and the solve
                // attempt is now empty.
                if (BoardManagement.RemoveLastLetterFromSolve() && BoardManagement.IsSolveAttemptEmpty())
                {
                    EnableDelete(false);
                }
            }

            // Undoes the BoardFilled end from AddLetter: reports BoardUnfilled and re-enables the
            // letter keys.
            if (wasFull)
            {
                // We just backspaced from full -> not full
                EndInput(KeyboardEndReason.BoardUnfilled);
                AllowTyping(true);
            }
        }

        private void AddLetter(Letter buttonLetter)
        {
            if (KeyboardModel.Spec.BoardEntry)
            {
                // A null index means the letter was not placed. Then no tile is assigned, no
                // result is recorded and delete stays as it was.
                var nullSolveIndex = BoardManagement.AddLetterToSolve(buttonLetter);
                if (nullSolveIndex != null)
                {
                    BoardManagement.AssignLetterToBoardTile(buttonLetter, nullSolveIndex.Value);
                    Result.LastKeyPressed = buttonLetter;
                    EnableDelete(true);
                }
                // The cursor advances whether or not the letter was placed.
                BoardManagement.SetCursorIndexToNextSolve();
            }
            else
            {
                // Without board entry, the key is recorded without touching the board.
                Result.LastKeyPressed = buttonLetter;
            }

            // One-key sessions end on the first letter and skip the full-board check.
            if (KeyboardModel.Spec.OneKeyOnly)
            {
                EndInput(KeyboardEndReason.MaxInputReceived);
                return;
            }

            // Filling the last slot ends the session and locks the letter keys until a delete
            // unfills it.
            if (BoardManagement.BoardIsFull())
            {
                // We just typed from the last slot to full.
                EndInput(KeyboardEndReason.BoardFilled);
                AllowTyping(false);
            }
            
        }

        private void EnableDelete(bool enable)
        {
            KeyboardModel.EnableDelete(enable);
            KeyboardVC.UpdateKeyboard(KeyboardModel);
        }

        #region event handlers

        protected void KeyboardButtonPressedHandler(object sender, KeyboardButtonPressedArgs e)
        {
            // '/' is the delete key. '*' and '@' both count as solve. Anything else is treated as
            // a letter.
            if (e.Letter.Equals('/')) // delete key
            {
                DeleteLetter();
            }
            else if (e.Letter.Equals('*') || e.Letter.Equals('@')) // solve key
            {
                // Solve returns before the notifier, so KeyNotifier never sees '*' or '@'.
                EndInput(KeyboardEndReason.SolvePressed);
                return;
            }
            else if (KeyNotifier == null)
            {
                // When a notifier is set, letters bypass the board and only the notifier receives
                // them.
                AddLetter((Letter)e.Letter);
            }

            // Reached for delete and for letters, so a notifier also hears '/'.
            CoEx.SafeCall(KeyNotifier, e.Letter);
        }

        protected void KeyboardClearButtonHeldHandler(object sender, EventArgs args)
        {
            // Ends input before clearing the board, so the completion handler runs while the solve
            // letters are still present.
            EndInput(KeyboardEndReason.ClearButtonHeld);

            if (BoardManagement != null) { BoardManagement.BoardClearSolveLetters(true); }
        }

        protected void KeyboardSolveAttemptPassedHandler(object sender, EventArgs e)
        {
            EndInput(KeyboardEndReason.UserPassed);
        }

        protected void KeyboardButtonMagnifiedHandler(object sender, KeyboardButtonMagnifyEventArgs args)
        {
            // Magnify feedback reaches the board only in solving mode. Hiding the pop-up sends
            // null to clear the cursor letter.
            if (KeyboardModel.Spec.IsSolving)
            {
                // The char is converted to Letter? only when magnified. Otherwise null is passed.
                var letter = args.Magnified ? (Letter?) args.Letter : null;
                BoardManagement.SetMagnifiedCursorLetter(letter);
            }
        }

        protected void PlayerHintRequestedHandler(object sender, EventArgs args)
        {
            EndInput(KeyboardEndReason.HintDesired);
        }

        #endregion
    }

}
