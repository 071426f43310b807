/*
 * A data-free domain event whose type alone is its message to subscribers.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.PuzzleShare
{
    public class PuzzleSharePlayListUpdatedEvent : IDomainEvent
    {
    }
}
