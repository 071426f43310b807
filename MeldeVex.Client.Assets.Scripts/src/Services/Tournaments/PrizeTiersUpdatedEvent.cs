/*
 * Domain event holding a tournament ID string; the constructor assigns it and stores it unchecked,
 * null included.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Tournaments {
    public class PrizeTiersUpdatedEvent : IDomainEvent {
        public PrizeTiersUpdatedEvent(string tournamentID)
        {
            TournamentID = tournamentID;
        }

        public string TournamentID { get; private set; }
    }
}
