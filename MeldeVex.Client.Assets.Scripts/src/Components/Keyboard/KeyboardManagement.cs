/*
 * Declares the keyboard contract and the reasons an input session can end. BeginInput binds the
 * keyboard to an IBoardManagement and takes two callbacks: one receives the final KeyboardResult,
 * the other is told each char as it is pressed. AbortInput and Cleanup take optional completion
 * callbacks.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Common.Enums;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    public interface IKeyboardManagement
    {
        void Init();
        void Cleanup(Action completionHandler = null);

        void BeginInput(Board.IBoardManagement boardManagement, 
            Action<KeyboardResult> completionHandler, 
            Action<char> keyNotifier);
        void AbortInput(Action completionHandler = null);
        void EnableCharacter(char ch, bool enable);
        void EnableSubmit(bool enable);
        void DisableAllVowels();
        bool InputInProgress();
        void AlignKeyboardToNode(Transform transform);
        void AllowTyping(bool allow);
    }

    /// <summary>
    /// Eight ways an input session can end.
    /// </summary>
    public enum KeyboardEndReason
    {
        BoardFilled,
        BoardUnfilled,
        SolvePressed,
        UserPassed,
        MaxInputReceived,
        HintDesired,
        AbortedByCaller,
        ClearButtonHeld
    }
}
