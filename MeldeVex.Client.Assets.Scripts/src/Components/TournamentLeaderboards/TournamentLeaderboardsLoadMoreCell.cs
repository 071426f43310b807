/*
 * Defines the load-more cell and its event arguments: Init stores the first rank the cell would
 * load and hooks the button click, and each click raises LoadMorePressed with the cell's
 * GameObject and current StartRank, which the scroll view turns into a slot index.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class LoadMorePressedEventArgs : EventArgs
    {
        public LoadMorePressedEventArgs(GameObject loadMoreCellGameObject, long startRank)
        {
            LoadMoreCellGameObject = loadMoreCellGameObject;
            StartRank = startRank;
        }

        public GameObject LoadMoreCellGameObject { get; private set; }
        public long StartRank { get; private set; }
    }

    public class TournamentLeaderboardsLoadMoreCell : MonoBehaviour
    {
        [SerializeField]
        private UIButton _loadMoreButton;

        internal event EventHandler<LoadMorePressedEventArgs> LoadMorePressed;

        /// <summary>
        /// Settable after Init so a reused cell can carry a new start rank.
        /// </summary>
        internal long StartRank { get; set; }

        internal void Init(long rank)
        {
            StartRank = rank;
            _loadMoreButton.RegisterOnClickDelegateIfButtonNotNull(OnLoadMorePressed);
        }

        private void OnLoadMorePressed()
        {
            LoadMorePressed.InvokeIfNotNull(this, new LoadMorePressedEventArgs(gameObject, StartRank));
        }
    }
}
