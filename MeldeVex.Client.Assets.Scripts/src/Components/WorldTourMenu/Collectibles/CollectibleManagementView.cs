/*
 * Displays the collectibles management buttons, the stored-box badge, the ribbon and the gift box
 * texture, and forwards button clicks as plain events. Init wires both click delegates and hides
 * every element, so nothing shows until a caller asks for it. The two Show methods then reveal one
 * button each. They play its intro animatic only when showing with animation. In every other case
 * they complete at once.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
	public class CollectibleManagementView : View
	{
		#region Serialized

		[SerializeField]
		UIButton _moreCollectiblesButton;

		[SerializeField]
		UIButton _claimButton;

		[SerializeField]
		TweenAnimatic _showMoreCollectiblesButtonAnimatic;

		[SerializeField]
		TweenAnimatic _showClaimButtonAnimatic;

		[SerializeField]
		UILabel _moreCollectiblesButtonLabel;

		[SerializeField]
		UILabel _storedBoxesBadge;

		[SerializeField]
		UILabel _ribbon;

		[SerializeField]
		UITexture _giftBoxTexture;

		#endregion Serialized

		#region Public Interface

		internal event EventHandler MoreCollectiblesButtonPressed;
		internal event EventHandler ClaimButtonPressed;

		/// <summary>
		/// Returns Ignore, so this overlay leaves the hardware back button to other views.
		/// </summary>
		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		/// <summary>
		/// Write-only. Zero or a negative count hides the badge, and a positive one shows its
		/// number, so 3 shows "3".
		/// </summary>
		internal int StoredBoxesCountBadge
		{
			set
			{
				_storedBoxesBadge.SafeSetActive(value > 0);

				if (value > 0)
				{
					_storedBoxesBadge.SafeSetText(value.ToString());
				}
			}
		}

		internal string RibbonText
		{
			set { _ribbon.SafeSetTextOrDeactivate(value); }
		}

		internal Texture GiftBoxTexture
		{
			set { _giftBoxTexture.mainTexture = value; }
		}

		#endregion Public Interface
		#region Public Methods

		/// <summary>
		/// Must run before the Show methods, because it is what registers the click delegates that
		/// raise the two events.
		/// </summary>
		internal void Init(string buttonText)
		{
			_moreCollectiblesButton.RegisterOnClickDelegate(OnMoreCollectiblesButtonPressed);
			_moreCollectiblesButton.SafeDeactivate();

			_claimButton.RegisterOnClickDelegate(OnClaimButtonPressed);
			_claimButton.SafeDeactivate();

			_storedBoxesBadge.SafeDeactivate();
			_ribbon.SafeDeactivate();
			_moreCollectiblesButtonLabel.SafeSetText(buttonText);
		}

		/// <summary>
		/// Hiding is never animated. Only show together with animated plays the animatic, which
		/// then receives onComplete.
		/// </summary>
		internal void ShowMoreCollectiblesButton(bool show, bool animated = false, Action onComplete = null)
		{
			_moreCollectiblesButton.SafeSetActive(show);

			if (show && animated)
			{
				_showMoreCollectiblesButtonAnimatic.Play(onComplete);
			}
			else
			{
				// Covers both hiding and an unanimated show, so onComplete still fires without
				// waiting for any animation.
				CoEx.SafeCall(onComplete);
			}
		}

		internal void ShowClaimButton(bool show, bool animated = false, Action onComplete = null)
		{
			_claimButton.SafeSetActive(show);

			if (show && animated)
			{
				_showClaimButtonAnimatic.Play(onComplete);
			}
			else
			{
				CoEx.SafeCall(onComplete);
			}
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Click delegate registered in Init. It forwards the press with this view as sender.
		/// </summary>
		void OnMoreCollectiblesButtonPressed()
		{
			MoreCollectiblesButtonPressed.InvokeIfNotNull(this);
		}

		void OnClaimButtonPressed()
		{
			ClaimButtonPressed.InvokeIfNotNull(this);
		}

		#endregion Private Methods
	}
}
