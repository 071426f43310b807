/*
 * Holds the inspector-wired widgets for one row of the ranks list: the rank title, a highlight
 * background, a league icon texture and a grid-cell stretcher. It exposes small setters that its
 * controller calls while the row is prepared.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RanksScreen
{
    public class SocialChallengeRankEntryView : View
    {
        [SerializeField]
        private UILabel _rankNameLabel;
        [SerializeField]
        private GameObject _highlightBackground;
        [SerializeField]
        private UITexture _leagueIcon;
        [SerializeField]
        private GridCellStretch _gridCellStretch;

        /// <summary>
        /// Rows ignore the hardware back button, so the ranks screen view handles back presses for
        /// the whole list.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        internal void SetRankName(string playerName)
        {
            _rankNameLabel.SafeSetText(playerName);
        }

        internal void HighlightBackground()
        {
            _highlightBackground.SafeActivate();
        }

        internal void SetLeagueIconTexture(Texture texture)
        {
            _leagueIcon.mainTexture = texture;
        }

        internal void StretchGridCellToWidth(Transform target)
        {
            _gridCellStretch.StretchToWidth(target);
        }
    }
}
