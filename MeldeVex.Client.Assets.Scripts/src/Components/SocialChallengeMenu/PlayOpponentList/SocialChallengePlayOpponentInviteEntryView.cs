/*
 * Row view for inviting a friend. It forwards invite button clicks as InviteButtonPressed and
 * shows an optional reward badge driven by InviteReward. The row ignores the hardware back button.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentInviteEntryView : SocialChallengePlayOpponentEntryAbstractView
	{
		#pragma warning disable 649 // Field is never assigned to and will always have its default value null
		[SerializeField]
		private UIButton _inviteButton;
		[SerializeField]
		private GameObject _inviteRewardContainer;
		[SerializeField]
		private UISprite _inviteRewardSprite;
		[SerializeField]
		private UILabel _inviteRewardLabel;
		#pragma warning restore 649 // Field is never assigned to and will always have its default value null

		internal event EventHandler InviteButtonPressed;

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return HardwareBackButtonSupport.Ignore;
			}
		}

		/// <summary>
		/// Write-only; the controller sets it before every appearance, so the badge follows the
		/// latest reward eligibility.
		/// </summary>
		internal Cost InviteReward
		{
			set
			{
				// A non-null cost shows the container with the commodity's button sprite and a
				// label such as "+50!" for a quantity of 50. Null hides the whole container.
				if (value != null)
				{
					_inviteRewardContainer.SafeActivate();
					_inviteRewardSprite.SafeSetSpriteOrDeactivate(UISettings.CommoditySprites.GetButtonSpriteNameForCommodity(value.CommodityKey));
					_inviteRewardLabel.SafeSetText(string.Format("+{0}!", value.Quantity));
				}
				else
				{
					_inviteRewardContainer.SafeDeactivate();
				}
			}
		}

		protected override void OnAwake()
		{
			_inviteButton.RegisterOnClickDelegateIfButtonNotNull(OnInviteButtonClicked);
		}

		private void OnInviteButtonClicked()
		{
			InviteButtonPressed.InvokeIfNotNull(this);
		}
	}
}
