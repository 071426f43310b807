/*
 * Abstract base for login views. Subclasses report a press by calling LoginButtonPressedHandler
 * with a LoginButtonType, which is wrapped in LoginButtonEventArgs and raised through
 * LoginButtonPressed for the controller. These views ignore the hardware back button.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public abstract class LoginViewBase : View
    {
        #region Events
        internal event EventHandler<LoginButtonEventArgs> LoginButtonPressed;
        #endregion Events
        
        #region View
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
        #endregion View

        #region Event Handling
        protected void LoginButtonPressedHandler(LoginButtonType type)
        {
			WoFDebug.Log ("Login button pressed in view: " + type);
			// The controller subscribes on appear and unsubscribes on disappear, so presses reach
			// it only while it is visible.
			LoginButtonPressed.InvokeIfNotNull (this, new LoginButtonEventArgs (type));
        }

        #endregion Event Handling

        #region Utility
        /// <summary>
        /// Anchors this view's UIWidget to the given container; a view without a UIWidget component
        /// is left as it is.
        /// </summary>
        internal void SetAnchor(Transform container)
        {
            var widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.SetAnchor(container.transform);
            }
        }
        #endregion Utility
    }
}
