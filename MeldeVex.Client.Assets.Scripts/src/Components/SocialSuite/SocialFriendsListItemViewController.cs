/*
 * Controller for one friend row. It stores the player, creates a child avatar controller under the
 * view's avatar root, and turns view clicks into a GiftButtonPressed event that carries that
 * player. The panel controller pushes gift availability and timer text into it. Culling calls
 * SetCulled and GetGlobalTopAndBottom to swap the row's content in and out.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
	/// <summary>
	/// Carries the friend whose gift button was clicked, so the panel can pass that player's user
	/// id to the gifting service.
	/// </summary>
	public class SocialFriendsListItemGiftButtonPressedArgs : EventArgs
	{
		public SocialFriendsListItemGiftButtonPressedArgs(BasePlayer targetPlayer)
		{
			TargetPlayer = targetPlayer;
		}

		public BasePlayer TargetPlayer { get; private set; }
	}

	public class SocialFriendsListItemViewController : ViewController, ICullable
	{
		public event EventHandler<SocialFriendsListItemGiftButtonPressedArgs> GiftButtonPressed;

		public BasePlayer Player { get; private set; }
		private PlayerViewController PlayerVC { get; set; }

		public bool GiftButtonAvailable
		{
			set
			{
				// Deferred until the view loads, because the panel sets this right after creating
				// the item. With gifting enabled, the button and timer are mutually exclusive;
				// with gifting disabled, both are hidden.
				ExecuteWhenLoaded(() =>
				{
					var view = GetView<SocialFriendsListItemView>();
					if (GameConfigurations.SocialSuiteGifting.GiftingEnabled)
					{
						view.GiftButtonAvailable = value;
						view.TimerVisible = !value;
					}
					else
					{
						view.GiftButtonAvailable = false;
						view.TimerVisible = false;
					}
				});
			}
		}
		public string TimerText
		{
			set
			{
				// There is no load deferral here: a value set before the view exists is dropped,
				// and the panel's per-second tick sends the text again.
				var view = GetView<SocialFriendsListItemView>();
				if (view != null)
				{
					view.TimerText = value;
				}
			}
		}

		#region view lifecycle

		protected override void ViewDidAppear()
		{
			var view = GetView<SocialFriendsListItemView>();
			if (view != null)
			{
				// Subscribed on appear and removed on disappear, so clicks are forwarded only
				// while the row is shown.
				view.GiftButtonPressed += GiftButtonPressedHandler;
			}
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<SocialFriendsListItemView>();
			if (view != null)
			{
				view.GiftButtonPressed -= GiftButtonPressedHandler;
			}
		}

		#endregion

		public void SetPlayerInfo(BasePlayer player)
		{
			Player = player;
			var view = GetView<SocialFriendsListItemView>();
			// The avatar controller is built only once; a second call still updates Player but
			// logs an error instead of re-initialising the avatar.
			if (PlayerVC == null)
			{
				var uiPrefabName = "SocialFriendsListItemPlayerView";
				PlayerVC = ViewControllerExtensions.InstantiateUiViewController<PlayerViewController>(uiPrefabName);
				AddChild(PlayerVC, viewParentNode: view.AvatarRoot);
				var badgeMode = new PlayerViewBadgeMode()
				{
					DisplayWorldTourLeague = true,
					DisplaySocialChallengeLeaderBoardRank = true
				};
				PlayerVC.Init(player, enablePlayerPress: true, badgeMode: badgeMode, openContext: PlayerProfileInfo.OpenContext.FriendList);
				PlayerVC.AllowChat = true;
			}
			else
			{
				WoFDebug.LogError("already set up the player vc!", this);
			}
		}

		private void GiftButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			if (Player == null)
			{
				WoFDebug.Assert(false, "Player hasn't been set but the gift button was pressed!");
				return;
			}
			var args = new SocialFriendsListItemGiftButtonPressedArgs(Player);
			GiftButtonPressed.InvokeIfNotNull(this, args);
		}

		public void SetCulled(bool culled)
		{
			var view = GetView<SocialFriendsListItemView>();
			if (view != null)
			{
				view.SetContentVisible(!culled);
			}
		}

		public bool GetGlobalTopAndBottom(float[] ret)
		{
			var view = GetView<SocialFriendsListItemView>();
			if (view == null)
			{
				return false;
			}
			// A row that is not visible reports no bounds and returns false, the same as when the
			// view is missing.
			if(!IsViewVisible)
			{
				return false;
			}
			return view.GetGlobalTopAndBottom(ret);
		}
	}
}
