/*
 * Displays one player's avatar tile: the avatar texture, a vanity frame with an effect loaded in
 * the background, the level, the name, league and social rank badges, and a press button that
 * raises PlayerPressed. A controller calls Init once and then pushes values through write-only
 * properties. Frame effects and rank textures arrive through VanityAssetHelper callbacks. Each
 * callback checks that the view still exists before touching it, and frame-effect callbacks also
 * compare a request counter so that only the latest request is applied.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
	public class PlayerView : View
	{
		#region Serialized Fields

		[SerializeField] private Texture2D _defaultVanityFrameTexture;
		[SerializeField] private UITexture _avatarTexture;
		[SerializeField] private Material _softClipAvatarMaterial;
		[SerializeField] private Material _noClipAvatarMaterial;
		[SerializeField] private CommodityUITextureAsset _vanityFrameCommodityTexture;
		[SerializeField] private UITexture _socialRankTexture;
		[SerializeField] private AnimatedColor _vanityFrameAnimatedColor;
		[SerializeField] private GameObject _effectContainer;
		[SerializeField] private UIButton _playerButton;
		[SerializeField] private GameObject _levelContainer;
		[SerializeField] private UILabel _level;
		[SerializeField] private UIWidget _chatButtonWidget;
		[SerializeField] private Color _lockedVanityFrameColor;
		[SerializeField] private GameObject[] _visibleObjectRoots;

		[Header("Transfer animation")]
		[SerializeField] private UIAnimation _transferAnim;

		[Header("Optional")]
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _leagueNameLabel;
		[SerializeField] private UISprite _leagueSprite;
		[SerializeField] private UILabel _socialTitleLabel;

		#endregion

		#region Events

		internal event EventHandler PlayerPressed;

		#endregion

		#region Initialization

		public virtual void Init()
		{
			// start disabled, required to initialize stuff before enabling
			EnablePlayerPress = false;
			ChatButtonWidget.SafeSetActive(false);

			// do last
			_playerButton.onClick.Clear();
			_playerButton.RegisterOnClickDelegate(OnPlayerPressed);
			UpdatePlayerAvatarMaterial();
		}

		/// <summary>
		/// Temporary fix for problem with volatile texture after screen type change
		/// </summary>
		private Texture CachedUserAvatar { get; set; }

		#endregion

		#region Properties

		internal bool ShowLevel
		{
			set { _levelContainer.SafeSetActive(value); }
		}

		internal int Level
		{
			set { _level.text = value.ToString(); }
		}

		internal bool EnablePlayerPress
		{
			set { _playerButton.isEnabled = value; }
		}

		internal UIButton PlayerButton
		{
			get { return _playerButton; }
		}

		internal UIWidget ChatButtonWidget
		{
			get { return _chatButtonWidget; }
		}

		internal string PlayerName
		{
			set { _nameLabel.SafeSetTextOrDeactivate(value); }
		}

		internal string LeagueName
		{
			set { _leagueNameLabel.SafeSetTextOrDeactivate(value); }
		}

		internal string LeagueSpriteName
		{
			set { _leagueSprite.SafeSetSpriteOrDeactivate(value); }
		}

		private string SocialTitle
		{
			set { _socialTitleLabel.SafeSetTextOrDeactivate(value); }		
		}

		internal Texture Avatar
		{
			set
			{
				// The texture is assigned only when the reference differs from the cache;
				// ResetPlayerAvatar writes the same cache, so a later real texture still counts as
				// a change.
				if (CachedUserAvatar != value)
				{
					_avatarTexture.mainTexture = CachedUserAvatar = value;
				}
			}
		}

		private GameObject Effect { get; set; }

		/// <summary>
		/// Incremented on every clear and on every new effect load. A callback applies its asset
		/// only if its captured id still matches. Example: set frame A (id 1), then frame B (id 2)
		/// before A's asset arrives; A's callback sees 1 ≠ 2 and does nothing.
		/// </summary>
		private int _effectRequestId;

		internal VanityFrame EquippedFrame
		{
			set
			{
				// A null frame bumps the counter to cancel pending loads, removes any effect and
				// shows the default frame texture.
				if (value == null)
				{
					_effectRequestId++;
					if (Effect != null)
					{
						Destroy(Effect);
					}
					_vanityFrameCommodityTexture.Commodity = null;
					_vanityFrameCommodityTexture.UITexture.mainTexture = _defaultVanityFrameTexture;
				}
				// is frame a new one
				else if (_vanityFrameCommodityTexture.Commodity != value || Effect == null)
				{
					if (Effect != null)
					{
						Destroy(Effect);
					}

					var requestId = ++_effectRequestId;
					VanityAssetHelper.Instance.GetVanityEffect(value, delegate(GameObject asset)
						{
							if (!this.IsInvalidOrDestroyed() && requestId == _effectRequestId && asset != null && _effectContainer != null)
							{
								// Removes any effect that is still present when the asset arrives,
								// so the container holds only one instance.
								if (Effect != null)
								{
									Destroy(Effect);
								}
								Effect = Instantiate(asset);
								Effect.InitTransform(_effectContainer.transform);
								// Every renderer under the container gets a sorting order one
								// above the avatar's depth, so the effect draws over the avatar.
								AdjustEffectDepth(_effectContainer.transform, _avatarTexture.depth + 1);
							}
						}, false);
				}

				// Recorded last in both branches, so the reload check compares against the frame
				// from the previous assignment.
				_vanityFrameCommodityTexture.Commodity = value;
			}
		}

		internal bool IsEquippedFrameLocked
		{
			set
			{
				// Locked frames are tinted with the configured color; unlocked frames are reset to
				// white.
				var color = value ? _lockedVanityFrameColor : Color.white;
				_vanityFrameAnimatedColor.color = color;
			}
		}

		internal bool AllowAvatarVisibility
		{
			set
			{
				// Each configured root gets the same visibility, so the avatar can be hidden as a
				// whole while its data loads.
				foreach (var root in _visibleObjectRoots)
				{
					root.SafeSetActive(value);
				}
			}
		}

		#endregion

		#region Public functions

		internal void PlayTransitionAnimationOutro(bool skipToEnd, Action onComplete)
		{
			// call complete function here if skipping
			// Else pass continue the chain via the animation
			if (skipToEnd)
			{
				// When skipping, onComplete runs right away after jumping to the end; otherwise
				// the animation calls it when the outro finishes.
				_transferAnim.SkipToEndOutro();
				onComplete.SafeCall();
			}
			else
			{
				_transferAnim.PlayOutro(onComplete);
			}
		}

		internal void PlayTransitionAnimationIntro(Action onComplete)
		{
			// Do not support skipping to the end because this is the first animation that should be played
			// Skip to end does not work in the current design in this case because we wouldn't have played ANY of
			// the animations.
			_transferAnim.PlayIntro(onComplete);
		}

		internal void ResetPlayerAvatar()
		{
			// The cache is updated together with the texture, so the next Avatar assignment with
			// the real picture is not skipped as unchanged.
			_avatarTexture.mainTexture = CachedUserAvatar = Services.Image.ImageService.GetFakeProfilePic(Services.Image.FakeAvatarType.Default);
		}

		internal bool PlayerAvatarVisible
		{
			set { _avatarTexture.SafeSetActive(value); }
		}

		/// <summary>
		/// In the profile overlay the avatar needs a clipping material because it has a soft mask. 
		/// The actual info panel in the field has no soft masking, so it needs a standard material.
		/// </summary>
		internal void UpdatePlayerAvatarMaterial()
		{
			// The material depends on whether the nearest panel on the avatar's layer clips, so
			// this must be called again after the tile is reparented.
			var panel = UIPanel.Find(_avatarTexture.transform, false, _avatarTexture.gameObject.layer);
			_avatarTexture.material = panel.hasClipping ? _softClipAvatarMaterial : _noClipAvatarMaterial;
		}

		internal void SetSocialRank(SocialChallengeLeaderboardRank rank, bool isHighResTexture = false)
		{
			// A null rank clears the title and hides the badge. Otherwise the title is set at
			// once, and the texture is applied later only if the view still exists.
			if (rank == null)
			{
				SocialTitle = null;
				_socialRankTexture.SafeDeactivate();
			}
			else
			{
				SocialTitle = rank.Title;
				_socialRankTexture.SafeActivate();
				VanityAssetHelper.Instance.GetRankTexture(rank, delegate(Texture texture)
				{
					if (this.IsInvalidOrDestroyed()) return;
					_socialRankTexture.SafeSetTexture(texture);
				}, isHighResTexture);
			}
		}

		#endregion

		#region Private functions

		private void AdjustEffectDepth(Transform root, int depth)
		{
			var renderers = root.GetComponentsInChildren<Renderer>();
			foreach (var r in renderers)
			{
				r.sortingOrder = depth;
			}
		}

		internal void ConvertToTwoAxisDrag(UIScrollView vertical, UIScrollView horizontal)
		{
			var buttonObject = _playerButton.gameObject;

			// Replaces the single-axis drag component on the button with a two-axis one, reusing
			// an existing one if present, and wires both scroll views to it.
			Destroy(buttonObject.GetComponent<UIDragScrollView>());
			TwoAxisDragScrollView drag = buttonObject.GetComponent<TwoAxisDragScrollView>() ?? buttonObject.AddComponent<TwoAxisDragScrollView>();
			drag.VerticalScrollView = vertical;
			drag.HorizontalScrollView = horizontal;
		}

		#endregion

		#region View implementation

		override public View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return View.HardwareBackButtonSupport.Ignore; }
		}

		#endregion

		#region UserInputHandlers

		/// <summary>
		/// Raises PlayerPressed with this view as the sender.
		/// </summary>
		public void OnPlayerPressed()
		{
			PlayerPressed.InvokeIfNotNull(this);
		}

		#endregion
	}
}
