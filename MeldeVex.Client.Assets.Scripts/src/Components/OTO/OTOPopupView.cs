/*
 * Presents an offer popup. The controller pushes price, sale, description and texture values in
 * through write-only properties, and the view reports its action button, cancel button and
 * hardware back button through three EventHandler fields. Init wires the two button clicks and has
 * to run before clicks can reach those events, while the back button arrives through
 * OnBackButtonPressed instead.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.OTO
{
	public class OTOPopupView : View
	{
		[SerializeField]
		private UIButton _actionButton;

		[SerializeField]
		private UIButton _cancelButton;

		[SerializeField]
		private UILabel _descriptionLabel;

		[SerializeField]
		private UILabel _priceLabel;

		[SerializeField]
		private UILabel _oldPriceLabel;

		[SerializeField]
		private UILabel _priceDescriptionLabel;

		[SerializeField]
		private GameObject _discountContainer;

		[SerializeField]
		private UILabel _discountLabel;

		[SerializeField]
		private UITexture _popupTexture;

		internal EventHandler ActionButtonPressed;
		internal EventHandler CancelButtonPressed;
		internal EventHandler BackButtonPressed;

		/// <summary>
		/// Opts into hardware back handling; OnBackButtonPressed below forwards it, and the
		/// controller maps it to the same callback as the cancel button.
		/// </summary>
		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return View.HardwareBackButtonSupport.Respond; }
		}

		internal string Price
		{
			set { _priceLabel.SafeSetText(value); }
		}

		/// <summary>
		/// Shows or hides the old price, discount badge and price description together; their texts
		/// are set separately, so false only hides them.
		/// </summary>
		internal bool IsOnSale
		{
			set
			{
				_oldPriceLabel.SafeSetActive(value);
				_discountContainer.SafeSetActive(value);
				_priceDescriptionLabel.SafeSetActive(value);
			}
		}

		internal string OldPrice
		{
			set { _oldPriceLabel.SafeSetText(value); }
		}

		internal string Discount
		{
			set { _discountLabel.SafeSetText(value); }
		}

		internal string PriceDescription
		{
			set { _priceDescriptionLabel.SafeSetText(value); }
		}

		internal string PopupDescription
		{
			set { _descriptionLabel.SafeSetText(value); }
		}

		internal Texture2D Texture
		{
			set { _popupTexture.mainTexture = value; }
		}

		internal void Init()
		{
			this._actionButton.RegisterOnClickDelegate(OnActionButtonPressed);
			this._cancelButton.RegisterOnClickDelegate(OnCancelButtonPressed);
		}

		private void OnActionButtonPressed()
		{
			ActionButtonPressed.InvokeIfNotNull(this);
		}

		private void OnCancelButtonPressed()
		{
			CancelButtonPressed.InvokeIfNotNull(this);
		}

		public override void OnBackButtonPressed()
		{
			BackButtonPressed.InvokeIfNotNull(this);
		}
	}
}
