/*
 * View for a leaderboard tab that cannot be shown. It exposes an inspector-assigned container for
 * the Pat popup and tells the hardware back button to be ignored.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
    public class LeaderboardUnavailableView : View
    {
        [SerializeField]
        private Transform _patContainer;

        internal Transform PatContainer
        {
            get { return _patContainer; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }
    }
}
