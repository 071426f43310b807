/*
 * Event data for a load-more request: the load-more cell's GameObject, the rank to start loading
 * from and a start index. All three are fixed at construction and read-only afterwards.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class LoadMoreEventArgs : EventArgs
    {
        public LoadMoreEventArgs(GameObject loadMoreCellGameObject, long startRank, int startIndex)
        {
            LoadMoreCellGameObject = loadMoreCellGameObject;
            StartRank = startRank;
            StartIndex = startIndex;
        }

        public GameObject LoadMoreCellGameObject { get; private set; }
        public long StartRank { get; private set; }
        public int StartIndex { get; private set; }
    }
}
