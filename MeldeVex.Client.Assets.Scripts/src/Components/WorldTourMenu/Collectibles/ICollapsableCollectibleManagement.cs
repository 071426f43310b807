using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    /// <summary>
    /// Interface to standardize the involvement of any class in the Collapsable Collectible Management process
    /// </summary>
    public interface ICollapsableCollectibleManagement : ICollectibleManagement
    {
        /// <summary>
        /// Called when the more collectibles button was pressed
        /// </summary>
        event EventHandler MoreCollectiblesButtonPressed;

        /// <summary>
        /// Opens the store for the given location's gift box.
        /// </summary>
        void OpenGiftBoxStore(LocationInfo locationInfo);
    }
}
