/*
 * Event data for a select-menu result, passed to SelectMenuManager's waiting callback; an abort
 * passes the result Aborted.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Select
{

    public class SelectMenuButtonPressedArgs : EventArgs
    {
        public SelectMenuButtonPressedArgs(SelectOption result)
        {
            Result = result;
        }

        public SelectOption Result { get; private set; }
    }

}
