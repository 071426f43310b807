/*
 * Drives one player's card on a summary screen. It shows the player's name, an avatar anchor and a
 * score, plus win, lose and count-up animations. The score has two display roots: a money root
 * with its own label, animation and count-up, and an "other" root. IsScoreMoney chooses which root
 * ScoreText and ShowScore act on. The last visibility passed to ShowScore decides whether
 * switching the kind shows the new root. Every Play and Show method returns a duration, or 0, so a
 * caller can wait before its next step.
 */
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using UnityEngine;
using Formatting = MeldeVex.Client.Assets.Scripts.Utilities.Formatting;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries.Components
{
    public class SummaryPlayerAvatarView : ViewManagement.View
    {
        #region Serialized Fields

        [SerializeField]
        private UISprite _namebgSprite;
        [SerializeField]
        private Transform _avatarParent;
        [SerializeField]
        private UILabel _playerNameLabel;
        [SerializeField]
        private SingleAnimation _roundWinAnimation;
        [SerializeField]
        private SingleAnimation _showWinAnimation;
        [SerializeField]
        private SingleAnimation _loseAnimation;
        [SerializeField]
        private SingleAnimation _showLoseAnimation;
        [SerializeField]
        private UIAnimation _introOutroAnimation;
        [SerializeField]
        private GameObject _moneyScoreRoot;
        [SerializeField]
        private UILabel _moneyScoreLabel;
        [SerializeField]
        private UIAnimation _moneyScoreAnimation;
        [SerializeField]
        private SingleAnimation _moneyScoreCountUpAnimation;
        [SerializeField]
        private UISprite _scoreIconSprite;
        [SerializeField]
        private GameObject _otherScoreRoot;
        [SerializeField]
        private UILabel _otherScoreLabel;
        [SerializeField]
        private UIAnimation _otherScoreAnimation;

        #endregion

        #region Non-Serialized Fields

        /// <summary>
        /// Backing field for IsScoreMoney. It picks which label, root and animation ScoreText and
        /// ShowScore use.
        /// </summary>
        private bool _isScoreMoney;

        #endregion

        #region Properties
        internal string PlayerName
        {
            set
            {
                // The name goes through Formatting.FormatDisplayName with 10 as its second
                // argument before it reaches the label.
                _playerNameLabel.text = Formatting.FormatDisplayName(value, 10);
            }
        }

        /// <summary>
        /// Set only by ShowScore. It starts false, so the IsScoreMoney assignment in OnAwake hides
        /// both roots until ShowScore(true, ...) runs.
        /// </summary>
        private bool IsScoreVisible { get; set; }

        internal bool IsScoreMoney
        {
            get { return _isScoreMoney; }
            set
            {
                _isScoreMoney = value;
                // Both roots are set on every assignment, so switching the kind while the score is
                // visible hides the old root and shows the new one. While IsScoreVisible is false,
                // both stay hidden.
                _moneyScoreRoot.SetActive(value && IsScoreVisible);
                _otherScoreRoot.SetActive(!value && IsScoreVisible);
            }
        }

        internal string ScoreText
        {
            set
            {
                // Text is written only to the label of the current kind, and switching kinds later
                // does not carry it over. Set IsScoreMoney before ScoreText.
                if (IsScoreMoney)
                {
                    _moneyScoreLabel.text = value;
                }
                else
                {
                    _otherScoreLabel.text = value;
                }
            }
        }

        internal string ScoreIconSpriteName
        {
            set { GameObjectExtensions.SafeSetSpriteOrDeactivate(_scoreIconSprite, value); }
        }

        internal Transform AvatarParent
        {
            get { return _avatarParent; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Money is the default kind. Because IsScoreVisible is still false, both score roots are
        /// deactivated at awake.
        /// </summary>
        protected override void OnAwake()
        {
            IsScoreMoney = true;
        }

        internal float PlayRoundWinAnimation()
        {
            _roundWinAnimation.Play();
            // The clip length is returned so the caller can wait for the banner before starting
            // the next step. The other Play methods below follow the same pattern.
            return _roundWinAnimation.Clip.length;
        }

        internal float PlayShowWinAnimation()
        {
            _showWinAnimation.Play();
            return _showWinAnimation.Clip.length;
        }

        internal float PlayRoundLoseAnimation()
        {
            _loseAnimation.Play();
            return _loseAnimation.Clip.length;
        }

        internal float PlayShowLoseAnimation()
        {
            _showLoseAnimation.Play();
            return _showLoseAnimation.Clip.length;
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _introOutroAnimation; }
        }
        #endregion

        /// <summary>
        /// Records the visibility first, so a later IsScoreMoney switch keeps the same state. Only
        /// the root of the current kind is toggled here; the other root is left as it is. The
        /// animated path returns SetActiveAnimated's result, and the plain path returns 0.
        /// </summary>
        internal float ShowScore(bool visible, bool animated)
        {
            IsScoreVisible = visible;
            var scoreRoot = IsScoreMoney ? _moneyScoreRoot : _otherScoreRoot;
            var scoreAnimation = IsScoreMoney ? _moneyScoreAnimation : _otherScoreAnimation;
            if (animated)
            {
                return scoreRoot.SetActiveAnimated(scoreAnimation, visible);
            }
            scoreRoot.SetActive(visible);
            return 0f;
        }

        internal float PlayCountUpAnimation()
        {
            // Always the money count-up animation, whatever the current kind is.
            _moneyScoreCountUpAnimation.Play();
            return _moneyScoreCountUpAnimation.Clip.length;
        }

        internal void SetNamebgSprite(string spriteName)
        {
            _namebgSprite.spriteName = spriteName;
            _namebgSprite.spriteName = spriteName;
        }
    }
}
