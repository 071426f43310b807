/*
 * Builds and maintains the friends panel inside an expandable container. On load it creates one
 * item controller per friend from the friends service, wires up their gift buttons and starts a
 * countdown to the next gift reset. Each gift send runs through the gifting service behind an
 * activity indicator. Afterwards every item's button and timer text are recomputed, and the
 * container is told if the gift-all state changed. Friends-list domain events clear the items and
 * rebuild them at end of frame, and a version counter drops stale rebuilds. Handlers and the
 * domain event registration are removed in ViewWillDisappear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.Extensions;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using ObjectExtensions = MeldeVex.Client.Assets.Scripts.Extensions.ObjectExtensions;
using DomainEvents = TorneVik.Client.Services.DomainEvents;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
	public class SocialFriendsListFriendsPanelViewController : ViewController, IExpandableContent, IDomainEventHandler<FriendsListUpdatedEvent>, ICullableProvider
	{
		public event EventHandler ContentResized;
		public event EventHandler ContainerConfigChanged;
		/// <summary>
		/// Holds the same item controllers as ItemVCs in a parallel list; both lists are always
		/// filled and cleared together.
		/// </summary>
		public IEnumerable<ICullable> CullableContent { get { return CullableItemVCs; } }
		
		private List<ICullable> CullableItemVCs { get; set; }
		private List<SocialFriendsListItemViewController> ItemVCs { get; set; }
		private DateTimeTimerModel GiftResetTimer { get; set; }
		private bool CanGiftAll { get; set; }
		/// <summary>
		/// Incremented by every refresh, so a deferred rebuild runs only if no newer refresh
		/// started after it was queued.
		/// </summary>
		private int RefreshVersion { get; set; }

		/// <summary>
		/// Built fresh on every read, so raising ContainerConfigChanged is enough for the container
		/// to pick up new header text and button states. The gift-all button is hidden when gifting
		/// is off; otherwise it is available only while CanGiftAll is true.
		/// </summary>
		public ExpandableContainerConfig ContainerConfig
		{
			get
			{
				return new ExpandableContainerConfig
				{
					HeaderTitleText = HeaderText,
					HeaderTitlePositionCentered = false,
					HeaderButtonText = "GIFT ALL",
					HeaderButtonState = GameConfigurations.SocialSuiteGifting.GiftingEnabled ? (CanGiftAll ? ExpandableContainerView.ButtonState.Available : ExpandableContainerView.ButtonState.Disabled) : ExpandableContainerView.ButtonState.Hidden,
					ToggleButtonState = AllowExpanding ? ExpandableContainerView.ButtonState.Available : ExpandableContainerView.ButtonState.Hidden
				};
			}
		}

		private string HeaderText
		{
			get
			{
				// With 3 items and a service maximum of 50, this yields "My Friends 3/50".
				var currentNumFriends = ItemVCs.IsNullOrEmpty() ? 0 : ItemVCs.Count;
				var maxFriends = Singleton<FriendsService>.Instance.MaxFriends;
				return string.Format("My Friends {0}/{1}", currentNumFriends, maxFriends);
			}
		}

		private bool AllowExpanding
		{
			get 
			{ 
				var view = GetView<SocialFriendsListFriendsPanelView>();
				// The toggle is shown only when there are more items than fit collapsed; for
				// example, 6 items with 5 visible collapsed shows it.
				return ItemVCs != null && ItemVCs.Count > view.MaxCollapsedItemsVisible;
			}
		}

		public void Expand(bool expand)
		{
			var view = GetView<SocialFriendsListFriendsPanelView>();
			view.SetExpanded(expand);
			// Raised after the fold state changes so the container can lay itself out around the
			// new height.
			ContentResized.InvokeIfNotNull(this);
		}

		public void ContainerHeaderButtonPressed()
		{
			GiftAllButtonPressed();
		}

		#region view lifecycle

		protected override void ViewDidLoad()
		{
			var friendsView = GetView<SocialFriendsListFriendsPanelView>();
			GiftResetTimer = new DateTimeTimerModel(TimeUnit.Hour, " : ");
			GiftResetTimer.Start(Singleton<GiftingService>.Instance.NextGiftResetDate);
			GiftResetTimer.TimerSecondsChangedTick += GiftResetTimerSecondsTickHandler;
			GiftResetTimer.TimerExpired += GiftResetTimerExpiredHandler;

			ItemVCs = new List<SocialFriendsListItemViewController>();
			CullableItemVCs = new List<ICullable>();

			var currentFriends = Singleton<FriendsService>.Instance.Friends;
			// A null list from the service is treated as empty, which shows the no-content object.
			currentFriends = currentFriends ?? new List<global::MeldeVex.Common.Models.Social.SocialFriend>();
			SetFriends(currentFriends);

			// Registered after the initial build, so update events are handled only once ItemVCs
			// and the first set of rows exist.
			DomainEvents.RegisterDomainEventHandler(this);
		}

		protected override void ViewWillDisappear()
		{
			if (GiftResetTimer != null)
			{
				GiftResetTimer.TimerSecondsChangedTick -= GiftResetTimerSecondsTickHandler;
				GiftResetTimer.TimerExpired -= GiftResetTimerExpiredHandler;
				// Reset after the handlers are detached, so no tick reaches this controller once
				// it has disappeared.
				GiftResetTimer.Reset();
			}

			if (ItemVCs != null)
			{
				foreach (var controller in ItemVCs)
				{
					if (controller != null)
					{
						controller.GiftButtonPressed -= GiftButtonPressedHandler;
					}
				}
			}

			DomainEvents.UnregisterDomainEventHandler(this);
		}
		#endregion

		private void SetFriends(List<global::MeldeVex.Common.Models.Social.SocialFriend> friends)
		{
			var view = GetView<SocialFriendsListFriendsPanelView>();
			// SetFriends only appends, so it expects empty lists; RefreshFriends calls ClearVCs
			// first to satisfy this.
			WoFDebug.Assert(ItemVCs.Count == 0, "Reloading friends list needs to be implemented!");

			view.NoContentObjectVisible = friends.Count == 0;

			foreach (var player in friends)
			{
				var childT = view.GetTransformForNewChild();
				// The item is added to both lists and as a child, then its view is moved under the
				// foldout transform before the cell is notified, so the cell always counts an item
				// that is already parented.
				var itemVC = ViewControllerExtensions.InstantiateUiViewController<SocialFriendsListItemViewController>(null);

				ItemVCs.Add(itemVC);
				CullableItemVCs.Add(itemVC);
				AddChild(itemVC, viewParentNode: null);
				itemVC.ReparentView(childT);
				view.NotifyChildWasAdded();
				itemVC.SetPlayerInfo(player.BasePlayer);
				
				itemVC.GiftButtonPressed += GiftButtonPressedHandler;
			}

			// Statuses are computed after every row exists, so CanGiftAll reflects the whole list.
			// The foldout update and resize event then let the container re-measure.
			UpdateGiftStatuses();
			view.ForceUpdateFoldout();
			ContentResized.InvokeIfNotNull(this);
		}

		private void RefreshFriends(List<global::MeldeVex.Common.Models.Social.SocialFriend> friends)
		{
			ClearVCs();
			// The callback keeps the version it was queued with. If two updates arrive in one
			// frame, only the second callback still matches RefreshVersion and builds; the view
			// check skips the build if the view is gone by then.
			var version = ++RefreshVersion;

			CoEx.CallbackAtEndOfFrame(CoEx.Instance, () =>
			{
				if (version == RefreshVersion && GetView<SocialFriendsListFriendsPanelView>() != null)
				{
					SetFriends(friends);
				}
			});
		}

		/// <summary>
		/// Removes each item controller as a child and empties both lists, which restores the
		/// empty-list precondition of SetFriends.
		/// </summary>
		private void ClearVCs()
		{
			foreach (var controller in ItemVCs)
			{
				RemoveChild(controller);
			}

			ItemVCs.Clear();
			CullableItemVCs.Clear();
		}

		private void GiftButtonPressedHandler(object sender, SocialFriendsListItemGiftButtonPressedArgs args)
		{
			Singleton<UIService>.Instance.ShowActivityIndicator("Sending Gift", true, false);
			// The reply hides the indicator and re-evaluates statuses whether or not the send
			// failed, so the buttons follow the service's current state.
			Singleton<GiftingService>.Instance.SendGift(args.TargetPlayer.UserId, error =>
			{
				Singleton<UIService>.Instance.HideActivityIndicator();
				if (error != null)
				{
					Singleton<AlertService>.Instance.AlertUser(error, null, 0, 0, AlertCategory.Error);
				}

				UpdateGiftStatuses();
			});
		}

		private void GiftAllButtonPressed()
		{
			Singleton<UIService>.Instance.ShowActivityIndicator("Sending Gifts", true);
			Singleton<GiftingService>.Instance.SendGiftToAllFriends(error =>
			{
				Singleton<UIService>.Instance.HideActivityIndicator();
				if (error != null)
				{
					Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
				}
				else
				{
					Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "GIFTS SENT!", "Gifts have been sent to all of your friends.\nCome back soon to send more gifts!", null);
				}

				UpdateGiftStatuses();
			});
		}

		/// <summary>
		/// Asks the gifting service about each item, shows its button where a gift is allowed, and
		/// gives every item the current countdown text. ContainerConfigChanged fires only when
		/// CanGiftAll flips, for example when the last giftable friend has been gifted.
		/// </summary>
		private void UpdateGiftStatuses()
		{
			bool canGiftAnyone = false;
			var newTimerVal = GiftResetTimer.FormattedTimeRemaining();
			foreach (var itemVC in ItemVCs)
			{
				bool canGiftPlayer = Singleton<GiftingService>.Instance.CanSendGiftToFriend(itemVC.Player);
				itemVC.GiftButtonAvailable = canGiftPlayer;
				canGiftAnyone = canGiftAnyone || canGiftPlayer;

				itemVC.TimerText = newTimerVal;
			}

			if (canGiftAnyone != CanGiftAll)
			{
				CanGiftAll = canGiftAnyone;
				ContainerConfigChanged.InvokeIfNotNull(this);
			}
		}

		private void GiftResetTimerExpiredHandler(object sender, EventArgs eventArgs)
		{
		}

		/// <summary>
		/// The per-second tick only pushes new countdown text; button availability is recomputed
		/// only after a gift send or a rebuild.
		/// </summary>
		private void GiftResetTimerSecondsTickHandler(object sender, EventArgs eventArgs)
		{
			if (ItemVCs != null)
			{
				var newTimerVal = GiftResetTimer.FormattedTimeRemaining();
				foreach (var itemVC in ItemVCs)
				{
					if (itemVC != null)
					{
						itemVC.TimerText = newTimerVal;
					}
				}
			}
		}

		/// <summary>
		/// Called through the domain event registration made in ViewDidLoad.
		/// </summary>
		public void Handle(FriendsListUpdatedEvent evt)
		{
			RefreshFriends(evt.Friends);
		}
	}
}
