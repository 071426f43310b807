/*
 * Displays one achievement toast: an objective, an optional prize, a progress bar with its label,
 * and a completion effect. Init must run first, since it sets the panel depth, wires the three
 * buttons to their events and fills in the objective and prize. Callers then set progress, play
 * the completion animation and choose which action button is visible. The Go, Claim and Watch Ad
 * events are raised with this view as sender.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Common;
using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
	public class AchievementToastEntryView : View
	{
		[SerializeField][Header("Buttons")] private UIButton _goButton;
		[SerializeField] private UIButton _claimButton;
		[SerializeField] private UIButton _watchAdButton;

		[SerializeField][Header("Description")] private UILabel _objectiveLabel;
		[SerializeField] private UISprite _prizeCommoditySprite;
		[SerializeField] private CommodityUITextureAsset _prizeVanityTexture;
		[SerializeField] private UILabel _prizeQuantityLabel;

		/// <summary>
		/// Serialized value exposed read-only through Duration; nothing in this view reads it.
		/// </summary>
		[SerializeField][Header("Progress")] private float _duration;
		[SerializeField] private UIProgressBar _progressBar;
		[SerializeField] private UILabel _progressLabel;

		[SerializeField][Header("Completion Effect")] private GameObject _completionEffectContainer;
		[SerializeField] private ParticleSystem _particleSystem;
		[SerializeField] private UIAnimation _shimmerAnimation;

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		internal float Duration
		{
			get { return _duration; }
		}

		private string Objective { set { _objectiveLabel.SafeSetText(value); } }

		internal event EventHandler GoButtonPressed;
		internal event EventHandler ClaimButtonPressed;
		internal event EventHandler WatchAdButtonPressed;

		internal void Init(string objective, int? prizeQuantity, string prizeCommodityKey)
		{
			BasePanelDepth = UISettings.BaseDepths.WorldTourMenuDepths.AchievementToastPanelDepth;

			_goButton.RegisterOnClickDelegateIfButtonNotNull(OnGoButtonPressed);
			_claimButton.RegisterOnClickDelegateIfButtonNotNull(OnClaimButtonPressed);
			_watchAdButton.RegisterOnClickDelegateIfButtonNotNull(OnWatchAdButtonPressed);

			Objective = objective;
			SetPrize(prizeQuantity, prizeCommodityKey);
		}

		/// <summary>
		/// A null quantity means no prize: every prize visual is hidden and the claim button is
		/// disabled. Otherwise currency prizes show a formatted amount with their sprite, and
		/// vanity frames show fixed text with the frame texture.
		/// </summary>
		private void SetPrize(int? quantity, string commodityKey)
		{
			if (quantity == null)
			{
				GameObjectExtensions.Deactivate(
					_prizeCommoditySprite.gameObject,
					_prizeVanityTexture.gameObject,
					_prizeQuantityLabel.gameObject
				);

				_claimButton.SafeIsEnabled(false);
				return;
			}

			// Money-format keys pass grouping 2 to CurrencyFormat and all other keys pass 1.
			int grouping = commodityKey.IsCommodityKeyMoneyFormat() ? 2 : 1;
			CurrencySymbolType symbolType = commodityKey.GetCurrencySymbolTypeForCommodityKey();

			bool isCurrency = commodityKey.IsCommodityKeyCurrency();
			bool isVanityFrame = commodityKey.IsCommodityKeyVanityFrame();
			
			// The label holds the formatted amount only for currency keys; every other key gets
			// the vanity frame text.
			_prizeQuantityLabel.text = isCurrency ?
				string.Format(AchievementMenuSettings.ToastPrizeQuantityFormat, 
				quantity.Value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, symbolType, true, grouping)) 
				: AchievementMenuSettings.ToastVanityFrameRewardText;

			_prizeCommoditySprite.SafeSetActive(isCurrency);
			_prizeVanityTexture.SafeSetActive(isVanityFrame);

			if (isCurrency)
			{
				_prizeCommoditySprite.spriteName = CommoditySprites.GetSpriteNameForCommodity(commodityKey);
			}
			else if (isVanityFrame)
			{
				WheelCommodity wheelCommodity = Singleton<InventoryService>.Instance.FindCommodity(commodityKey);
				_prizeVanityTexture.Commodity = wheelCommodity;
			}
		}

		/// <summary>
		/// Sets the bar directly with no animation; NGUI progress bar values run from 0 to 1.
		/// </summary>
		internal void SetProgress(float progress)
		{
			_progressBar.value = progress;
		}

		/// <summary>
		/// For example, progress 3 and total 10 show 3/10.
		/// </summary>
		internal void SetProgressLabel(long progress, int total)
		{
			_progressLabel.SafeSetText(string.Format(AchievementMenuSettings.ToastProgressFormat, progress, total));
		}

		/// <summary>
		/// Activates the effect container, starts the particles, and calls onComplete when the
		/// shimmer intro finishes.
		/// </summary>
		internal void AnimateCompletionEffect(Action onComplete)
		{
			_completionEffectContainer.SafeActivate();

			_particleSystem.Play();
			
			_shimmerAnimation.PlayIntro(onComplete);
		}

		/// <summary>
		/// Claim and Watch Ad each replace the Go button rather than appearing beside it.
		/// </summary>
		internal void ShowClaimButton()
		{
			_goButton.SafeDeactivate();
			_claimButton.SafeActivate();
		}

		internal void DisableGoButton()
		{
			_goButton.SafeIsEnabled(false);
		}

		internal void ShowWatchAdButton()
		{
			_goButton.SafeDeactivate();
			_watchAdButton.SafeActivate();
		}

		private void OnGoButtonPressed()
		{
			GoButtonPressed.InvokeIfNotNull(this);
		}

		private void OnClaimButtonPressed()
		{
			ClaimButtonPressed.InvokeIfNotNull(this);
		}

		private void OnWatchAdButtonPressed()
		{
			WatchAdButtonPressed.InvokeIfNotNull(this);
		}
	}
}
