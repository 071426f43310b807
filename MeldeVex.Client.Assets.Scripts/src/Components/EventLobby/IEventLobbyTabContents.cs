using System;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Extends ITabContents, so implementers must also provide that interface's members.
    /// </summary>
    public interface IEventLobbyTabContents : ITabContents
    {
        void ContentLoadDidStart();
        /// <summary>
        /// onComplete defaults to null when omitted.
        /// </summary>
        void LayoutContent(Action onComplete = null);
        void FadeInContent(bool fadeIn = true);
    }
}
