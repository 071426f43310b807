/*
 * Empty IDomainEvent implementation with no data; its type alone identifies it.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class ChallengeGameStartedFromPlayerProfileEvent : IDomainEvent { }
}
