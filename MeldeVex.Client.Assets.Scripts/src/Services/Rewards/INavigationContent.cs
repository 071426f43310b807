/*
 * Contract for content that drives the navigation header: it raises HeaderStateRequested with a
 * request and can also return a request on demand, while NavigationContentType says whether the
 * content is ignored or treated as claim control.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;

namespace MeldeVex.Client.Assets.Scripts.Services.Rewards
{
    public interface INavigationContent
    {
        event EventHandler<NavigationHeaderRequestedArgs> HeaderStateRequested;
        NavigationContentType NavigationContentType { get; }
        NavigationHeaderStateRequest GetHeaderStateRequest();
    }

    public enum NavigationContentType
    {
        Ignore,
        ClaimControl,
    }

}
