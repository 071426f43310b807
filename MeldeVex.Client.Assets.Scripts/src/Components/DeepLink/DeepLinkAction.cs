using System;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.DeepLink
{
    public class DeepLinkAction
    {
        /// <summary>
        /// Authentication is required by default. Callers opt out by setting the property after
        /// construction. A link that names no state needs none (States.None).
        /// </summary>
        public DeepLinkAction(Action<Uri, Action<bool>> action, string requiredState = GameManager.States.None)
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
