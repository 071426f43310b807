using System;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.DeepLink
{
    /// <summary>
    /// Domain event that carries the URI of a deep link that was acted on.
    /// </summary>
    public class DeepLinkActionTakenEvent : IDomainEvent
    {
        public DeepLinkActionTakenEvent(Uri uri)
        {
            Uri = uri;
        }

        /// <summary>
        /// The URI is set only through the constructor.
        /// </summary>
        public Uri Uri { get; private set; }
    }
}
