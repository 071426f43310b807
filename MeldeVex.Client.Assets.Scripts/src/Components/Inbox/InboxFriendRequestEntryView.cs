/*
 * Displays one friend request in the inbox and turns its accept and decline button clicks into
 * events. Owners read PlayerViewParent and LoadingWheelObject to place content, and set Title and
 * Subtitle as write-only text. Button callbacks are wired in OnAwake, and each event is raised
 * with this view as sender.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
	public class InboxFriendRequestEntryView : View
	{
		#region Events

		internal event EventHandler AcceptButtonPressed;
		internal event EventHandler DeclineButtonPressed;

		#endregion
		#region Editor Fields

        [SerializeField]
        private GameObject _playerViewParent;

        [SerializeField]
        private GameObject _loadingWheelObject;

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _subtitleLabel;

        [SerializeField]
        private UIButton _acceptInviteButton;

        [SerializeField]
        private UIButton _declineInviteButton;
		#endregion
		#region Accessors

        internal GameObject PlayerViewParent
        {
            get { return _playerViewParent; }
        }

        internal GameObject LoadingWheelObject
        { 
            get { return _loadingWheelObject; } 
        }

        internal string Title
        {
            set { _titleLabel.SafeSetText(value); }
		}

        internal string Subtitle
        {
            set { _subtitleLabel.SafeSetText(value); }
		}

        /// <summary>
        /// Returns Ignore, so the hardware back button is not handled by this entry.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

		#endregion

		#region View Lifecycle
		protected override void OnAwake()
		{
            // Wiring happens in OnAwake, so clicks reach the callbacks without any init call from
            // the owner.
            _acceptInviteButton.RegisterOnClickDelegateIfButtonNotNull(OnAcceptButtonClicked);
            _declineInviteButton.RegisterOnClickDelegateIfButtonNotNull(OnDeclineButtonClicked);
		}
		#endregion

		#region Button Callbacks
        private void OnAcceptButtonClicked()
		{
            // Passing this view as sender lets one handler serve many entries and tell which one
            // was pressed.
            AcceptButtonPressed.InvokeIfNotNull(this);
		}

        private void OnDeclineButtonClicked()
		{
            DeclineButtonPressed.InvokeIfNotNull(this);
		}
		#endregion
	}
}
