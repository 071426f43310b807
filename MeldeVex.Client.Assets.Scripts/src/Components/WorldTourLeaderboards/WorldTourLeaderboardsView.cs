/*
 * Displays the leaderboards screen with its season timers. A flag chooses between two areas: a
 * standard one showing the season and league-update countdowns, and an enlarged one showing only
 * the season countdown. String setters route each time to the label of the active area. The view
 * also defines the tab types and sets the player's league badge.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsView : LeaderboardsView
    {
        #region Serialized Private Fields

        [SerializeField, Header("World Tour Leaderboards")]
        private Transform _timersContainer;
        [SerializeField]
        private Transform _standardTimerContainer;
        [SerializeField]
        private Transform _enlargedTimerContainer;

        [SerializeField]
        private UILabel _seasonTimerLabel;
        [SerializeField]
        private UILabel _leagueUpdateTimerLabel;
        [SerializeField]
        private UILabel _seasonTimerEnlargedLabel;

        [SerializeField]
        private UISprite _myLeagueBadge;

        #endregion

        #region Private Fields and Constants

        private bool _useEnlargedTimer;

        #endregion

        #region Enums

        public enum WorldTourLeaderboardsTabType
        {
            League,
            Global,
            Friends
        }

        #endregion

        #region Properties

        /// <summary>
        /// Toggles the two containers so only one is visible. Set it before the time strings, since
        /// they are routed by its current value.
        /// </summary>
        internal bool UseEnlargedTimer
        {
            get
            {
                return _useEnlargedTimer;
            }
            set
            {
                _useEnlargedTimer = value;
                _standardTimerContainer.gameObject.SafeSetActive(!_useEnlargedTimer);
                _enlargedTimerContainer.gameObject.SafeSetActive(_useEnlargedTimer);
            }
        }

        internal string SeasonTimeRemaining
        {
            set
            {
                // Example: with UseEnlargedTimer true, the value goes to the enlarged label and
                // the standard label keeps its old text.
                if(UseEnlargedTimer)
                {
                    _seasonTimerEnlargedLabel.SafeSetText(value);
                    return;
                }

                _seasonTimerLabel.SafeSetText(value);
            }
        }

        internal string LeagueUpdateTimeRemaining
        {
            set
            {
                // Ignored in enlarged mode, which has no league-update label.
                if (UseEnlargedTimer)
                {
                    return;
                }

                _leagueUpdateTimerLabel.SafeSetText(value);
            }
        }

        internal string PlayerScopeBadgeSpriteName
        {
            set
            {
                // A null sprite name keeps the current badge.
                if (value != null)
                {
                    _myLeagueBadge.spriteName = value;
                }
            }
        }

        #endregion

    }
}
