/*
 * Season reward progress screen: labels for the season title, time left, hint and total progress.
 * It has two anchor transforms where the tier progress and tier rewards child controllers are
 * placed. Back, info, history and leaderboard presses are forwarded to subscribers as events with
 * null args.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TournamentLeagueSeasonRewardProgressView : View
    {
        [SerializeField]
        UILabel _seasonTitleLabel;

        [SerializeField]
        UILabel _seasonTimerLabel;

        [SerializeField]
        UILabel _hintLabel;

        [SerializeField]
        UILabel _totalProgressLabel;

        [SerializeField]
        Transform _tournamentTierProgressTransform;
        
        [SerializeField]
        Transform _tournamentTierRewardsTransform;

        internal event EventHandler BackButtonPressedHandler = null;
        internal event EventHandler InfoButtonPressedHandler = null;
        internal event EventHandler HistoryButtonPressedHandler = null;
        internal event EventHandler LeaderboardButtonPressedHandler = null;

        /// <summary>
        /// The anchor transforms are exposed read-only so controllers can parent their child views
        /// under them.
        /// </summary>
        internal Transform TournamentTierProgressTransform { get { return _tournamentTierProgressTransform; } }
        internal Transform TournamentTierRewardsTransform { get { return _tournamentTierRewardsTransform; } }

        internal string SeasonTitle { set { _seasonTitleLabel.text = value; } }
        internal string SeasonTimeRemaining { set { _seasonTimerLabel.text = value; } }
        internal string Hint { set { _hintLabel.text = value; } }

        internal int TotalSeasonProgress
        {
            set
            {
                // Total progress uses the long currency format with no symbol and no decimals.
                _totalProgressLabel.text = value.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, CurrencySymbolType.None, true, 0);
            }
        }

        /// <summary>
        /// Respond routes the hardware back button to OnBackButtonPressed.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        /// <summary>
        /// Each of the four press methods fires its event only when there is a subscriber, passing
        /// this view and null args.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            if (BackButtonPressedHandler != null)
            {
                BackButtonPressedHandler(this, null);
            }
        }

        public void OnInfoButtonPressed()
        {
            if (InfoButtonPressedHandler != null)
            {
                InfoButtonPressedHandler(this, null);
            }
        }

        public void OnHistoryButtonPressed()
        {
            if (HistoryButtonPressedHandler != null)
            {
                HistoryButtonPressedHandler(this, null);
            }
        }

        public void OnLeaderboardButtonPressed()
        {
            if (LeaderboardButtonPressedHandler != null)
            {
                LeaderboardButtonPressedHandler(this, null);
            }
        }
    }
}
