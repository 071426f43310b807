/*
 * Shows a round's result card in one of two modes: a winning player with avatar, name and score,
 * or a no-winner section. OnAwake hides the background, name, avatar anchor, info container and
 * score. Init(mode) sets the containers for the mode, and ShowWinner later reveals the winner
 * parts or the no-winner section. The reveal methods return animation lengths, or 0 when nothing
 * is animated or the mode is not Player. A caller can then chain background, winner, score and
 * count-up in order.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries.Components
{
    [RequireComponent(typeof(UIAnimation))]
    public class SummaryRoundResultView : ViewManagement.View
    {
        #region Nested Types

        /// <summary>
        /// Chosen once through Init. Player shows the winner elements; NoWinner shows only the
        /// no-winner section.
        /// </summary>
        internal enum ViewMode
        {
            Player,
            NoWinner
        }

        #endregion

        #region Serialized Fields

        [SerializeField]
        private UILabel _header;
        [SerializeField]
        private GameObject _playerAvatarContainer;
        [SerializeField]
        private GameObject _playerInfoContainer;
        [SerializeField]
        private UILabel _playerName;
        [SerializeField]
        private UILabel _score;
        [SerializeField]
        private Transform _playerAvatarParent;
        [SerializeField]
        private UIAnimation _playerAnimation;
        [SerializeField]
        private UIAnimation _playerScoreAnimation;
        [SerializeField]
        private SingleAnimation _playerScoreCountUpAnimation;
        [SerializeField]
        private UIAnimation _backgroundAnimation;
        [SerializeField]
        private GameObject _noWinnerSection;

        #endregion

        #region Properties

        /// <summary>
        /// Set only by Init. Until then it holds the enum's first value, Player.
        /// </summary>
        private ViewMode Mode { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        internal Transform PlayerAvatarParent
        {
            get { return _playerAvatarParent; }
        }

        internal string Header
        {
            set { _header.text = value; }
        }

        internal string PlayerName
        {
            set { _playerName.text = value; }
        }

        internal string Score
        {
            set { _score.text = value; }
        }

        /// <summary>
        /// Flips every winner element and the no-winner section together. Unlike Init, it also
        /// turns on the name and avatar anchor that OnAwake hid.
        /// </summary>
        private bool RoundHasWinner
        {
            set
            {
                _playerAvatarContainer.SafeSetActive(value);
                _playerName.gameObject.SafeSetActive(value);
                _playerAvatarParent.gameObject.SafeSetActive(value);
                _playerInfoContainer.SafeSetActive(value);
                _noWinnerSection.SafeSetActive(!value);
            }
        }
        #endregion

        #region Methods

        protected override void OnAwake()
        {
            // Everything that is later revealed starts hidden. The score stays hidden until
            // PlayShowScoreAnimation or a non-animated ShowWinner activates it.
            _backgroundAnimation.SafeDeactivate();
            _playerName.gameObject.Deactivate();
            _playerAvatarParent.gameObject.Deactivate();
            _playerInfoContainer.Deactivate();
            _score.gameObject.Deactivate();
        }

        /// <summary>
        /// Only the containers and the no-winner section are set here. The name and avatar anchor
        /// stay hidden until ShowWinner.
        /// </summary>
        internal void Init(ViewMode mode)
        {
            Mode = mode;
            _playerAvatarContainer.SetActive(Mode == ViewMode.Player);
            _playerInfoContainer.SetActive(Mode == ViewMode.Player);
            _noWinnerSection.SetActive(Mode == ViewMode.NoWinner);
        }

        internal Vector3 GetScorePosition()
        {
            return _score.transform.position;
        }

        internal float ShowBackground()
        {
            _backgroundAnimation.SafeActivate();
            return PlayShowBackground();
        }

        internal float ShowWinner(bool animated)
        {
            // The non-animated path turns the background on directly, without its intro, so the
            // card appears already in place.
            if (!animated)
            {
                _backgroundAnimation.SafeActivate();
            }
            // In Player mode the duration comes from DoShowWinner. In NoWinner mode only the
            // no-winner section is shown and 0 is returned.
            switch (Mode)
            {
                case ViewMode.Player:
                    RoundHasWinner = true;
                    return DoShowWinner(animated);
                case ViewMode.NoWinner:
                    RoundHasWinner = false;
                    break;
            }
            return 0f;
        }

        /// <summary>
        /// Returns 0 without touching anything outside Player mode. Otherwise it activates the
        /// score before its intro, so the intro has something visible to animate.
        /// </summary>
        public float PlayShowScoreAnimation()
        {
            if (Mode != ViewMode.Player)
            {
                return 0f;
            }
            _score.gameObject.Activate();
            _playerScoreAnimation.PlayIntro();
            return _playerScoreAnimation.Intro.length;
        }

        public float PlayScoreCountUpAnimation()
        {
            if (Mode != ViewMode.Player)
            {
                return 0f;
            }
            _playerScoreCountUpAnimation.Play();
            return _playerScoreCountUpAnimation.Clip.length;
        }

        private float DoShowWinner(bool animated)
        {
            // The animated path plays the player intro but leaves the score hidden for
            // PlayShowScoreAnimation. The non-animated path shows the score immediately.
            if (animated)
            {
                _playerAnimation.PlayIntro();
                return _playerAnimation.Intro.length;
            }
            _score.gameObject.Activate();
            return 0f;
        }

        private float PlayShowBackground()
        {
            _backgroundAnimation.PlayIntro();
            return _backgroundAnimation.Intro.length;
        }
        #endregion
    }
}
