/*
 * Wraps one NGUI button that can be shown or hidden, and reports taps through the ButtonTapped
 * event or through a one-off callback passed to Show.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.TapToSkip
{
	public class TapToSkipAnimationCell : MonoBehaviour
	{
		#region - Properties -

		[SerializeField] private UIButton _input;

		#endregion

		#region - Events -

		public event EventHandler ButtonTapped;

		#endregion

		#region - Unity Lifecycle -

		private void Awake()
		{
			// Awake wires ButtonTapped, so the event is raised on any click once the component has
			// awoken.
			_input.RegisterOnClickDelegateIfButtonNotNull(OnTapped);
		}

		#endregion

		public void Show(bool isEnabled)
		{
			_input.SafeSetActive(isEnabled);
		}

		internal void Show(Action onTap)
		{
			_input.SafeSetActive(true);
			// This click handler deactivates the button before calling onTap, so the skip is
			// offered until the next Show.
			_input.RegisterOnClickDelegateIfButtonNotNull(() =>
				{
					_input.SafeSetActive(false);
					onTap.SafeCall();
				});
		}

		private void OnTapped()
		{
			ButtonTapped.InvokeIfNotNull(this);
		}
	}
}
