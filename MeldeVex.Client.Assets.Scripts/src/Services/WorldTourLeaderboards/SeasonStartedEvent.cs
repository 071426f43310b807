/*
 * Empty domain event signalling that a World Tour season has started.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards
{
    using TorneVik.Common;

    public class SeasonStartedEvent : IDomainEvent
    {
    }
}
