/*
 * Domain event carrying a tournament header; the constructor is the only code shown that assigns
 * it, and it stores the argument without any null check.
 */
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Tournaments {
    public class TournamentHeaderUpdatedEvent : IDomainEvent {
        public TournamentHeaderUpdatedEvent(TournamentHeader header)
        {
            Header = header;
        }

        public TournamentHeader Header { get; private set; }
    }
}
