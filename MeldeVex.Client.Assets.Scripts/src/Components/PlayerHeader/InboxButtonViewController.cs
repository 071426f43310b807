/*
 * Keeps the inbox button badge equal to InboxService.ResultsCount and re-raises presses of the
 * view's button as this controller's ButtonPressed event. The badge is refreshed just before the
 * view becomes visible, and again for each inbox, friend-request or gift event that arrives while
 * the controller is registered. The press subscription and the domain event registration are added
 * once the view is visible and removed as it hides, so repeated show and hide cycles do not stack
 * handlers.
 */
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class InboxButtonViewController : ViewController, IDomainEventHandler, IDomainEventHandler<InboxDataUpdatedEvent>, IDomainEventHandler<FriendRequestsUpdatedEvent>, IDomainEventHandler<GiftsAndGiftRequestsUpdatedEvent>
	{
		public event EventHandler ButtonPressed;

		protected override void ViewWillBecomeVisible ()
		{
			// Refreshes here because event registration only starts after the view is visible.
			// Without it, a count that changed while the view was hidden would show until the next
			// event.
			UpdateBadge ();
		}

		protected override void ViewDidBecomeVisible ()
		{
			InboxButtonView view = GetView<InboxButtonView>();
			view.ButtonPressed += ButtonPressedHandler;
			DomainEvents.RegisterDomainEventHandler(this);
		}

		protected override void ViewWillBecomeInvisible ()
		{
			// Unregisters before the view hides, so events stop refreshing a badge that is no
			// longer on screen.
			DomainEvents.UnregisterDomainEventHandler(this);
		}
		
		protected override void ViewDidBecomeInvisible ()
		{
			InboxButtonView view = GetView<InboxButtonView>();
			view.ButtonPressed -= ButtonPressedHandler;
		}

		private void ButtonPressedHandler (object sender, EventArgs args)
		{
			// Passes this controller as sender, so listeners receive the controller rather than
			// the view.
			ButtonPressed.InvokeIfNotNull (this);
		}

		private void UpdateBadge()
		{
			InboxButtonView view = GetView<InboxButtonView>();
			// The badge is skipped quietly when no InboxButtonView is found, whereas the
			// visibility handlers assume the view exists.
			if(view != null)
			{
				view.BadgeDisplayAmount = Singleton<InboxService>.Instance.ResultsCount;
			}
		}

		#region IDomainEventHandlers

		public void Handle (InboxDataUpdatedEvent evt)
		{
			UpdateBadge();
		}

		public void Handle (FriendRequestsUpdatedEvent evt)
		{
			UpdateBadge ();
		}

		public void Handle (GiftsAndGiftRequestsUpdatedEvent evt)
		{
			UpdateBadge ();
		}

		#endregion
	}
}
