/*
 * Domain event that carries a tournament type; the constructor is the only code shown that sets
 * it.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Tournaments {
    public class EnterTournamentEvent : IDomainEvent {
        public EnterTournamentEvent(TournamentType type)
        {
            Type = type;
        }

        public TournamentType Type { get; private set; }
    }
}
