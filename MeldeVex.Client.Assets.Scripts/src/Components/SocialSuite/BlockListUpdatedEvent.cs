/*
 * Domain event that carries no data, so subscribers learn only that it was raised.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class BlockListUpdatedEvent : IDomainEvent
    {  }
}
