/*
 * Shows the celebration after a store purchase: the credited quantity and large icon of the bought
 * listing, followed by an intro animation chosen by the listing's tier.
 * StorePurchaseMomentAnimation pairs a tier string with a timeline set in the inspector. Init sets
 * the panel depth and the listing; the Commodity setter writes the text to every quantity label
 * and fills every diamond sprite once the icon loads. PlayIntroAnimations plays the matching
 * timeline, or completes at once when there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using AudioManager = MeldeVex.Client.Assets.Scripts.Components.Audio.AudioManager;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.PurchaseMoment
{
	/// <summary>
	/// Inspector entry linking a tier name to the timeline played for it.
	/// </summary>
	[Serializable]
	public class StorePurchaseMomentAnimation
	{
		[SerializeField]
		private string _tier;

		[SerializeField]
		private AnimationTimeline _animation;

		public string Tier
		{
			get { return _tier; }
		}

		public AnimationTimeline Animation
		{
			get { return _animation; }
		}
	}

	public class StorePurchaseMomentView : View
	{
		#region const
		[SerializeField]
		private List<StorePurchaseMomentAnimation> _animationTimelineConfigs;

		[SerializeField]
		private AnimationTimeline _defaultAnimationTimeline;

		[SerializeField]
		private List<UI2DSprite> _diamondSprites;

		[SerializeField]
		private List<UILabel> _diamondQuantityLabels;
		#endregion

		#region local variables

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		/// <summary>
		/// Write-only; sends the text to every label and does nothing when the list is null or
		/// empty.
		/// </summary>
		private string DisplayQuantity
		{
			set
			{
				if (_diamondQuantityLabels.IsNullOrEmpty())
				{
					return;
				}

				foreach (var label in _diamondQuantityLabels)
				{
					label.SafeSetTextOrDeactivate(value);
				}
			}
		}

		/// <summary>
		/// Write-only; sends the sprite to every diamond image, skipped when the list is null or
		/// empty.
		/// </summary>
		private Sprite DiamondSprite
		{
			set
			{
				if (_diamondSprites.IsNullOrEmpty())
				{
					return;
				}

				foreach (var sprite in _diamondSprites)
				{
					sprite.SafeSetSpriteOrDeactivate(value);
				}
			}
		}

		private StoreListingSku _commodity;
		/// <summary>
		/// A non-null listing sets the quantity text with the active subscription bonus included;
		/// only diamond listings load an icon, and a null listing clears both text and sprite.
		/// </summary>
		private StoreListingSku Commodity
		{
			get { return _commodity; }
			set
			{
				_commodity = value;
				if (_commodity != null)
				{
					DisplayQuantity = value.FirstCreditedItem.GetDisplayQuantityWithPercent(
						SubscriptionsService.Instance.ActiveSubscriptionBonusPercent);

					if (value is DiamondStoreListing)
					{
						StoreAssetHelper.GetLargeStoreIcon((DiamondStoreListing)value, asset =>
						{
							// The icon arrives asynchronously, so the view may already be
							// destroyed when the callback runs.
							if (this.IsInvalidOrDestroyed())
							{
								return;
							}

							DiamondSprite = asset;
						});
					}
					else
					{
						WoFDebug.Assert(false, string.Format(
							"Can't load icon for the `{0}` item for `{1}` store context. " +
							"Please implement an appropriate handler if that's not an error case.",
							value.Name, value.StoreFrontContext));
					}
				}
				else
				{
					DisplayQuantity = null;
					DiamondSprite = null;
				}
			}
		}
		#endregion local variables

		#region View Overrides
		internal void Init(StoreListingSku commodity)
		{
			// Depth 1040 places this view's panels above the store container's base depth of 990.
			BasePanelDepth = 1040;
			Commodity = commodity;
		}

		/// <summary>
		/// Returns null when there are no configs or no tier; otherwise matches case-insensitively,
		/// so a tier of "gold" finds a config named "Gold", and an unmatched tier falls back to the
		/// default timeline.
		/// </summary>
		private AnimationTimeline GetAnimationForTier(string tier)
		{
			if (_animationTimelineConfigs.IsNullOrEmpty() || string.IsNullOrEmpty(tier))
			{
				return null;
			}

			var animationConfig = _animationTimelineConfigs.Find(animation =>
				!string.IsNullOrEmpty(animation.Tier) && animation.Tier.Equals(tier, StringComparison.OrdinalIgnoreCase));

			return animationConfig != null ? animationConfig.Animation : _defaultAnimationTimeline;
		}

		public override void PlayIntroAnimations(Action onComplete)
		{
			// Non-diamond listings keep a null tier, so no animation plays and onComplete is
			// called immediately.
			string tier = null;
			var diamondCommodity = Commodity as DiamondStoreListing;
			if (diamondCommodity != null)
			{
				tier = diamondCommodity.Tier;
			}

			var tierAnimation = GetAnimationForTier(tier);
			if (tierAnimation == null)
			{
				CoEx.SafeCall(onComplete);
			}
			else
			{
				tierAnimation.PlayAllAnimations(onComplete);
			}
		}
		#endregion
	}
}
