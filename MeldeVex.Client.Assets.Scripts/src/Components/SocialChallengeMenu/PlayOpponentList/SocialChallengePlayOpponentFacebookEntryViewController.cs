/*
 * Re-raises the row view's ActionButtonPressed as its own event, with this controller as the
 * sender. It subscribes on appear and unsubscribes before the view disappears, so handlers are not
 * added twice when the view reappears.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentFacebookEntryViewController : SocialChallengePlayOpponentEntryAbstractViewController
	{
		public event EventHandler ActionButtonPressed;

		protected override void ViewDidAppear()
		{
			var view = GetView<SocialChallengePlayOpponentFacebookEntryView>();
			view.ActionButtonPressed += ActionButtonPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<SocialChallengePlayOpponentFacebookEntryView>();
			view.ActionButtonPressed -= ActionButtonPressedHandler;
		}

		private void ActionButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			ActionButtonPressed.InvokeIfNotNull(this);
		}
	}
}
