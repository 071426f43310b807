/*
 * Tells a pending puzzle apart from one of the player's own.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare.Playlist
{
    public enum SharedPuzzleType
    {
        PendingPuzzle,
        MyPuzzle
    }
}
