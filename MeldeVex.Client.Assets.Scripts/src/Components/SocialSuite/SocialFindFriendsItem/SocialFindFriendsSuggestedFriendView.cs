/*
 * Row view for one suggested friend: a name label, a container whose transform the controller
 * fills with a player widget, and an add button whose press is re-raised as AddButtonPressed. The
 * back button is ignored.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem
{
    public class SocialFindFriendsSuggestedFriendView : View
    {
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] GameObject _playerContainer;
        [SerializeField] private UIButton _addButton;



        internal event EventHandler AddButtonPressed;



        internal string PlayerName
        {
            set { _nameLabel.text = value; }
        }

        internal Transform PlayerContainer
        {
            get { return _playerContainer.transform; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }



        protected override void OnAwake()
        {
            // Registered once when the view wakes, unlike the single-button row, which registers
            // in Init.
            _addButton.RegisterOnClickDelegate(OnAddButtonPressed);
        }


        private void OnAddButtonPressed()
        {
            AddButtonPressed.InvokeIfNotNull(this);
        }
    }
}
