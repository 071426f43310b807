/*
 * Row view with one action button, whose clicks are forwarded as ActionButtonPressed by a handler
 * named OnInviteButtonClicked. The row ignores the hardware back button.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentFacebookEntryView : SocialChallengePlayOpponentEntryAbstractView
	{

#pragma warning disable 649 // Field is never assigned to and will always have its default value null
		[SerializeField]
		private UIButton _actionButton;
#pragma warning restore 649 // Field is never assigned to and will always have its default value null

		/// <summary>
		/// Raised with the view as the sender; the controller re-raises it with itself as the
		/// sender.
		/// </summary>
		internal event EventHandler ActionButtonPressed;

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return HardwareBackButtonSupport.Ignore;
			}
		}

		protected override void OnAwake()
		{
			_actionButton.RegisterOnClickDelegateIfButtonNotNull(OnInviteButtonClicked);
		}

		private void OnInviteButtonClicked()
		{
			ActionButtonPressed.InvokeIfNotNull(this);
		}

	}
}
