/*
 * A login screen view that exposes anchor transforms for the device and Facebook login panels. It
 * turns a hardware back press into the BackButtonPressed event.
 */
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class LoginScreenView : View
    {
    	// Backwards button pressed
    	internal event EventHandler BackButtonPressed;

    	#region Members
		[SerializeField]
		private Transform _deviceLoginTransform;
		[SerializeField]
		private Transform _facebookLoginTransform;
    	#endregion

    	#region Properties
    	internal Transform DeviceLoginTransform
    	{
    		get { return _deviceLoginTransform; }
    	}
    	internal Transform FacebookLoginTransform
    	{
    		get { return _facebookLoginTransform; }
    	}
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // Respond, unlike the Ignore returned by the other views here.
            get { return HardwareBackButtonSupport.Respond; }
        }
    	#endregion

        #region Functions
        public override void OnBackButtonPressed()
        {
            // With no subscriber, nothing happens. Subscribers receive this view as sender and
            // null event args.
            if (BackButtonPressed != null)
            {
                BackButtonPressed(this, null);
            }
        }
        #endregion
    }
}
