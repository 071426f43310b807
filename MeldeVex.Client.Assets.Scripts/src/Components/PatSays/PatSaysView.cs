/*
 * Displays a Pat image with a line of text, optionally anchored to a placeholder and optionally
 * closable. The closeButton flag in Init decides four things at once: whether the close button and
 * input blocker show, whether the hardware back button is answered, and whether the click is
 * wired. Both close paths raise CloseButtonPressed.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PatSays
{
	public class PatSaysView : View
	{
		[SerializeField]
		private PatUISprite _patSprite;

		[SerializeField]
		private UILabel _patSaysLabel;

		[SerializeField]
		private UIButton _closeButton;

		[SerializeField]
		private UIWidget _inputBlocker;

		internal event EventHandler CloseButtonPressed;

		
		private bool RespondToBackButton { get; set; }

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return this.RespondToBackButton ? HardwareBackButtonSupport.Respond : HardwareBackButtonSupport.Ignore;
			}
		}

		internal void Init(Transform placeholder, Sprite patSprite, string patText, bool closeButton = false)
		{
			UIWidget widget = GetComponent<UIWidget>();
			// Without a placeholder, the widget keeps its existing anchoring.
			if (placeholder != null)
			{
				widget.SetAnchor(placeholder);
			}
			
			this._patSprite.SetPat(patSprite);
			this._patSaysLabel.text = patText;
			this._closeButton.SafeSetActive(closeButton);
			this._inputBlocker.SafeSetActive(closeButton);
			this.RespondToBackButton = closeButton;

			if (closeButton)
			{
				// The click is registered only for closable instances, so a non-closable one never
				// raises CloseButtonPressed.
				this._closeButton.RegisterOnClickDelegateIfButtonNotNull(OnCloseButtonPressed);
			}
		}

		public override void OnBackButtonPressed()
		{
			if (RespondToBackButton)
			{
				this.OnCloseButtonPressed();
			}
		}

		private void OnCloseButtonPressed()
		{
			CloseButtonPressed.InvokeIfNotNull(this);
		}
	}
}
