using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    /// <summary>
    /// Social sign-in panel for the rename flow, showing the reward quantity and commodity icon.
    /// </summary>
    public class EditPlayerNameFacebookLoginView : FacebookLoginViewBase
    {
        [SerializeField]
        LoginButton _facebookButton;

        [SerializeField]
        UILabel _quantityLabel;

        [SerializeField]
        UISprite _commodityIcon;

        protected override void OnAwake ()
        {
            base.OnAwake();
            // The button is fixed to the social-network login type before its click handler is
            // attached.
            _facebookButton.Value = LoginButtonType.Facebook;
            _facebookButton.ButtonClickHandler += LoginButtonPressedHandler;
        }

        internal override bool IsGoogleAuthenticated {
            set { } // We don't want change this button status on edit player name flow, so ignore set.
        }

        internal string CommodityIcon {
            // The icon is deactivated when the sprite cannot be set.
            set { _commodityIcon.SafeSetSpriteOrDeactivate(value); }
        }

        internal string QuantityLabelText {
            set { _quantityLabel.SafeSetText(value); }
        }

        internal override void ForceGuest ()
        {
            // Do nothing.  On Edit Player name screen, forcing Guest state is not supported.
        }
    }
}
