using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Client.Services;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	/// <summary>
	/// Carries the player shown when the card was pressed. This may be null.
	/// </summary>
	public class PlayerVCButtonPressedArgs : EventArgs
	{
		public PlayerVCButtonPressedArgs(BasePlayer player)
		{
			Player = player;
		}

		public BasePlayer Player { get; private set; }
	}

    /// <summary>
    /// Fills a PlayerView from a BasePlayer and decides what a press does. It listens for panel
    /// changes and avatar changes while the view is visible.
    /// </summary>
    public class PlayerViewController : ViewController, IDomainEventHandler<PlayerViewParentPanelChangedEvent>, IDomainEventHandler<UserAvatarBinaryChangedEvent>
	{
		public PlayerProfileInfo.OpenContext OpenContext { get; set; }

		#region Events

		/// <summary>
		/// Flag to indicate an avatar has already been retrieved. 
		/// Since DisplayRing is Recycled, this should ensure it doesn't get re-setup with another status
		/// if that status was already retrieved.
		/// </summary>
		public bool IsAvatarRetrieved { get; private set; }

		public event EventHandler<PlayerVCButtonPressedArgs> CustomProfileAction;

		#endregion

		#region Properties - public

		protected override bool LookForOrphanViewInScene
		{
			get { return true; }
		}

		private bool IsHighResSocialBadge { get; set; }

		#endregion

		#region Init

		protected override void ViewDidLoad()
		{
			var view = GetView<PlayerView>();
			view.Init();
		}

		protected override void ViewWillAppear()
		{
			DomainEvents.RegisterDomainEventHandler(this);
		}

		protected override void ViewDidAppear()
		{
			// The press handler is attached only while visible and detached in ViewWillDisappear,
			// so it is never added twice.
			GetView<PlayerView>().PlayerPressed += PlayerPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			GetView<PlayerView>().PlayerPressed -= PlayerPressedHandler;
			DomainEvents.UnregisterDomainEventHandler(this);
		}

		private bool _enablePlayerPress;
		public bool EnablePlayerPress
		{
			private get { return _enablePlayerPress; }
			// The requested value is always stored. The button stays disabled for a player who is
			// searching for an opponent or is a phantom, even when enabling is asked for.
			set
			{
				_enablePlayerPress = value;

				//if we are trying to show a player in match we should not enable the avatar on click handlers
				if (value && Player != null)
					if (Player.IsSearchingForOpponent() || Player.IsPhantom())
					{
						return;
					}

				GetView<PlayerView>().EnablePlayerPress = value;
			}
		}

		#endregion

		#region Public functions

		public void Init(BasePlayer player, bool enablePlayerPress = false, PlayerViewBadgeMode badgeMode = null, bool isHighResSocialBadge = false, PlayerProfileInfo.OpenContext openContext = PlayerProfileInfo.OpenContext.ProfilePage)
		{
			// ensure that all values are set after the GameObject has been loaded
			ExecuteWhenLoaded(delegate
			{
				// Reset before Player is assigned, so the new player's avatar is fetched instead
				// of skipped.
				IsAvatarRetrieved = false;

				BadgeMode = badgeMode;
				// BadgeMode and IsHighResSocialBadge must be set before Player, because assigning
				// Player reads them to build the badges.
				IsHighResSocialBadge = isHighResSocialBadge;
				Player = player;
				EnablePlayerPress = enablePlayerPress;
				OpenContext = openContext;
			});
		}

		private BasePlayer _player;

	    private BasePlayer Player
		{
			get { return _player; }
			set
			{
				// A null player is ignored and keeps whatever is currently shown.
				if (value != null)
				{
					_player = value;
					Level = _player.Level;
					InitPlayer();

					if (_player.IsSearchingForOpponent())
					{
						EnablePlayerPress = false;
					}
				}
			}
		}

		/// <summary>
		/// Set the <see cref="VanityFrame"/> that should be displayed with the avatar.
		/// </summary>
		public VanityFrame EquippedVanityFrame
		{
			set { GetView<PlayerView>().EquippedFrame = value; }
		}

		/// <summary>
		/// Set to true if the current equipped <see cref="VanityFrame"/> is locked. Defaults to false.
		/// </summary>
		public bool IsEquippedVanityFrameLocked
		{
			set { GetView<PlayerView>().IsEquippedFrameLocked = value; }
		}

		public Texture2D AvatarTexture
		{
			set
			{
				var view = GetView<PlayerView>();
				if (view != null)
				{
					view.Avatar = value;
				}
			}
		}

		public bool ShowAvatar
		{
			set
			{
				var view = GetView<PlayerView>();
				if (view != null)
				{
					view.PlayerAvatarVisible = value;
				}
			}
		}


		public bool ShowLevel
		{
			set
			{
				var view = GetView<PlayerView>();
				if (view != null)
				{
					view.ShowLevel = value;
				}
			}
		}

		public PlayerViewBadgeMode BadgeMode { get; set; }

		private int Level
		{
			set
			{
				var view = GetView<PlayerView>();
				if (view != null)
				{
					view.Level = value;
				}
			}
		}

		public bool AllowChat { get; set; }
		#endregion

		#region Public functions

		public void ResetLocalScale()
		{
			GetView<PlayerView>().transform.ResetLocalTransform(scale: true, position: false, rotation: false);
		}

		public void ResetLocalPosition()
		{
			GetView<PlayerView>().transform.ResetLocalTransform(scale: false, position: true, rotation: false);
		}

		public void UpdatePlayerAvatarTexture()
		{
			AvatarTexture = UserService.Instance.UserAvatar;
		}

		public void UpdatePlayerAvatar(Action<GetPlayerProfileResponse, Error> callback = null)
		{
			PlayerProfileService.Instance.GetPlayerProfileCached(delegate (GetPlayerProfileResponse response, Error error)
			{
				if (error == null)
				{
					Player = response.Player;
					UpdatePlayerAvatarTexture();
				}
				else
				{
					WoFDebug.LogCommonError(error);
				}

				callback.SafeCall(response, error);
			});
		}

		#endregion

		#region Private functions

	    private void RetrievePlayerAvatar(BasePlayer player, Action callback = null)
		{
			// Avoids refetching for a recycled view. The callback still runs, so visibility is
			// restored.
			if (IsAvatarRetrieved)
			{
				callback.SafeCall();
				return;
			}

			CoEx.Instance.StartCoroutine(ImageService.GetProfilePicture(player, delegate (Texture2D texture)
			{
				IsAvatarRetrieved = true;

				AvatarTexture = texture;
				callback.SafeCall();
			}));
		}

		private void SetVanityItems(BasePlayer player)
		{
			if (player.VanityItems.IsFrameValid())
			{
				EquippedVanityFrame = player.VanityItems.ToVanityFrame();
			}
			else
			{
				EquippedVanityFrame = null;
			}
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// A custom action, if any handler is attached, replaces opening the profile.
		/// </summary>
		private void PlayerPressedHandler(object sender, EventArgs eventArgs)
		{
			if (CustomProfileAction == null)
			{
				// sad to say, it is possible for Player to be null at this point when changing between different
				// game or match and the UI has not updated - ultimately this isn't fatal though because the info
				// the profile gets struct with this class is the user id retrieved from the current component.
				// it will retrieve that player's cached profile.
				if (Player != null)
					PlayerProfileManager.Instance.OpenPlayerProfile(Player.UserId, OpenContext, AllowChat);
			}
			else
				CustomProfileAction(this, new PlayerVCButtonPressedArgs(Player));
		}

		#endregion

		/// <summary>
		/// Hides the avatar roots until the picture arrives, then shows them, so a stale or empty
		/// avatar is never visible.
		/// </summary>
		private void InitPlayer()
		{
			var view = GetView<PlayerView>();
			view.AllowAvatarVisibility = false;
			view.PlayerName = Player.TruncatedDisplayName();
			SetVanityItems(Player);
			SetSocialRank();
			SetLeagueBadge(Player.WorldTourLeagueBadgeV2);
			RetrievePlayerAvatar(Player, delegate
			{
				if (!view.IsInvalidOrDestroyed())
				{
					view.AllowAvatarVisibility = true;
				}
			});
		}

		/// <summary>
		/// Use this method to assign a new BasePlayer to this controller without having to rebuild all the internal cells.
		/// </summary>
		/// <param name="player">The new <see cref="BasePlayer"/> to be set.</param>
		internal void ChangePlayer(BasePlayer player)
		{
			var pv = GetView<PlayerView>();
			pv.ResetPlayerAvatar();
			IsAvatarRetrieved = false;

			Player = player;
		}

		/// <summary>
		/// On PlayerView prefab, we have a child object called LayoutCell / LayoutCellWrapper.
		/// When the parent panel changes, LayoutCellWrapper needs to have SoftMaskWrapper adapt accordingly.
		/// This is do it the author can chose between different mask sizes.
		/// </summary>
		internal void UpdatePlayerAvatarMaterial()
		{
			PlayerView view = GetView<PlayerView>();
			if (view != null)
			{
				view.UpdatePlayerAvatarMaterial();
			}
		}

		private void SetSocialRank()
		{
			var view = GetView<PlayerView>();
			// A rank is looked up only when the badge mode asks for it and leaderboard data is
			// already loaded. Otherwise the badge is hidden.
			var rank = BadgeMode != null && BadgeMode.DisplaySocialChallengeLeaderBoardRank &&
			           SocialChallengeLeaderboardsService.Instance.IsLeadearboardDataAvailable
				? SocialChallengeLeaderboardsService.Instance.GetRank(Player)
				: null;

			view.SetSocialRank(rank, IsHighResSocialBadge);
		}

		private void SetLeagueBadge(WorldTourLeagueBadge badge)
		{
			var view = GetView<PlayerView>();

			// League details are cleared unless a badge exists and the mode requests league
			// display.
			if (badge == null || BadgeMode == null || !BadgeMode.DisplayWorldTourLeague)
			{
				view.LeagueName = null;
				view.LeagueSpriteName = null;
			}
			else
			{
				view.LeagueName = badge.Name;
				var spriteName = WorldTourLeaderboardsConstants.GetBadgeSpriteNameByLeagueBadgeUri(badge.ImageUri);
				view.LeagueSpriteName = spriteName;
			}
		}

		public void Handle(PlayerViewParentPanelChangedEvent evt)
		{
			// we must do this latently after we're parented
			UpdatePlayerAvatarMaterial();
		}

		public void Handle(UserAvatarBinaryChangedEvent evt)
		{
			// Only the card showing the local player reloads when the user's avatar changes.
			if (Player != null && Player.UserId == PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId)
			{
				UpdatePlayerAvatar();
			}
		}

		internal void ConvertToTwoAxisDrag(UIScrollView vertical, UIScrollView horizontal)
		{
			GetView<PlayerView>().ConvertToTwoAxisDrag(vertical, horizontal);
		}

		public void PlayTransitionAnimationOutro(bool skipToEnd = false, Action onComplete = null)
		{
			GetView<PlayerView>().PlayTransitionAnimationOutro(skipToEnd, onComplete);
		}

		public void PlayTransitionAnimationIntro(Action onComplete = null)
		{
			GetView<PlayerView>().PlayTransitionAnimationIntro(onComplete);
		}
	}
}
