/*
 * For pending-puzzle entries, adds a write-only player name label and exposes a container
 * transform for other code to parent content under.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleSharePlaylistPendingPuzzleEntryView : PuzzleSharePlaylistEntryView
    {
        [SerializeField]
        UILabel _playerNameLabel;

        [SerializeField]
        Transform _playerProfileSpawnContainer;


        internal Transform PlayerProfileSpawnContainer { get { return _playerProfileSpawnContainer; } }

        internal string PlayerName { set { _playerNameLabel.SafeSetText(value); } }
    }
}
