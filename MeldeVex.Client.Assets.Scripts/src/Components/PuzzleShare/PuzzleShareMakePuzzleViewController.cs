/*
 * Lets the player type a puzzle phrase on an on-screen keyboard, shows it live on a letter board,
 * and then hands the finished phrase to SubmitButtonPressed listeners. Init wires a
 * KeyboardManager to the BoardManager, routing each key to KeyNotifier and each end of input to
 * KeyboardDidFinish. Every edit builds a candidate string and passes it through
 * UpdatePuzzleString, which lays it out on the board and keeps it only when the layout succeeds.
 * HandleUpdatePuzzleResult then sets the sound, prompt and keyboard state from that result. Init
 * must run before UpdateVariables; after the view disappears, the keyboard is gone until Init runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Services;
using static MeldeVex.Common.Services.LetterBoardFormatter;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareMakePuzzleViewController : ViewController
    {
        #region Init

        /// <summary>
        /// Order matters. The board manager is stored before BeginInput hands it to the keyboard,
        /// and the first ConfigureKeyboard call sees no puzzle string yet, so delete starts
        /// disabled. FreeLetters is set last and is read on every board update.
        /// </summary>
        public void Init(BoardManager boardManager)
        {
            BoardManager = boardManager;

            PuzzleShareMakePuzzleView view = GetView<PuzzleShareMakePuzzleView>();
            view.Init();

            KeyboardManager = new KeyboardManager();
            KeyboardManager.Init();
            ConfigureKeyboard(isValid: true);
            KeyboardManager.AlignKeyboardToNode(view.KeyboardContainer);
            KeyboardManager.BeginInput(BoardManager, KeyboardDidFinish, KeyNotifier);

            FreeLetters = LetterExtensions.EasyLetters;
        }

        protected override void ViewWillDisappear()
        {
            Cleanup();
        }

        /// <summary>
        /// Nulling KeyboardManager makes UpdatePuzzleOnBoard skip the board until Init creates a
        /// new keyboard.
        /// </summary>
        private void Cleanup()
        {
            if (KeyboardManager != null)
            {
                KeyboardManager.Cleanup();
                KeyboardManager = null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows an acknowledgment alert headed SORRY telling the player the phrase was rejected;
        /// dismissing it does nothing else.
        /// </summary>
        public void ShowPatInvalidPuzzle()
        {
            CreatePat(
                GetView<PuzzleShareMakePuzzleView>().PatContainer,
                PatAssetHelper.PatSpriteType.Shrug,
                "SORRY",
                "That's not appropriate, please try again");
        }

        /// <summary>
        /// Loading an empty Puzzle first clears the previous board. The optional starting phrase
        /// (empty when null) then goes through the usual update path, so the prompt and keyboard
        /// match it.
        /// </summary>
        public void UpdateVariables(string categoryName, string puzzleString = null)
        {
            PuzzleShareMakePuzzleView view = GetView<PuzzleShareMakePuzzleView>();
            view.UpdateVariables(categoryName);

            KeyboardManager.AllowTyping(true);

            BoardManager.LoadPuzzle(new Puzzle(), true, true);
            Result<LetterBoardLayoutDescriptor> updatePuzzleResult = UpdatePuzzleString(puzzleString ?? string.Empty);
            HandleUpdatePuzzleResult(updatePuzzleResult);
        }

        #endregion

        #region Events

        public event EventHandler<PuzzleShareMakePuzzleEventArgs> SubmitButtonPressed;

        #endregion

        #region Properties

        private List<char> DisabledLetters
        {
            get { return new List<char>(); }
        }

        private List<char> EnabledLetters
        {
            get { return KeyboardModel.ALPHABET; }
        }

        KeyboardManager KeyboardManager
        {
            get;
            set;
        }

        BoardManager BoardManager
        {
            get;
            set;
        }

        HashSet<Letter> FreeLetters
        {
            get;
            set;
        }

        /// <summary>
        /// True when the phrase contains the string form of any letter in FreeLetters; this drives
        /// the "will be revealed" prompt.
        /// </summary>
        bool PuzzleStringContainsEasyLetters
        {
            get
            {
                return PuzzleString.ContainsAny(FreeLetters.Select((Letter l) => l.ToString()).ToArray());
            }
        }

        /// <summary>
        /// Holds the last phrase the board accepted; it stays null until the first successful
        /// update.
        /// </summary>
        string _puzzleString;

        string PuzzleString
        {
            get
            {
                return _puzzleString;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// On solve, the phrase is submitted at once, unless every alphabetic character is a free
        /// letter; then the player is asked to confirm and the phrase is submitted only on Accept.
        /// The alert callback reads PuzzleString at the moment it is answered. A held clear button
        /// resets the phrase to empty; other end reasons are ignored.
        /// </summary>
        private void KeyboardDidFinish(KeyboardResult result)
        {
            switch (result.EndReason)
            {
                case KeyboardEndReason.SolvePressed:
                    if (StringContainsOnlyDefaultLetters(PuzzleString))
                    {
                        AlertService.Instance.AlertUser(
                        AlertIfOnlyDefaultLetters(),
                        (response) =>
                        {
                            if (response.ButtonTypePressed == AlertButtonType.Accept)
                            {
                                SubmitButtonPressed.InvokeIfNotNull(null, new PuzzleShareMakePuzzleEventArgs(PuzzleString));
                            }
                        });
                    }
                    else
                    {
                        SubmitButtonPressed.InvokeIfNotNull(null, new PuzzleShareMakePuzzleEventArgs(PuzzleString));
                    }
                    break;
                case KeyboardEndReason.ClearButtonHeld:
                    var updatePuzzleResult = UpdatePuzzleString(string.Empty);
                    HandleUpdatePuzzleResult(updatePuzzleResult);
                    break;
            }
        }

        /// <summary>
        /// '/' works as delete and drops the last character. A space is ignored at the start or
        /// after another space, so "AB " plus a space stays "AB ". Any other key is appended. Every
        /// branch, including the ignored ones, still runs the update, so the board, prompt and
        /// keyboard are refreshed.
        /// </summary>
        private void KeyNotifier(char letter)
        {
            string newPuzzleString = PuzzleString;
            switch (letter)
            {
                case '/':
                    if (PuzzleString.Length > 0)
                    {
                        newPuzzleString = PuzzleString.Remove(PuzzleString.Length - 1);
                    }
                    break;
                case ' ':
                    if (PuzzleString.Length == 0 || PuzzleString.EndsWith(' '.ToString()))
                    {
                        break;
                    }
                    newPuzzleString = PuzzleString + letter;
                    break;
                default:
                    newPuzzleString = PuzzleString + letter;
                    break;
            }

            var updatePuzzleResult = UpdatePuzzleString(newPuzzleString);
            HandleUpdatePuzzleResult(updatePuzzleResult);
        }

        /// <summary>
        /// Runs in order: error sound, then prompt text, then keyboard state. A failed update turns
        /// typing off through ConfigureKeyboard.
        /// </summary>
        private void HandleUpdatePuzzleResult(Result<LetterBoardLayoutDescriptor> updatePuzzleResult)
        {
            PlaySoundInCaseOfErrorInPuzzle(updatePuzzleResult);
            ConfigurePrompt(updatePuzzleResult);
            ConfigureKeyboard(updatePuzzleResult.Success);
        }

        private void PlaySoundInCaseOfErrorInPuzzle(Result<LetterBoardLayoutDescriptor> updatePuzzleResult)
        {
            if (updatePuzzleResult.Error != null)
            {
                AudioManager.Instance.PlaySound(AudioClipName.Effects.TossUpLose);
            }
        }

        /// <summary>
        /// An error with no code, or with a code other than the two length errors, leaves the
        /// previous prompt on screen. Without an error, the prompt names the revealed letters when
        /// the phrase holds any free letter and is cleared otherwise.
        /// </summary>
        private void ConfigurePrompt(Result<LetterBoardLayoutDescriptor> updatePuzzleResult)
        {
            PuzzleShareMakePuzzleView view = GetView<PuzzleShareMakePuzzleView>();
            if (updatePuzzleResult.Error != null)
            {
                var code = updatePuzzleResult.Error;
                if (code.HasValue)
                {
                    switch ((ErrorCode)code)
                    {
                        case ErrorCode.MaxPuzzleLengthError:
                            view.Prompt = "You have reached the maximum puzzle length";
                            break;
                        case ErrorCode.WordTooLongError:
                            view.Prompt = "You have reached the maximum word length";
                            break;
                    }
                }
            }
            else if (PuzzleStringContainsEasyLetters)
            {
                view.Prompt = "RSTLNE will be revealed";
            }
            else
            {
                view.Prompt = string.Empty;
            }
        }

        private void ConfigureKeyboard(bool isValid)
        {
            // PuzzleString is null until the first accepted update, so the count treats null as
            // zero.
            var characterCount = PuzzleString == null ? 0 : PuzzleString.Length;
            // Delete is offered only when there is at least one character. Pass is hidden, while
            // solve and the special row are always shown.
            KeyboardSpec spec = new KeyboardSpec(enableDelete: characterCount > 0,
                                                 showPass: false,
                                                 showSolve: true,
                                                 showSpecialRow: true);
            KeyboardManager.ConfigureForSpec(spec);
            // Typing stops on an invalid phrase or once the length goes past the board's tile
            // count.
            KeyboardManager.AllowTyping(isValid && characterCount <= LetterBoardFormatter.TilesPerRow.Sum());
        }

        /// <summary>
        /// On failure, _puzzleString is left as it was, so the next key press builds on the last
        /// accepted phrase. For example, a letter that would make a word too long is discarded, and
        /// the next delete acts on the earlier text.
        /// </summary>
        private Result<LetterBoardLayoutDescriptor> UpdatePuzzleString(string puzzleString)
        {
            Result<LetterBoardLayoutDescriptor> result = UpdatePuzzleOnBoard(puzzleString);
            if (result.Success)
            {
                _puzzleString = puzzleString;
            }
            return result;
        }

        /// <summary>
        /// The phrase is wrapped as a Puzzle answer. After the update, free letters are shown in
        /// composing mode and the board is moved to a named render layer; NameToLayer returns -1 if
        /// that layer name is not defined in the project. A default Result is returned when the
        /// board or keyboard is missing.
        /// </summary>
        private Result<LetterBoardLayoutDescriptor> UpdatePuzzleOnBoard(string puzzleString)
        {
            if (BoardManager == null || KeyboardManager == null)
            {
                return new Result<LetterBoardLayoutDescriptor>();
            }

            var puzzle = new Puzzle()
            {
                Answer = puzzleString
            };
            Result<LetterBoardLayoutDescriptor> result = BoardManager.UpdatePuzzle(puzzle);
            BoardManager.RevealAllLetters(FreeLetters, composingMode: true);
            BoardManager.SetBoardRenderLayer(LayerMask.NameToLayer("3D_Temporary_Generated_MakePuzzle"));

            return result;
        }

        /// <summary>
        /// Non-alphabetic characters such as spaces are skipped, and the check fails on the first
        /// alphabetic character outside FreeLetters. An empty phrase therefore counts as containing
        /// only default letters.
        /// </summary>
        private bool StringContainsOnlyDefaultLetters(string word)
        {
            foreach (Letter letter in word)
            {
                if (!FreeLetters.Contains(letter) && letter.IsAlphabetic())
                {
                    return false;
                }
            }
            return true;
        }

        private Alert.AlertModel AlertIfOnlyDefaultLetters()
        {
            var alertModel = new Alert.AlertModel(
                AlertType.Decision,
                "Warning",
                string.Empty)
            {
                ViewResourceName = "DefaultAlertView",
                BodyText = "Puzzle contains only the default (R, S, T, L, N, E) letters and will be completed automatically. Continue?",
                AcceptButtonText = "YES",
                CancelButtonText = "NO",
            };
            return alertModel;
        }

        private void CreatePat(Transform placeholder, PatAssetHelper.PatSpriteType patType, string patHeader, string patText)
        {
            AlertService.Instance.AlertUser(AlertType.Acknowledgment, patHeader, patText, (response) => { });
        }

        #endregion
    }
}
