/*
 * Facebook login prompt shown over the world tour map. It adds a title label and a close button to
 * the base leaderboard login view. The close button uses the same handler as the login buttons,
 * and the hardware back button is answered as a "no thanks" choice. Intro and outro come from an
 * animatic collection.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.FacebookConnect
{
    public class WorldTourMapFacebookLoginView : LeaderboardFacebookLoginView
    {
        [SerializeField]
        private LoginButton _closeButton;

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        /// <summary>
        /// Set to Respond, so the hardware back button reaches OnBackButtonPressed instead of being
        /// ignored.
        /// </summary>
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return View.HardwareBackButtonSupport.Respond; }
        }

        public string TitleText
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        #region MonoBehaviour methods

        protected override void OnAwake()
        {
            base.OnAwake();
            // The close button is routed through the same handler as the login buttons, so closing
            // follows the login flow's choice handling.
            _closeButton.ButtonClickHandler += LoginButtonPressedHandler;
        }

        #endregion

        #region base class overrides

        public override void OnBackButtonPressed()
        {
            // Back is treated exactly like choosing NoThanks.
            LoginButtonPressedHandler(LoginButtonType.NoThanks);
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        #endregion
    }
}
