/*
 * Fills the "friends surpassed you" popup body. Init builds a header from the total number of
 * entries and spawns a cell for each of the first few entries under the friends container. It then
 * spreads those cells in a row centred on zero and writes the player's own rank. The header count
 * and the number of cells can differ, because cells are capped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsFriendRankChangedPopupComponentView : View
    {
        /// <summary>
        /// Cap on visible friend cells. The header still reports the full count.
        /// </summary>
        private const int MaxFriendCells = 3;
        /// <summary>
        /// Per-cell offset that centres the row: the first cell sits at (cells - 1) times this
        /// value.
        /// </summary>
        private const float FriendCellStartXMultiplier = -100.0f;
        private const float FriendCellDeltaX = 200.0f;

        [SerializeField] private UILabel _headerLabel;
        [SerializeField] private UILabel _yourRankLabel;
        [SerializeField] private UIWidget _friendsContainer;
        [SerializeField] private WorldTourLeaderboardsFriendCell _friendCellPrefab;

        private List<WorldTourLeaderboardsFriendCell> FriendCells { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
	        get { return HardwareBackButtonSupport.Ignore; }
        }

        internal void Init(long playerRank, List<LeaderboardEntry> entries)
        {
            // The cell list is recreated here, so FriendCells is only valid after Init.
            FriendCells = new List<WorldTourLeaderboardsFriendCell>();

            UpdateHeaderLabel(entries.Count);

            // With 5 entries, the header reads "5 friends surpassed you!" but only three cells are
            // built.
            var numFriendCells = Math.Min(entries.Count, MaxFriendCells);
            for (int i = 0; i < numFriendCells; ++i)
            {
                var entry = entries[i];
                CreateFriendCell(entry);
            }

            UpdateFriendCells();

            UpdateYourRankLabel(playerRank);
        }

        private void UpdateHeaderLabel(int count)
        {
            // Only a count of exactly 1 is singular, so 0 reads "0 friends".
            var friendNoun = count == 1 ? "friend" : "friends";
            _headerLabel.text = $"{count} {friendNoun} surpassed you!";
        }

        private void CreateFriendCell(LeaderboardEntry entry)
        {
            var friendCell = _friendCellPrefab.InstantiateWithParent(_friendsContainer.transform);
            // The local transform is reset so that the only offset a cell gets is the one set in
            // UpdateFriendCells.
            friendCell.transform.ResetLocalTransform();
            friendCell.SetFriend(entry);
            FriendCells.Add(friendCell);
        }

        private void UpdateFriendCells()
        {
            var numCells = FriendCells.Count;
            // Cells are laid out symmetrically around x = 0. Three cells land at -200, 0 and 200,
            // two at -100 and 100, and one at 0.
            var startX = (numCells - 1) * FriendCellStartXMultiplier;
            foreach (var friendCell in FriendCells)
            {
                friendCell.transform.localPosition = new Vector3(startX, 0.0f, 0.0f);
                startX += FriendCellDeltaX;
            }
        }

        private void UpdateYourRankLabel(long playerRank)
        {
            _yourRankLabel.text = $"Your Rank: {playerRank}";
        }
    }
}
