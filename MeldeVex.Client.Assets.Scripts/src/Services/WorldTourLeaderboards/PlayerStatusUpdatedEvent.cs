/*
 * Domain event carrying a World Tour League player status response, set at construction and not
 * settable from outside the class.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards
{
    using Common.Models.WorldTourLeague;

    using TorneVik.Common;

    public class PlayerStatusUpdatedEvent : IDomainEvent
    {
        public PlayerStatusUpdatedEvent(WorldTourLeaguePlayerStatusResponse playerStatus)
        {
            this.PlayerStatus = playerStatus;
        }

        public WorldTourLeaguePlayerStatusResponse PlayerStatus { get; private set; }
    }
}
