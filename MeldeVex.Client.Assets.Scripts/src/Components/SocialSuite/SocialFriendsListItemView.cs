/*
 * View for one friend row: an NGUI gift button, a countdown label and an avatar slot, with clicks
 * raised as GiftButtonPressed for the controller. Timer text is cached so that a row whose timer
 * is hidden shows the latest value as soon as the timer appears. Two content containers swap when
 * the row is culled.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Common.Models.Social;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
	public class SocialFriendsListItemView : View
	{
		[SerializeField]
		private Transform _avatarRoot;
		[SerializeField]
		private UIButton _giftButton;
		[SerializeField]
		private UIButton _giftButtonRoot;
		[SerializeField]
		private GameObject _timerRoot;
		[SerializeField]
		private UILabel _timerLabel;
		[SerializeField]
		private UIWidget _backgroundWidget;
		[SerializeField]
		private GameObject _contentContainer;
		[SerializeField]
		private GameObject _disabledContentContainer;
		[SerializeField]
		private UISprite _enabledGiftSprite;
		[SerializeField]
		private UISprite _disabledGiftSprite;

		internal event EventHandler GiftButtonPressed;

		private string CachedTimerText { get; set; }
		private UIPanel DrawingPanel { get; set; }

		internal Transform AvatarRoot { get { return _avatarRoot; } }
		/// <summary>
		/// Shows or hides the button root and enabled sprite together; the controller always pairs
		/// this with TimerVisible set to the opposite value.
		/// </summary>
		internal bool GiftButtonAvailable { set { _giftButtonRoot.SafeSetActive(value);  _enabledGiftSprite.SafeSetActive(value); } }

		internal bool TimerVisible
		{ 
			get { return _timerRoot != null && _timerRoot.activeInHierarchy; }
			set 
			{
				// The cached text is written only on a hidden-to-shown change, because TimerText
				// skips label writes while the timer is hidden.
				if (value && _timerRoot != null && !_timerRoot.activeSelf)
				{
					_timerLabel.SafeSetTextOrDeactivate(CachedTimerText);
				}
				_timerRoot.SafeSetActive(value);
				_disabledGiftSprite.SafeSetActive(value);
			}
		}

		internal string TimerText
		{
			set 
			{ 
				// TimerVisible uses activeInHierarchy, so a row under an inactive parent only
				// caches the value and leaves the label untouched.
				if(TimerVisible)
					_timerLabel.SafeSetTextOrDeactivate(value);

				CachedTimerText = value;
			}
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		protected override void OnAwake()
		{
			_giftButton.RegisterOnClickDelegate(OnGiftButtonPressed);

			DrawingPanel = _backgroundWidget.panel;
		}

		private void OnGiftButtonPressed()
		{
			GiftButtonPressed.InvokeIfNotNull(this);
		}

		/// <summary>
		/// Fills ret with the background widget's global top and bottom for the culling pass.
		/// </summary>
		internal bool GetGlobalTopAndBottom(float[] ret)
		{
			return _backgroundWidget.GetGlobalTopAndBottom(ret);
		}

		internal void SetContentVisible(bool visible)
		{
			_contentContainer.SafeSetActive(visible);
			_disabledContentContainer.SafeSetActive(!visible);
		}
	}
}
