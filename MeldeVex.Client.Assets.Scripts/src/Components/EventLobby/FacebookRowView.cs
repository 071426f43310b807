using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Facebook login row.
    /// </summary>
    public class FacebookRowView : FacebookLoginViewBase
    {
    	/// <summary>
        /// The Facebook button.
    	/// </summary>
    	[SerializeField]
        LoginButton _facebookButton;

        /// <summary>
        /// The description label.
        /// </summary>
        [SerializeField]
        UILabel _descriptionLabel;

        /// <summary>
        /// The commodity's icon
        /// </summary>
        [SerializeField]
        UISprite _commodityIcon;

        /// <summary>
        /// The base Awake runs first so base setup is done before the button is typed and wired.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            // Set the button type before hooking the click, so a click is always handled as a
            // Facebook login.
            _facebookButton.Value = LoginButtonType.Facebook;
            _facebookButton.ButtonClickHandler += LoginButtonPressedHandler;
        }

        /// <summary>
        /// Sets the is google authenticated.
        /// Disabled for this VC.
        /// </summary>
        /// <value><c>true</c> if is google authenticated; otherwise, <c>false</c>.</value>
        internal override bool IsGoogleAuthenticated { set { } }

        /// <summary>
        /// Sets the commodity icon.
        /// </summary>
        /// <value>The commodity icon.</value>
        internal string CommodityIcon
        {
            set
            {
                // The icon is optional in the prefab, so a missing sprite simply leaves no icon
                // set.
                if (_commodityIcon != null)
                {
                    _commodityIcon.spriteName = value;
                }
            }
        }

        /// <summary>
        /// Sets the text for the prize label.
        /// </summary>
        /// <value>The label text.</value>
        internal string LabelText
        {
            set
            {
                _descriptionLabel.SafeSetText(value);
            }
        }

        /// <summary>
        /// Sets the active state of the description label.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        internal void SetLabelActive(bool value)
        {
            _descriptionLabel.SafeSetActive(value);
        }

        /// <summary>
        /// You can't force a guest here.
        /// </summary>
        internal override void ForceGuest()
        {
        }
    }
}
