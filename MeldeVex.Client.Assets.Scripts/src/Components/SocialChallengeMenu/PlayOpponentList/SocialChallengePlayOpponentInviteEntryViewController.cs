/*
 * Controls the invite row. Before each appearance it sets the reward badge from the configured
 * invite reward, or hides the badge when the games service reports that the reward cannot be
 * earned. While the view is visible, it re-raises invite clicks as InviteFriendRequested.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Social;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentInviteEntryViewController : SocialChallengePlayOpponentEntryAbstractViewController
	{
		public event EventHandler InviteFriendRequested;

		protected override void ViewWillAppear()
		{
			var view = GetView<SocialChallengePlayOpponentInviteEntryView>();
			var inviteReward = MeldeVex.Client.Assets.Scripts.Configuration.GameConfigurations.SocialChallenge.GameInviteReward;
			// Do not show reward amount if server denies us the reward
			view.InviteReward = SocialChallengeGamesService.CanGetInviteReward() ? inviteReward : null;
		}

		protected override void ViewDidAppear()
		{
			var view = GetView<SocialChallengePlayOpponentInviteEntryView>();
			// Paired with the removal in ViewWillDisappear, so each appearance adds exactly one
			// handler.
			view.InviteButtonPressed += InviteButtonPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<SocialChallengePlayOpponentInviteEntryView>();
			view.InviteButtonPressed -= InviteButtonPressedHandler;
		}

		private void InviteButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			InviteFriendRequested.InvokeIfNotNull(this);
		}
	}
}
