/*
 * View for a puzzle creator: it exposes a placeholder transform where a player view is mounted,
 * shows the creator's name, and ignores the hardware back button.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareCreatorPlayerView : View
    {
        [SerializeField]
        private Transform _playerViewPlaceholder;
        [SerializeField]
        private UILabel _creatorName;

        internal Transform PlayerViewPlaceholder
        {
            get
            {
                return _playerViewPlaceholder;
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        internal void SetName(string name)
        {
            // Assigns the label directly, so _creatorName must be set in the inspector.
            _creatorName.text = name;
        }
    }
}
