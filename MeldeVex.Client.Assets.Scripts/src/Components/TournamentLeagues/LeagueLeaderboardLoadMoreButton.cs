/*
 * A leaderboard grid cell whose button value is a rank. Setting StartRank stores it as Value, so
 * the long click handlers receive that rank.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class LeagueLeaderboardLoadMoreButton : GenericUiButton<long>
    {
        [SerializeField]
        GridCellStretch _gridCellStretch;

        /// <summary>
        /// Setting the parent does not reparent the button; it only stretches the cell to that
        /// transform's width.
        /// </summary>
        internal Transform ParentTransform { set { _gridCellStretch.StretchToWidth(value); } }
        internal string CellName { set { gameObject.name = value; } }
        internal long StartRank { set { Value = value; } }
    }
}
