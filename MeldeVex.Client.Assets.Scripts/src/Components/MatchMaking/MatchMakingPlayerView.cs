/*
 * View for one matchmaking player slot. It writes a name and a level into labels and exposes the
 * transform where the avatar is placed. It returns its editor-assigned animatic collection as the
 * intro and outro animation, and it ignores the hardware back button.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Components.MatchMaking
{
    public class MatchMakingPlayerView : View
    {
        #region EditorFields
        [SerializeField]
        private UILabel _nameLabel;

        [SerializeField]
        private UILabel _levelLabel;

        [SerializeField]
        private Transform _playerTransform;

        [SerializeField]
        private AnimaticCollection _animaticCollection;
        #endregion EditorFields

        #region AccessorProperties
        internal Transform PlayerTransform { get { return _playerTransform; } }
        #endregion AccessorProperties
        #region Properties
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
        #endregion Properties

        #region Methods
        internal void SetName(string playerName, bool formatDisplayName)
        {
            // When formatDisplayName is true, the name goes through FormatDisplayName with 10 as
            // its second argument; otherwise it is shown unchanged.
            _nameLabel.text = formatDisplayName ? Utilities.Formatting.FormatDisplayName(playerName, 10) : playerName;
        }

        /// <summary>
        /// Write-only: setting 7 shows "Level 7" in the label, and there is no getter.
        /// </summary>
        internal int Level
        {
            set
            {
                _levelLabel.text = "Level " + value;
            }
        }

        #endregion Methods
        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }
    }
}
