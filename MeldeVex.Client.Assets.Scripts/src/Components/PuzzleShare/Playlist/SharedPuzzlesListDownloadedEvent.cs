/*
 * A domain event with no payload, so handlers learn only that it was raised.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist
{
    public class SharedPuzzlesListDownloadedEvent : IDomainEvent
    {
    }
}
