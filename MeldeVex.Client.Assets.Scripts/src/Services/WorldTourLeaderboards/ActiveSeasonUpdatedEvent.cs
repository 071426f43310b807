/*
 * Domain event carrying the active World Tour League season. IsSeasonEnded negates the season's
 * IsSeasonActive extension on each read rather than storing a value at construction.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards
{
    using Common.Models.WorldTourLeague;

    using Extensions.CymetecExtensions;

    using TorneVik.Common;

    public class ActiveSeasonUpdatedEvent : IDomainEvent
    {
        public ActiveSeasonUpdatedEvent(WorldTourLeagueSeason activeSeason)
        {
            this.ActiveSeason = activeSeason;
        }

        public WorldTourLeagueSeason ActiveSeason { get; private set; }

        public bool IsSeasonEnded
        {
            get
            {
                return !this.ActiveSeason.IsSeasonActive();
            }
        }
    }
}
