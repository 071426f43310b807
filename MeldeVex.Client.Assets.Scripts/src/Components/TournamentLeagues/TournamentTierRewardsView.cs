/*
 * Wraps the table holding reward cells. Controllers parent cells under TableTransform, then call
 * Reposition to lay them out.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TournamentTierRewardsView : View
    {
        [SerializeField]
        UITable _table;

        internal void Reposition()
        {
            _table.Reposition();
        }

        internal Transform TableTransform { get { return _table.transform; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
