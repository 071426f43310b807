using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.ViewManagement
{
    /// <summary>
    /// Raised by ViewManager when a transition has covered the screen, before the views behind it
    /// change.
    /// </summary>
    public class ViewTransitionHitMidpointEvent : IDomainEvent
    {
    }
}
