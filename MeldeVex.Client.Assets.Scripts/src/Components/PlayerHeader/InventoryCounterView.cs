/*
 * Shows how many of one commodity the player owns, picked by the serialized _commodityKey, and
 * raises InventoryItemButtonHandler when its plus button is clicked. Setting InventoryItem reads
 * the owned count. When an earlier count is known, the view is visible and the value changed, a
 * coroutine counts the label from the old value to the new one; otherwise the label is written
 * directly. Quantity holds the last count set, and ShortCurrency picks the label format.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class InventoryCounterView : View
	{
		#region Fields

		[SerializeField]
		protected UIWidget _icon;
		[SerializeField]
		protected UILabel _quantityLbl;
		[SerializeField]
		protected string _commodityKey;
		[SerializeField]
		protected UIButton _plusButton;
		[SerializeField]
		protected GameObject _saleBadge;
		[SerializeField]
		protected SingleAnimation _currencyUpdatedAnimation;

		internal event System.EventHandler InventoryItemButtonHandler;

		public string CommodityKey
		{
			get 
			{
				return _commodityKey;
			}
		}
	
		/// <summary>
		/// Null means no count has been set yet, so the first InventoryItem assignment writes the
		/// text directly instead of animating.
		/// </summary>
		internal int? Quantity { get; set; }

		internal bool ShortCurrency { get; set; }

		internal bool ButtonEnabled 
		{
			get 
			{
				return _plusButton.isEnabled;
			}
			set
			{
				_plusButton.isEnabled = value;
			}
		}

		internal bool SaleBadgeEnabled
		{
			set
			{
				_saleBadge.SafeSetActive(value);
			}
		}

		protected virtual string QuantityText
		{
			set
			{
				_quantityLbl.text = value;
			}
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return HardwareBackButtonSupport.Ignore;
			}
		}
		#endregion
		#region View Lifecycle

		private void OnEnable()
		{
			// Disabling a GameObject stops its coroutines, so this rewrites the stored count (0 if
			// none) and snaps the update animation to its end. A counter re-enabled mid-morph
			// therefore shows its final value.
			QuantityText = GetStringForQuantity ( Quantity ?? 0 );
			if(_currencyUpdatedAnimation != null)
			{
				_currencyUpdatedAnimation.JumpToEnd();
			}
		}


		protected override void OnAwake()
		{
			// Registered once in OnAwake, so clicks on the plus button forward for the whole life
			// of the view.
			_plusButton.RegisterOnClickDelegate(OnInventoryItemButtonTapped);
		}

		#endregion
		#region Widget Logic

		public virtual WheelCommodity InventoryItem 
		{
			set
			{
				int quantity = value.OwnedCount();
				int currentQuantity = Quantity ?? 0;

				// Animates only when there is an earlier count, the view is visible and the value
				// changed. StopAllCoroutines keeps at most one morph running at a time.
				if(Quantity.HasValue && IsVisible &&  currentQuantity != quantity)
				{
					this.StopAllCoroutines();
					this.StartCoroutine(Co_MorphCounter(quantity));
				}
				else
				{
					QuantityText = GetStringForQuantity(quantity);
				}

				// Set after StartCoroutine on purpose. The coroutine runs synchronously up to its
				// first yield, so it has already read the old Quantity as its starting point.
				Quantity = quantity;
				
			}
		}

		private IEnumerator Co_MorphCounter (int newQuantity)
		{
			int quantity = Quantity ?? 0;
			int diff = newQuantity - quantity;

			if(diff > 0)
			{
				// The update animation plays only for increases; decreases just count down.
				_currencyUpdatedAnimation.Play();
			}

			// Example: with diff 100 and a 2 second duration, the rate is 50 per second, so at 0.5
			// s the label shows old + 25.
			float stepPerSecond = diff / TransitionSettings.CommodityCounterAnimationDuration;
			float elapsedTime = 0f;
			// The last frame can push elapsedTime past the duration, which can overshoot the
			// target. The line after the loop corrects this.
			while (elapsedTime < TransitionSettings.CommodityCounterAnimationDuration)
			{
				elapsedTime += Time.deltaTime;

				QuantityText = GetStringForQuantity(quantity + Mathf.RoundToInt(stepPerSecond * elapsedTime));

				yield return null;
			}

			// Reads Quantity rather than newQuantity, so the label ends on the latest stored
			// count.
			QuantityText = GetStringForQuantity(Quantity ?? 0);
		}

		protected virtual string GetStringForQuantity(int quantity)
		{
			// ShortCurrency selects the short format with no currency symbol. Otherwise the medium
			// format with a dollar sign is used.
			return ShortCurrency ? 
				quantity.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Short, CurrencySymbolType.None, true, 1, false, true) : 
				quantity.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Medium, CurrencySymbolType.DollarSign, true, 2, false, true);
		}
		#endregion

		#region Event Handler Callbacks

		public void OnInventoryItemButtonTapped()
		{
			InventoryItemButtonHandler.InvokeIfNotNull(this);
		}

		#endregion

		#region Self Orient Properties

		internal OrientationInfo IconOrientation
		{
			get
			{
				// Position of the icon alone, exposed through the controller's IconOrientation.
				return _icon.transform.GetOrientationInfo();
			}
		}

		#endregion
	}
}
