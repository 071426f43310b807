/*
 * Shows the end-of-challenge result screen: both players' names and avatar slots, a crown on the
 * winner, running win totals, a description, and rematch and close buttons. A controller calls
 * Init to wire the buttons and fill the bonus label. It then pushes data through write-only
 * properties and SetTotalGamesWon. Presses, including the hardware back button, come back out as
 * RematchButtonPressed and CloseButtonPressed. The rematch bonus banner is shown only when
 * IsPlayerWon is set false.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeResultView : View
    {
        [Header("Players")]
        [SerializeField]
        UIWidget _yourAvatarContainer; 
        [SerializeField]
        UIWidget _opponentAvatarContainer;
        
        [SerializeField]
        UILabel _yourNameLabel;
        [SerializeField]
        UILabel _opponentNameLabel;
        [SerializeField]
        UILabel _opponentNameLabelCrown;

        [Header("Results")]
        [SerializeField]
        GameObject _yourCrown;
        [SerializeField]
        GameObject _opponentCrown;

        [SerializeField]
        UILabel _yourScoreLabel;
        [SerializeField]
        UILabel _opponentScoreLabel;

        [SerializeField]
        UILabel _descriptionLabel;

        [Header("Buttons")]
        [SerializeField]
        UIButton _rematchButton;

        [SerializeField]
        GameObject _bonusRoot;
        [SerializeField]
        UILabel _bonusLabel;

        [SerializeField]
        UIButton _closeButton;

        [Header("Animations")]
        [SerializeField]
        AnimaticCollection _animaticCollection;

        internal event EventHandler RematchButtonPressed;
        internal event EventHandler CloseButtonPressed;

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse { get { return View.HardwareBackButtonSupport.Respond; } }
        public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }
        internal UIWidget PlayerAvatarWidget { get { return _yourAvatarContainer; } }
        internal UIWidget OpponentAvatarWidget { get { return _opponentAvatarContainer; } }
        internal string PlayerName { set { _yourNameLabel.SafeSetText(value); } }
        internal string OpponentName
        {
            set
            {
                _opponentNameLabel.SafeSetText(value);
                // For example, the value "Rival" makes the crown label read "Rival HAS TAKEN THE
                // CROWN".
                _opponentNameLabelCrown.SafeSetText(string.Format("{0} HAS TAKEN THE CROWN", value));
            }
        }
        internal bool IsPlayerWon
        {
            set
            {
                // Exactly one crown is active. The bonus banner follows the opponent's crown, so
                // it appears only on a loss.
                _yourCrown.SafeSetActive(value);
                _opponentCrown.SafeSetActive(!value);
                _bonusRoot.SafeSetActive(!value);
            }
        }
        internal string Description
        {
            set { _descriptionLabel.text = value; }
        }

        public override bool BlockInputWhileAnimating { get { return true; } }
        /// <summary>
        /// These widths are applied by SetTotalGamesWon; the larger one marks the leading score.
        /// </summary>
        [SerializeField] int _scoreTotalLoseWidth = 60;
        [SerializeField] int _scoreTotalWinWidth = 100;

        internal void Init()
        {
            _rematchButton.RegisterOnClickDelegateIfButtonNotNull(OnRematchButtonPressed);
            _closeButton.RegisterOnClickDelegateIfButtonNotNull(OnCloseButtonPressed);
            // For example, a multiplier of 2 gives "x2 REWARDS!".
            _bonusLabel.SafeSetText(string.Format("x{0} REWARDS!", GameConfigurations.SocialChallenge.RematchBonusMultiplier));
        }

        internal void SetTotalGamesWon(int youWon, int opponentWon)
        {
            _yourScoreLabel.text = youWon.ToString();
            _opponentScoreLabel.text = opponentWon.ToString();
            
            // With the default widths, totals of 5 and 2 give widths of 100 and 60. A tie such as
            // 3 and 3 gives both labels 100, because each equals max.
            int max = Mathf.Max(youWon, opponentWon);
            _yourScoreLabel.width = (youWon == max) ? _scoreTotalWinWidth : _scoreTotalLoseWidth;
            _opponentScoreLabel.width = (opponentWon == max) ? _scoreTotalWinWidth : _scoreTotalLoseWidth;
        }

        void OnRematchButtonPressed()
        {
            RematchButtonPressed.InvokeIfNotNull(this);
        }

        void OnCloseButtonPressed()
        {
            CloseButtonPressed.InvokeIfNotNull(this);
        }
            
        /// <summary>
        /// The hardware back button acts as a close press, which goes with the Respond setting
        /// above.
        /// </summary>
        public override void OnBackButtonPressed() { OnCloseButtonPressed(); }
    }  
}
