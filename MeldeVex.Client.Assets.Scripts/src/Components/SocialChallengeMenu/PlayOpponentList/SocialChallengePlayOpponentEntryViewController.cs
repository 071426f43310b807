/*
 * Controls one opponent row. Init stores the player, the width transform and a play callback, and
 * ViewDidLoad fills the row's text and spawns a PlayerViewController under the view's spawn
 * container. The tutorial's fake opponent is recognised by user id: it gets the tutorial display
 * name and picture, and it is the only player whose PlayerViewController receives false as its
 * second argument. Pressing play calls the stored callback with the player. The view's event is
 * subscribed on appear and removed before disappearing, so repeated appearances add only one
 * handler.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentEntryViewController : SocialChallengePlayOpponentEntryAbstractViewController
	{
		public BasePlayer Player { get; private set; }

		private PlayerViewController PlayerVC { get; set; }
		private Action<BasePlayer> PlayPressed { get; set; }

		public void Init(BasePlayer player, Transform widthStretchTransform, Action<BasePlayer> playPressed)
		{
			base.Init(widthStretchTransform);
			if (player.UserId == SocialChallengeGamesService.Instance.TutorialFakePlayerId)
			{
				player.DisplayName = TutorialSettings.Social.FakeGameOpponent.DisplayName;
				player.CachedProfilePicture = TutorialSettings.Social.FakeGameOpponent.CachedProfilePicture;
			}
			Player = player;
			PlayPressed = playPressed;
		}

		protected override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Init must run before the view loads, and it must be given a non-null player.
			WoFDebug.Assert(Player != null, "Did you not call Init or did you Init with a null BasePlayer?");
			ResizeChildren = true;

			var view = GetView<SocialChallengePlayOpponentEntryView>();
			view.SetOpponent(Player.SafeDisplayName());
			// The location shown is the one PlayerProfileService maps to the player's level.
			string locationString = PlayerProfileService.Instance.GetLocationForLevel(Player.Level).Name;
			DateTime? lastPlayedDate = SocialChallengeGamesService.Instance.GetLastTimePlayedWithPlayer(Player.UserId);
			view.SetStatusLabel(locationString, lastPlayedDate);

			PlayerVC = ViewControllerExtensions.InstantiateUiViewController<PlayerViewController>(null);
			AddChild(PlayerVC, view.PlayerProfileSpawnContainer);
			PlayerVC.Init(Player, Player.UserId != SocialChallengeGamesService.Instance.TutorialFakePlayerId, PlayerViewBadgeMode.SocialChallengeLeaderBoard, false, PlayerProfileInfo.OpenContext.HeadToHead);
			PlayerVC.AllowChat = true;
		}

		protected override void ViewDidAppear()
		{
			var view = GetView<SocialChallengePlayOpponentEntryView>();
			view.PlayButtonPressed += PlayButtonPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			var view = GetView<SocialChallengePlayOpponentEntryView>();
			view.PlayButtonPressed -= PlayButtonPressedHandler;
		}

		private void PlayButtonPressedHandler(object sender, EventArgs args)
		{
			PlayPressed.SafeCall(Player);
		}
	}
}
