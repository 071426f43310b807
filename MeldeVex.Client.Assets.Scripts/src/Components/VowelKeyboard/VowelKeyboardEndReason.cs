/*
 * Ways a vowel keyboard session can end: a vowel picked, a cancel, or an abort.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Common.Enums;


namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    public enum VowelKeyboardEndReason
    {
        VowelSelected,
        Cancelled,
        Aborted
    }

}
