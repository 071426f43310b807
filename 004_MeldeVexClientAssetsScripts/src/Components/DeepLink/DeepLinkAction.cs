using System;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.DeepLink
{
    public class DeepLinkAction
    {
        /// <summary>
        /// Authentication is required by default. Callers opt out by setting the property after
        /// construction.
        /// </summary>
        public DeepLinkAction(Action<Uri, Action<bool>> action, string requiredState)
        {
            Action = action;
            RequiredState = requiredState;
            RequiresAuthentication = true;
        }

        /// <summary>
        /// Receives the link's uri and a callback that reports success as a bool.
        /// </summary>
        public Action<Uri, Action<bool>> Action { get; private set; }
        public string RequiredState { get; private set; }
        public bool RequiresAuthentication { get; set; }
    }
}
