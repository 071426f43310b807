/*
 * Facebook login prompt shown inside a leaderboard. On awake it marks its login button as the
 * Facebook type and routes the button's clicks to LoginButtonPressedHandler from the base view.
 * The other members are write-only setters and toggles that let a controller show or hide the Pat
 * figure, the description label and the commodity icon, and set their text or sprite.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class LeaderboardFacebookLoginView : FacebookLoginViewBase
    {
        [SerializeField]
        private GameObject _patObject;

        [SerializeField]
        private LoginButton _facebookButton;

        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private GameObject _commodityIconContainer;

        [SerializeField]
        private UISprite _commodityIcon;

        protected override void OnAwake()
        {
            // The base setup runs before this button is configured and wired.
            base.OnAwake();

            _facebookButton.Value = LoginButtonType.Facebook;
            _facebookButton.ButtonClickHandler += LoginButtonPressedHandler;
        }

        internal override bool IsGoogleAuthenticated
        {
            set
            {
            }
        }

        internal bool IsCommodityIconEnabled
        {
            set
            {
                // Hides or shows the whole icon container, not just the sprite.
                _commodityIconContainer.SafeSetActive(value);
            }

        }

        internal string CommodityIcon
        {
            set
            {
                // Unlike the other setters, this one checks for null itself and does not use a
                // SafeSet extension, so a missing sprite reference leaves the value unused.
                if (_commodityIcon != null)
                    _commodityIcon.spriteName = value;
            }
        }

        internal string LabelText
        {
            set
            {
                _descriptionLabel.SafeSetText(value);
            }
        }

        internal void SetLabelActive(bool value)
        {
            _descriptionLabel.SafeSetActive(value);
        }

        internal override void ForceGuest()
        {
            
        }

        internal void SetPatActive(bool value)
        {
            _patObject.SafeSetActive(value);
        }
    }
}
