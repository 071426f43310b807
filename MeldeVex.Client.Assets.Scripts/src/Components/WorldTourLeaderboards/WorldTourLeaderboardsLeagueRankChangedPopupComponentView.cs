/*
 * Shows the player's previous and new league rank, both formatted with RankFormat, and a message
 * saying how many places were lost. A higher rank number is a worse position, so the drop is the
 * new rank minus the previous one.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    internal class WorldTourLeaderboardsLeagueRankChangedPopupComponentView : View
    {
        [SerializeField] private UILabel _previousRank;
        [SerializeField] private UILabel _newRank;
        [SerializeField] private UILabel _placeDropLabel;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
	        get { return HardwareBackButtonSupport.Ignore; }
        }

        internal void Init(long previousRank, long newRank)
        {
            UpdatePreviousRank(previousRank);
            UpdateNewRank(newRank);
            // Going from 12 to 15 gives a delta of 3, "You have dropped 3 places!". A delta of
            // exactly 1 uses "place". A delta of zero or below is printed as it is.
            var delta = newRank - previousRank;
            UpdatePlaceDropLabel(delta);
        }
        
        private void UpdatePreviousRank(long previousRank)
        {
            _previousRank.text = previousRank.RankFormat();
        }

        private void UpdateNewRank(long newRank)
        {
            _newRank.text = newRank.RankFormat();
        }

        private void UpdatePlaceDropLabel(long delta)
        {
            var placeNoun = delta == 1 ? "place" : "places";
            _placeDropLabel.text = $"You have dropped {delta} {placeNoun}!\nPlay more to reclaim your rank!";
        }
    }
}
