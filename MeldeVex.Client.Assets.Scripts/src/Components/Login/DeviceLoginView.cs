/*
 * Holds three LoginButtons. Each is tagged with a LoginButtonType and wired to the shared
 * LoginButtonPressedHandler, which can tell them apart only by that value. The controller decides
 * whether the game center and google buttons are shown. ForceGuest retags both of them as Guest
 * without changing their visibility.
 */
using MeldeVex.Client.Assets.Scripts.Enums;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class DeviceLoginView : LoginViewBase
    {
    	#region Members
    	[SerializeField]
    	private LoginButton _facebookButton;
        [SerializeField]
        private LoginButton _gameCenterButton;
    	[SerializeField]
    	private LoginButton _googleButton;
    	#endregion

        protected override void OnAwake()
        {
            // Values are assigned in OnAwake, before any click can reach the handler.
            _facebookButton.Value = LoginButtonType.Facebook;
            _facebookButton.ButtonClickHandler += LoginButtonPressedHandler;
            _gameCenterButton.Value = LoginButtonType.GameCenter;
            _gameCenterButton.ButtonClickHandler += LoginButtonPressedHandler;
            _googleButton.Value = LoginButtonType.GooglePlay;
            _googleButton.ButtonClickHandler += LoginButtonPressedHandler;
        }

        // Whether or not we should display the game center button
        internal bool EnableGameCenter
        {
            set {
                // Shows or hides the button's whole GameObject.
                _gameCenterButton.gameObject.SetActive(value);
            }
        }

        // Whether or not we should display the google play button
        internal bool EnableGooglePlay
        {
            set {
                _googleButton.gameObject.SetActive(value);
            }
        }

        // Whether or not either button should become Guest
        internal void ForceGuest()
        {
            // Only the Value changes. _facebookButton keeps its Facebook value.
            _gameCenterButton.Value = LoginButtonType.Guest;
            _googleButton.Value = LoginButtonType.Guest;
        }
    }
}
