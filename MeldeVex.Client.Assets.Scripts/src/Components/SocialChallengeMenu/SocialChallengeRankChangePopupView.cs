/*
 * Shows a rank-change popup with a rank texture, rank title, player name and cash challenge value,
 * each set through a write-only property. Clicking the close button and pressing the hardware back
 * button both raise CloseButtonPressed. Its intro and outro animation comes from the serialized
 * animatic collection.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeRankChangePopupView : View
    {
        /* Events */
        internal event EventHandler CloseButtonPressed;
        
        /* Serialized Fields */
        [SerializeField]
        private Renderer _rankTexture;
        
        [SerializeField]
        private UILabel _rankTitleNameLabel;

        [SerializeField]
        private UIButton _closeButton;

        [SerializeField]
        private UILabel _playerNameLabel;

        [SerializeField]
        private UILabel _cashChallengeValueLabel;

        [SerializeField]
        private AnimaticCollection _animaticCollection;
        
        /* Properties & Accessors */
        internal Texture RankTexture { set { if (_rankTexture == null || _rankTexture.material == null) { return; } _rankTexture.material.mainTexture = value; } }
        internal string RankTitleName { set { _rankTitleNameLabel.SafeSetText(value); }}
        internal string PlayerName { set { _playerNameLabel.SafeSetText(value); }}
        internal string CashChallengeValue { set { _cashChallengeValueLabel.SafeSetText(value); }}
    
        /* Life Cycle */
        protected override void OnAwake()
        {
            // The click delegate is wired once when the view wakes, so it covers the whole life of
            // the view.
            _closeButton.RegisterOnClickDelegate(OnCloseButtonPressed);
        }
        
        /* Local Interface */
        private void OnCloseButtonPressed()
        {
            CloseButtonPressed.InvokeIfNotNull(this);
        }

        /* Base Overrides */
        public override void OnBackButtonPressed()
        {
            // The back button goes through the same path as the close button, so whoever listens
            // to CloseButtonPressed handles both.
            OnCloseButtonPressed ();
        }

        /// <summary>
        /// Respond tells the view system that this view handles hardware back presses, which reach
        /// OnBackButtonPressed above.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }
        public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }
    }
}
