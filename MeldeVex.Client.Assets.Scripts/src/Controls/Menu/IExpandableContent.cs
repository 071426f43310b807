using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    /// <summary>
    /// This interface provides functionality that makes a class be used as expandable content
    /// </summary>
    public interface IExpandableContent
    {
        event EventHandler ContentResized;              // Raised when the content is changed, such as extra levels being revealed. Need to call RecalculateSize
        event EventHandler ContainerConfigChanged;      // Raised when the contents want to change the configuration of the container. Need to call Configure
        ExpandableContainerConfig ContainerConfig { get; }        // Returns the current configuration of the container. Subscribe to ContainerConfigChanged to know when changes occur
        /// <summary>
        /// True reveals the content and false collapses it.
        /// </summary>
        void Expand(bool expand);                       // Reveals the contents of the container
        void ContainerHeaderButtonPressed();            // Pressed when the container's header button is pressed
    }

}
