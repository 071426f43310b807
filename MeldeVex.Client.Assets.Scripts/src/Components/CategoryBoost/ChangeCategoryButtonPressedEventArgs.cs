using System;
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.CategoryBoost
{
    /// <summary>
    /// Cost is the price of one category change as the button showed it.
    /// </summary>
    public class ChangeCategoryButtonPressedEventArgs : EventArgs
    {
        public ChangeCategoryButtonPressedEventArgs(Cost cost)
        {
            Cost = cost;
        }

        public Cost Cost { get; private set; }
    }
}
