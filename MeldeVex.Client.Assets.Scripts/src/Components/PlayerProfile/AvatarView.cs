/*
 * Displays one avatar tile: the picture or a placeholder, an update-avatar button, and an
 * intro/outro zoom animation for the equipped frame. A zoom-in requested while the object is
 * inactive is remembered and replayed from OnEnable. Button presses are forwarded as the
 * UpdateAvatarPressed event.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Common.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	public class AvatarView : PlayerView
	{
		[Header("Frame equipping animation")]
		[SerializeField]
		private UIAnimation _animation;

		[Header("Avatar objects")]
		[SerializeField]
		private GameObject _noImageObject;

		[SerializeField]
		private GameObject _avatarObject;

		[SerializeField]
		private UIButton _updateAvatarButton;

		[SerializeField]
		protected UIWidget _widget;

		internal event EventHandler UpdateAvatarPressed;

		private bool PlayZoomAnimationWhenActive { get; set; }

		public override void Init()
		{
			base.Init();

			EnablePlayerPress = true;
			_updateAvatarButton.RegisterOnClickDelegate(OnUpdateAvatarPressed);
		}

		internal void PlayZoomInAnimation()
		{
			// While the object is inactive or disabled, the intro is deferred to OnEnable instead
			// of played.
			if (!isActiveAndEnabled)
			{
				PlayZoomAnimationWhenActive = true;
			}
			else if (_animation != null)
			{
				_animation.PlayIntro();
			}
		}

		internal void PlayZoomOutAnimation()
		{
			if(_animation != null)
			{
				_animation.PlayOutro();
			}
		}

		internal bool NoFacebookAvatarObjectActive
		{
			// Exactly one of the placeholder and the picture object is active at a time.
			set
			{
				_noImageObject.SafeSetActive(value);
				_avatarObject.SafeSetActive(!value);
			}
		}

		internal bool UpdateAvatarButtonActive
		{
			set { _updateAvatarButton.gameObject.SafeSetActive(value); }
		}

		internal void SetViewVisibilityWithAlpha(bool visible)
		{
			// This hides the tile by alpha only, so the object stays active and its zoom requests
			// are not deferred.
			_widget.alpha = visible ? 1 : 0;
		}

		private void OnUpdateAvatarPressed()
		{
			UpdateAvatarPressed.InvokeIfNotNull(this);
		}

		private void OnEnable()
		{
			if (PlayZoomAnimationWhenActive)
			{
				PlayZoomInAnimation();
				// The flag is cleared after the replay so that a deferred intro plays once.
				PlayZoomAnimationWhenActive = false;
			}
		}
	}
}
