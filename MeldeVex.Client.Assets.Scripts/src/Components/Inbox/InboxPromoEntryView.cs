/*
 * Displays an inbox promo as a texture with one button, and raises ButtonPressed with this view as
 * sender when it is clicked. The texture is write-only and goes straight to the UITexture's
 * mainTexture.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
	public class InboxPromoEntryView : View
	{
		#region Events

		internal event EventHandler ButtonPressed;

		#endregion

		#region Editor Fields

		[SerializeField]
		private UITexture _texture;

		[SerializeField]
		private UIButton _button;

		#endregion

		#region Accessors

		internal Texture Texture
		{
			set { _texture.mainTexture = value; }
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			// Returns Ignore, so the hardware back button is not handled by this entry.
			get { return HardwareBackButtonSupport.Ignore; }
		}

		#endregion

		#region View Lifecycle

		protected override void OnAwake()
		{
			_button.RegisterOnClickDelegateIfButtonNotNull(OnButtonClicked);
		}

		#endregion

		#region Button Callbacks

		private void OnButtonClicked()
		{
			ButtonPressed.InvokeIfNotNull(this);
		}

		#endregion
	}
}
