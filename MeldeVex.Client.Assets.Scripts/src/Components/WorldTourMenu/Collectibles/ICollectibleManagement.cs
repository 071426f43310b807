using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    /// <summary>
    /// Interface to standardize the involvement of any class in the Collectible Management process
    /// </summary>
    public interface ICollectibleManagement
    {
        /// <summary>
        /// Called when the claim button was pressed
        /// </summary>
        event EventHandler ClaimButtonPressed;

        /// <summary>
        /// Makes all buttons visible
        /// </summary>
        /// <param name="mustClaimCollection"></param>
        void ShowButtons(bool mustClaimCollection, bool animated, Action onComplete = null);

        /// <summary>
        /// Makes all buttons invisible
        /// </summary>
        void HideButtons();
    }
}
