/*
 * Tutorial prompt enums: an arrow mode that is marked obsolete but still usable, and the input
 * that advances a prompt.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{
    [Obsolete("Use Arrow Node transform to define rotation")]
    public enum TutorialArrowMode
    {
        Horizontal,
        HorizontalFlipped,
        Vertical,
        VerticalFlipped
    }

    public enum TutorialUserInputMode
    {
        None,
        NextButton,
        FullScreen
    }
}
