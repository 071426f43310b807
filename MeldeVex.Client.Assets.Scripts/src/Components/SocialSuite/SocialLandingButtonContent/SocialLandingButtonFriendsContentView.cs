/*
 * Presents a fixed row of friend slots and reports a click on any slot's add button as
 * AddButtonPressed, carrying that slot's index. A controller asks how many slots exist, then fills
 * each slot by index with a name, button visibility, and an avatar parent and depth. It toggles
 * the empty-state object when there is nobody to show.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent
{
    using System;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    /// <summary>
    /// A row of avatar slots, each with a name label and an add-friend button. Slot i uses the
    /// i-th entry of every list, so the lists are laid out in the same order.
    /// </summary>
    public class SocialLandingButtonFriendsContentView : View
    {
        /// <summary>
        /// Carries the zero-based slot number of the pressed button, the same index the setters
        /// below take.
        /// </summary>
        public class AddButtonPressedEventArgs : EventArgs
        {
            public AddButtonPressedEventArgs(int buttonIndex)
            {
                ButtonIndex = buttonIndex;
            }

            public int ButtonIndex { get; private set; }
        }

        [SerializeField]
        private UIWidget[] _avatarRoots = null;

        [SerializeField]
        private UILabel[] _playerNameLabels = null;

        [SerializeField]
        private UIButton[] _addButtons = null;

        [SerializeField]
        private GameObject _noSuggestedFriendsLabel = null;

        internal event EventHandler<AddButtonPressedEventArgs> AddButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        /// <summary>
        /// Counted from _avatarRoots only, so the label and button arrays must be at least as long
        /// for every index below this value.
        /// </summary>
        internal int NumberAvatarsSupported
        {
            get { return _avatarRoots.Length; }
        }

        protected override void OnAwake()
        {
            for (int i = 0; i < _addButtons.Length; ++i)
            {
                // Copied on each pass so that each lambda captures its own slot number. A for loop
                // shares i across passes, so capturing it would make every button report
                // _addButtons.Length.
                var buttonIndex = i;
                _addButtons[i].RegisterOnClickDelegateIfButtonNotNull(() => AddButtonPressed.InvokeIfNotNull(this, new AddButtonPressedEventArgs(buttonIndex)));
            }
        }

        internal Transform GetAvatarRoot(int index)
        {
            return _avatarRoots[index].transform;
        }

        internal int GetAvatarDepth(int index)
        {
            // The NGUI depth of the slot's root widget.
            return _avatarRoots[index].depth;
        }

        /// <summary>
        /// A null name clears the label.
        /// </summary>
        internal void SetPlayerName(int index, string playerName)
        {
            _playerNameLabels[index].SafeSetText(playerName ?? string.Empty);
        }

        internal void SetAddButtonActive(int index, bool active)
        {
            _addButtons[index].SafeSetActive(active);
        }

        internal void SetNoSuggestedFriendsLabelActive(bool active)
        {
            _noSuggestedFriendsLabel.SafeSetActive(active);
        }
    }
}
