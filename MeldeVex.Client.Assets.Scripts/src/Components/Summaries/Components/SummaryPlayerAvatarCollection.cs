/*
 * Creates one summary avatar view controller per player slot and lets callers reach them by slot
 * index or by user id. The constructor first orders the players. It then instantiates a controller
 * into each spawn container, up to whichever count is smaller, and registers it as a child of the
 * parent controller. It also records the user-id-to-slot mapping that GetPlayerAvatar uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries.Components
{
    public class SummaryPlayerAvatarCollection : IEnumerable<SummaryPlayerAvatarViewController>
    {
        private readonly List<SummaryPlayerAvatarViewController> _playerVcs;
        private readonly Dictionary<int, int> _playerIdsToIndexes;

        public SummaryPlayerAvatarCollection(IEnumerable<Player> players,
            IList<Transform> playerSpawnContainers,
            ViewController parentController)
        {
            _playerVcs = new List<SummaryPlayerAvatarViewController>();
            _playerIdsToIndexes = new Dictionary<int, int>();

            var sortedPlayers = SortPlayers(players);

            // Players without a spawn container, and containers without a player, are left out.
            for (var index = 0; index < sortedPlayers.Count && index < playerSpawnContainers.Count; index++)
            {
                // Add throws on a repeated UserId, so the players must have distinct ids.
                _playerIdsToIndexes.Add(sortedPlayers[index].UserId, index);
                var presenceViewController
                    = playerSpawnContainers[index].InstantiateViewController<SummaryPlayerAvatarViewController>();
                presenceViewController.Init(sortedPlayers[index], false, String.Empty);
                _playerVcs.Add(presenceViewController);
                parentController.AddChild(presenceViewController);
                // Exactly two players use the standard name background sprites, and any other
                // count uses the show-summary set. Both arrays are indexed by slot, so each needs
                // at least as many entries as there are slots filled.
                presenceViewController.SetNamebgSprite(sortedPlayers.Count == 2 ? UISettings.PlayerNameBackgroundSpriteNames[index] : UISettings.ShowSummaryPlayerNameBackgroundSpriteNames[index]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _playerVcs.GetEnumerator();
        }

        private static IList<Player> SortPlayers(IEnumerable<Player> players)
        {
            var playerList = new List<Player>(players);

            // With three or more players, the player at the chosen index is swapped into the
            // middle index and the list is reversed. That index is the local player when there is
            // a user and no pre-show, otherwise 0. For example, with A,B,C and A local, the middle
            // is 1: the swap gives B,A,C and reversing gives C,A,B. With A,B,C,D the middle is 2:
            // the swap gives C,B,A,D and reversing gives D,A,B,C, so A ends at slot 1.
            if (playerList.Count > 2)
            {
                var middleIndex = playerList.Count / 2;
                var localPlayer = 0;
                if (UserService.Instance.User != null && !TutorialService.Instance.InPreShow)
                {
                    // FindIndex returns -1 when the local player is absent, and slot 0 is then
                    // used.
                    localPlayer = Math.Max(0, playerList.FindIndex(p => p.UserId == UserService.Instance.DeviceUserDtoId));
                }
                var temp = playerList[middleIndex];
                playerList[middleIndex] = playerList[localPlayer];
                playerList[localPlayer] = temp;
                playerList.Reverse();
                return playerList;
            }
            else
            {
                return playerList;
            }
        }

        public SummaryPlayerAvatarViewController this[int index]
        {
            get { return _playerVcs[index]; }
        }

        public int Count
        {
            get
            {
                return _playerVcs.Count;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a user id that was given no slot.
        /// </summary>
        public SummaryPlayerAvatarViewController GetPlayerAvatar(int userId)
        {
            return this[_playerIdsToIndexes[userId]];
        }

        public IEnumerator<SummaryPlayerAvatarViewController> GetEnumerator()
        {
            return _playerVcs.GetEnumerator();
        }
    }
}
