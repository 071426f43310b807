/*
 * Controls one avatar tile: it picks the image source, tracks selection, and shows the player's
 * equipped frame on the selected tile. Init must run before the view becomes visible, since
 * ViewDidBecomeVisible reads the key and the default flag. With those it loads either a configured
 * default image by URL or the player's own picture. Image loads are asynchronous and end in
 * SetAvatarTexture, which checks that the view still exists. View events and the
 * EquippedVanityItemsEvent subscription are added on becoming visible and removed before becoming
 * invisible.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;
using Errors = MeldeVex.Common.Constants.Errors;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	public class AvatarViewController : ViewController, IDomainEventHandler, IDomainEventHandler<EquippedVanityItemsEvent>
	{
		internal event EventHandler AvatarClicked;

		private bool DefaultAvatar { get; set; }
		public string AvatarKey { get; set; }
		public Texture2D AvatarTexture { get; set; }
		private bool AvatarIsSelected { get; set; }
		
		public void Init(string avatarKey, bool defaultAvatar = true)
		{
			AvatarKey = avatarKey;
			// The key is appended to the object's name, so each call adds another suffix.
			name = name + "_" + avatarKey;
			DefaultAvatar = defaultAvatar;
		}

		public void SetSelected(bool selected)
		{
			AvatarView view = GetView<AvatarView>();
			if(view.IsInvalidOrDestroyed())
			{
				return;
			}
			AvatarIsSelected = selected;

			// Selecting shows the frame currently equipped in the profile and zooms in;
			// deselecting removes the frame and zooms out.
			if(AvatarIsSelected)
			{				
				view.EquippedFrame = Singleton<PlayerProfileService>.Instance.EquippedVanityFrame;
				view.PlayZoomInAnimation();
			}
			else
			{
				view.EquippedFrame = null;
				view.PlayZoomOutAnimation();
			}
		}

		public void SetupFacebookAvatar()
		{
			if (!DefaultAvatar)
			{
				AvatarView view = GetView<AvatarView>();
				if (view.IsInvalidOrDestroyed())
				{
					return;
				}
				bool isFacebookConnected = Singleton<FacebookService>.Instance.IsFacebookConnected;
				// The update button appears only with a Facebook connection, and the placeholder
				// only without one.
				view.UpdateAvatarButtonActive = isFacebookConnected;
				view.NoFacebookAvatarObjectActive = !isFacebookConnected;

				Player player = Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player;
				// A saved custom picture takes priority over the Facebook picture; with neither,
				// the placeholder set above stays.
				if (player.HasCustomAvatar())
				{
					UpdatePlayersCustomPicture();
				}
				else if (isFacebookConnected)
				{
					GetFacebookPicture();
				}
			}
		}

		public void SetViewVisibilityWithAlpha(bool visible)
		{
			GetView<AvatarView>().SetViewVisibilityWithAlpha(visible);
		}
		
		protected override void ViewDidBecomeVisible()
		{
			AvatarView view = GetView<AvatarView>();
			// The view is re-initialised and its flags are reset each time it becomes visible,
			// before the image source is chosen.
			view.Init();
			view.UpdateAvatarButtonActive = false;
			view.PlayerPressed += PlayerPressedHandler;
			view.UpdateAvatarPressed += UpdateAvatarPressed;
			view.NoFacebookAvatarObjectActive = false;			

			if (DefaultAvatar)
			{
				SetDefaultAvatarImage();
			}
			else
			{
				SetupFacebookAvatar();
			}

			// The handler is registered here and unregistered in ViewWillBecomeInvisible, so frame
			// changes reach only visible tiles.
			DomainEvents.RegisterDomainEventHandler<EquippedVanityItemsEvent>(this);
		}		

		protected override void ViewWillBecomeInvisible()
		{
			AvatarView view = GetView<AvatarView>();
			view.PlayerPressed -= PlayerPressedHandler;
			view.UpdateAvatarPressed -= UpdateAvatarPressed;

			DomainEvents.UnregisterDomainEventHandler<EquippedVanityItemsEvent>(this);
		}

		private void UpdatePlayersCustomPicture()
		{
			Player player = Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player;

			CoEx.Instance.StartCoroutine(ImageService.GetPlayerSavedPictureUrl(player, (Texture2D texture) =>
			{
				// A failed download is logged, and the current image is left in place.
				if (texture == null)
				{
					WoFDebug.LogCommonError(Errors.Pictures.PictureDownloadFailed);
					return;
				}

				SetAvatarTexture(texture);
			}));
		}

		private void DownloadAndSetPicture(string url)
		{
			// An empty or null URL loads nothing.
			if (!string.IsNullOrEmpty(url))
			{
				CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(url, (Texture2D texture) =>
				{
					if (texture == null)
					{
						WoFDebug.LogCommonError(Errors.Pictures.PictureDownloadFailed);
						return;
					}

					SetAvatarTexture(texture);
				}));
			}
		}

		private void SetDefaultAvatarImage()
		{
			DownloadAndSetPicture(GameConfigurations.PlayerProfile.DefaultAvatarUrl(AvatarKey));
		}

		private void SetAvatarTexture(Texture2D texture)
		{
			AvatarView view = GetView<AvatarView>();
			// The callback can arrive after the view is gone; in that case neither the view nor
			// AvatarTexture is updated.
			if (!view.IsInvalidOrDestroyed())
			{				
				view.Avatar = texture;
				view.NoFacebookAvatarObjectActive = false;
				AvatarTexture = texture;
			}
		}
		
		private void GetFacebookPicture()
		{
			if(Singleton<FacebookService>.Instance.IsFacebookConnected)
			{
				// The indicator is hidden in the callback whatever the result, and on an error or
				// null texture the current image is kept.
				Singleton<UIService>.Instance.ShowActivityIndicator("Loading", true, true);
				Singleton<FacebookService>.Instance.GetFacebookPicture((Error error, Texture2D texture) =>
				{
					Singleton<UIService>.Instance.HideActivityIndicator();
					if (error == null && texture != null)
					{
						SetAvatarTexture(texture);
					}
				});
			}
		}

		private void PlayerPressedHandler(object sender, EventArgs eventArgs)
		{
			AvatarClicked.InvokeIfNotNull(this);
		}

		private void UpdateAvatarPressed(object sender, EventArgs eventArgs)
		{
			// Pressing update also counts as a click on the avatar, before the Facebook picture is
			// fetched again.
			AvatarClicked.InvokeIfNotNull(this);
			if (Singleton<FacebookService>.Instance.IsFacebookConnected)
			{
				GetFacebookPicture();
			}
		}

		public void Handle(EquippedVanityItemsEvent evt)
		{
			AvatarView view = GetView<AvatarView>();
			// The frame follows equip changes only on the selected tile, matching SetSelected,
			// which clears the frame on deselection.
			if (!view.IsInvalidOrDestroyed() && AvatarIsSelected)
			{
				view.EquippedFrame = evt.EquippedVanityFrame;
			}
		}
	}
}
