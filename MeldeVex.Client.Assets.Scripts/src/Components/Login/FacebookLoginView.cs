/*
 * Wires four buttons to the shared login handler through their LoginButtonType values. The two
 * NoThanks buttons sit in separate groups, one in _googleButtons and one in _defaultButtons.
 * IsGoogleAuthenticated switches which group is active. ForceGuest retags the google button as
 * Guest.
 */
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Enums;

using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class FacebookLoginView : FacebookLoginViewBase
    {

        #region Members
    	[SerializeField]
    	private LoginButton _facebookButton;
    	[SerializeField]
    	private LoginButton _googlePlayButton;
        [SerializeField]
        private LoginButton _noThanksButtonGoogle;
        [SerializeField]
        private LoginButton _noThanksButton;
    	[SerializeField]
    	private GameObject _googleButtons;
    	[SerializeField]
    	private GameObject _defaultButtons;
    	#endregion

        protected override void OnAwake()
        {
            _facebookButton.Value = LoginButtonType.Facebook;
            _facebookButton.ButtonClickHandler += LoginButtonPressedHandler;
            _googlePlayButton.Value = LoginButtonType.GooglePlay;
            _googlePlayButton.ButtonClickHandler += LoginButtonPressedHandler;
            // Both NoThanks buttons send the same value, so the handler cannot tell which group
            // was clicked.
            _noThanksButtonGoogle.Value = LoginButtonType.NoThanks;
            _noThanksButtonGoogle.ButtonClickHandler += LoginButtonPressedHandler;
            _noThanksButton.Value = LoginButtonType.NoThanks;
            _noThanksButton.ButtonClickHandler += LoginButtonPressedHandler;
        }

        // The manager tells us if it's been Google authenticated
        internal override bool IsGoogleAuthenticated
        {
            set {
                // true hides _googleButtons and shows _defaultButtons, and false does the
                // opposite.
                _googleButtons.SetActive(!value);
                _defaultButtons.SetActive(value);
            }
        }

        // Make the google login button guest
        internal override void ForceGuest()
        {
            // Only _googlePlayButton is retagged. _facebookButton keeps its value.
            _googlePlayButton.Value = LoginButtonType.Guest;
        }
    }
}
