/*
 * A button view that reports presses through ButtonPressed and shows a notification count on an
 * optional badge.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class InboxButtonView : View
	{
		[SerializeField]
		private NotificationBadgeCell _notificationBadge;

		[SerializeField]
		private UIButton _button;

		internal event EventHandler ButtonPressed;

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return View.HardwareBackButtonSupport.Ignore; }
		}

		/// <summary>
		/// Ignored when no badge is assigned, so the button works without one.
		/// </summary>
		internal int BadgeDisplayAmount
		{
			set
			{
				if (this._notificationBadge != null)
				{
					_notificationBadge.SetNotificationDisplayAmount(value);
				}
			}
		}

		protected override void OnAwake()
		{
			// The click is wired once when the view wakes, so the event needs no Init call.
			this._button.RegisterOnClickDelegate(OnButtonPressed);
		}

		private void OnButtonPressed()
		{
			this.ButtonPressed.InvokeIfNotNull(this);
		}
		
	}
}
