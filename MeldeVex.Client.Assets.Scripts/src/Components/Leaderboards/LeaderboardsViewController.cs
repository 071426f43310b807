/*
 * An abstract base for leaderboard tab controllers, built on a LeaderboardsView. ViewDidLoad
 * initializes the view and creates a child PlayerViewController inside the view's player
 * container. The two profile setters and ShowTabCategoryContent all rely on that child, so they
 * work only after load. ShowTabCategoryContent fills the header from the local player profile and
 * calls the three abstract hooks. The subtype and view-option button events are subscribed only
 * between appear and disappear, and each press calls its hook with true.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
	public abstract class LeaderboardsViewController:LeaderboardsTabContentViewController
	{
		protected LeaderboardsViewController()
			: base()
		{
		}
		
		internal Action DismissView
		{
			get;
			set;
		}
		
		private PlayerViewController PlayerVC
		{
			get;
			set;
		}
		
		/// <summary>
		/// Forwards to PlayerVC, which is null until ViewDidLoad has run, so setting this earlier
		/// throws.
		/// </summary>
		internal VanityFrame ProfileVanityFrame
		{
			set
			{
				PlayerVC.EquippedVanityFrame = value;
			}
		}
		
		internal bool PlayerProfileButtonEnabled
		{
			set
			{
				PlayerVC.EnablePlayerPress = value;
			}
		}
		
		protected override void ViewDidLoad()
		{
			LeaderboardsView view = GetView<LeaderboardsView>();
			view.Init();
			// The child controller is parented under view.PlayerViewContainer. PlayerVC is the
			// only reference kept to it.
			PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerViewContainer, true, null);
		}
		
		/// <summary>
		/// Reads the local player from the profile service singleton, sets the name label,
		/// initializes the child player view and then runs the hooks. Subclasses call it to show
		/// their tab.
		/// </summary>
		protected void ShowTabCategoryContent()
		{
			Player localPlayer = PlayerProfileService.Instance.LocalPlayerProfile.Player;
			LeaderboardsView view = GetView<LeaderboardsView>();
			view.PlayerName = localPlayer.TruncatedDisplayName();
			PlayerVC.Init(localPlayer, true, null, false, Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.Leaderboard);
			UpdatePlayerInfoHeader(localPlayer);
			// false here, against true from the button handlers, tells the hook to refresh the
			// button without changing the current choice first.
			UpdateLeaderboardSubtypeButton(false);
			UpdateLeaderboardViewOptionButton(false);
		}
		
		protected override void ViewDidAppear()
		{
			LeaderboardsView view = GetView<LeaderboardsView>();
			// Subscribed on appear and removed on disappear with the same handlers, so a hidden
			// view does not react to presses; the two lists must stay matched or a handler would
			// remain subscribed.
			view.LeaderboardSubtypeButtonPressed += LeaderboardSubtypeButtonPressedHandler;
			view.LeaderboardViewOptionButtonPressed += LeaderboardViewOptionButtonPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			LeaderboardsView view = GetView<LeaderboardsView>();
			view.LeaderboardSubtypeButtonPressed -= LeaderboardSubtypeButtonPressedHandler;
			view.LeaderboardViewOptionButtonPressed -= LeaderboardViewOptionButtonPressedHandler;
		}

		protected abstract void UpdatePlayerInfoHeader(Player player);

		/// <summary>
		/// Receives true from the button press handler and false from ShowTabCategoryContent.
		/// </summary>
		protected abstract void UpdateLeaderboardSubtypeButton(bool changeSubtypeBeforeUpdate);
		
		protected abstract void UpdateLeaderboardViewOptionButton(bool changeOptionBeforeUpdate);
		
		private void LeaderboardSubtypeButtonPressedHandler(object sender, EventArgs args)
		{
			UpdateLeaderboardSubtypeButton(true);
		}
		
		private void LeaderboardViewOptionButtonPressedHandler(object sender, EventArgs args)
		{
			UpdateLeaderboardViewOptionButton(true);
		}
	}
}
