namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    using System;

    /// <summary>
    /// Event arguments that carry the deep link of the action chosen in the event detail view.
    /// </summary>
    public class EventDetailEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deepLink">The URL containing the desired deep link for the event that was selected.</param>
        public EventDetailEventArgs( string deepLink)
        {
            // The value may be null or empty, and receivers then skip opening a link.
            DeepLink = deepLink;
        }

        /// <summary>The DeepLink passed to the event-selection handler when a selection is made.</summary>
        public string DeepLink {get; private set;}
    }
}
