/*
 * Builds the body of the season-ending reminder popup. Init sets the header, runs the base list
 * initialisation, then fills the league cell, rank and prize list from the given league. The
 * controller updates the clock and warning labels separately as its timers tick.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.WorldTourLeague;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsTimerPopupComponentView : ListRewardItemsView
    {
        #region Serialized Private Fields

        [SerializeField] private UILabel _clockTimerLabel;
        [SerializeField] private UILabel _warningMessageLabel;
        [SerializeField] private WorldTourLeaderboardsPopupComponentLeagueCell _leagueCell;
        [SerializeField] private UILabel _rank;
        [SerializeField] private UILabel _headerLabel;

        #endregion

        #region Properties

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        #endregion

        #region Methods

        internal void UpdateClockTimer(string timeRemaining)
        {
            _clockTimerLabel.text = timeRemaining;
        }

        internal void UpdateWarningMessage(string timeRemaining)
        {
            // A null or empty time falls back to the less-than-one-hour message. Any other value
            // is wrapped, so "3 Days" reads "Only 3 Days left this season!".
            _warningMessageLabel.text = string.IsNullOrEmpty(timeRemaining) ? "Less than one hour left until season ends!" : string.Format("Only {0} left this season!", timeRemaining);
        }

        WorldTourLeague League
        {
            set
            {
                // A null league leaves the cell unchanged.
                if (value == null)
                {
                    return;
                }

                _leagueCell.Name = WorldTourLeaderboardsConstants.GetLeagueName(value);

                // The icon arrives asynchronously, so the callback checks that the view and cell
                // still exist before assigning it.
                WorldTourLeaderboardsAssetHelper.GetLargeLeagueIcon(value, (asset) =>
                {
                    if (this.IsInvalidOrDestroyed() || _leagueCell == null)
                    {
                        return;
                    }

                    _leagueCell.Image = asset;
                });
            }
        }

        int? Rank
        {
            // A null rank clears the label text.
            set { _rank.text = value != null ? string.Format("Rank : {0}", value.Value) : null; }
        }

        internal void Init(WorldTourLeague league, int? rank)
        {
            _headerLabel.text = "League Season is ending soon!";

            // Base Init with null comes first so SetPrizes runs on a freshly initialised list. The
            // popup's own buttons answer it, so the list's continue button stays hidden.
            Init(null, false, null, false);
            League = league;
            
            // Without a league, the rank label and prize list are not filled.
            if(league == null)
            {
                return;
            }

            Rank = rank;

            SetPrizes(league.Prizes, true);
        }

        #endregion
    }
}
