/*
 * Event data carrying the SelectOption of a pressed select-menu button, set once in the
 * constructor.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Select
{
    public class SelectButtonPressedArgs : EventArgs
    {
        public SelectButtonPressedArgs(SelectOption selectOption)
        {
            SelectOption = selectOption;
        }

        public SelectOption SelectOption { get; private set; }
    }
}
