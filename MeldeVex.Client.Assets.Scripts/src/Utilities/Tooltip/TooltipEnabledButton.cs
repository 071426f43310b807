/*
 * A button that raises ButtonPressed when enabled and, when disabled, asks the TooltipHelper
 * singleton to show a tooltip anchored on its own transform. Setup supplies the tooltip's title,
 * description, animation flag and side, and a disabled click shows whatever Setup last stored.
 * Toggling IsEnabled swaps the UIButton's normal and pressed sprites for its disabled sprite and
 * recolours the optional icon.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Tooltip
{
	public class TooltipEnabledButton : MonoBehaviour
	{
		[SerializeField]
		protected UIButton _button;

		[SerializeField]
		private UISprite _buttonIcon;

		private bool _isEnabled;

		private bool _spritesStored;

		private string _normalSprite;

		private string _pressedSprite;

		private string TooltipTitle { get; set; }

		private string TooltipDescription { get; set; }

		private bool Animated { get; set; }

		private TooltipPosition TooltipPosition { get; set; }

		internal event EventHandler ButtonPressed;

		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				_isEnabled = value;

				if (_button != null)
				{
					// The original normal and pressed sprites are kept, so setting IsEnabled back
					// to true restores them.
					if (!_spritesStored)
					{
						// Captured only on the first set, so later toggles restore the sprites the
						// button had before its first change, not the disabled sprite.
						_normalSprite = _button.normalSprite;
						_pressedSprite = _button.pressedSprite;
						_spritesStored = true;
					}

					// While disabled, both states show the disabled sprite, so the button looks
					// inactive even though it still receives clicks.
					_button.normalSprite = _isEnabled ? _normalSprite : _button.disabledSprite;
					_button.pressedSprite = _isEnabled ? _pressedSprite : _button.disabledSprite;

					if (_buttonIcon != null)
					{
						_buttonIcon.color = _isEnabled ? _button.defaultColor : _button.disabledColor;
					}
				}
			}
		}

		private void Awake()
		{
			// Clicks go through OnButtonPressed rather than straight to listeners, so the enabled
			// check runs on every click.
			_button.RegisterOnClickDelegateIfButtonNotNull(OnButtonPressed);
		}

		internal void Setup(string tooltipTitle, string tooltipDescription, bool animated = true, TooltipPosition position = TooltipPosition.Bottom)
		{
			TooltipTitle = tooltipTitle;
			TooltipDescription = tooltipDescription;
			Animated = animated;
			TooltipPosition = position;
		}

		private void OnButtonPressed()
		{
			// A disabled button still takes clicks and answers them with the tooltip instead of
			// firing ButtonPressed.
			if (IsEnabled)
			{
				ButtonPressed.InvokeIfNotNull(this);
			}
			else
			{
				Singleton<TooltipHelper>.Instance.ShowTooltip(TooltipTitle, TooltipDescription, transform, Animated, TooltipPosition);
			}
		}
	}
}
