/*
 * Shows a stack of friend avatars on one map slot, with only the first element visible until the
 * stack is expanded. AddPlayer fills the serialized element list in order and reuses an element
 * when the same UserId arrives again, while ActivePlayers counts the filled slots. Expand reveals
 * the filled elements past the first and plays the intro animation. Contract plays the outro and
 * hides those elements only when it finishes. GetUserIdForCollider maps a touched collider back to
 * a user, and UpdateVipStatuses refreshes the VIP aura on every element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Effects;

using VanityFrame = MeldeVex.Client.Assets.Scripts.Models.Commodities.VanityFrame;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin
{
    [RequireComponent(typeof(UIAnimation))]
    public class FriendAvatar3D : MonoBehaviour
    {
        #region Inspector

        [SerializeField]
        private GameObject _base1Player;

        [SerializeField]
        private GameObject _baseNPlayers;

        [SerializeField]
        private List<FriendAvatar3DElement> _avatarElements;

        #endregion

        #region Public Properties

        public int LocationIndex { get; set; }
        public int NodeIndex { get; set; }
        public bool IsExpanded { get; private set; }
        public int ActivePlayers { get; private set; }

        public AvatarMode FriendAvatarMode { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Element 0 is the only one visible at start; the others appear only through Expand.
        /// </summary>
        private void Awake()
        {
            // this is the case where we have friends, but at the start, none are active
            // we need to disable all but the first
            for (int i = 1; i < _avatarElements.Count; i++)
                _avatarElements[i].gameObject.SetActive(false);
        }

        public void AddPlayer(BasePlayer player)
        {
            // ActivePlayers contains the total number of Friends who have played the slot
            var active = ActivePlayers;

            // The base is picked from the count before this player is counted. The first call
            // shows the single-player base, and every later call shows the multi-player base.
            _base1Player.SafeSetActive(active == 0);
            _baseNPlayers.SafeSetActive(active > 0);

            // figure out if I've seen this guy
            for (int i = 0; i < active; i++)
            {
                if (_avatarElements[i].UserId == player.UserId)
                {
                    _avatarElements[i].InitFromPlayer(player);
                    return;
                }
            }

            // Once every element is filled, further new players are dropped without error, so
            // ActivePlayers never exceeds the list size.
            if (active>= _avatarElements.Count)
                return;

            _avatarElements[active].InitFromPlayer(player);
            ++ActivePlayers;
        }

        public int? GetUserIdForCollider(Collider collider)
        {
            // Hidden elements are skipped, so a collapsed stack can only report element 0. The
            // method returns null when no visible element owns the collider.
            var index = _avatarElements.FindIndex(a => a.gameObject.activeSelf && a.TouchCollider == collider);
            return ((index >= 0) ? _avatarElements[index].UserId : (int?)null);
        }

        public bool IsExpandable()
        {
            // Expanding needs at least two filled elements, since element 0 is always visible.
            return ActivePlayers > 1;
        }

        public void Expand()
        {
            var animate = GetComponent<UIAnimation>();

            // start at one
            for (int i = 1; i < ActivePlayers; i++)
                _avatarElements[i].gameObject.SetActive(true);

            animate.PlayIntro();
            IsExpanded = true;
        }

        public void Contract()
        {
            var animate = GetComponent<UIAnimation>();

            // Elements stay visible until the outro callback runs, while IsExpanded turns false
            // right away.
            animate.PlayOutro(() =>
            {
                // start at one
                for (int i = 1; i < ActivePlayers; i++)
                    _avatarElements[i].gameObject.SetActive(false);
            });
            IsExpanded = false;
        }


        /// <summary>
        /// Updates the VIP statuses.
        /// </summary>
        /// <remarks> Should be called when the overall game data gets updated</remarks>
        public void UpdateVipStatuses()
        {
            // Walks every element in the list, whether it has been filled or not.
            for (var i = 0; i < _avatarElements.Count; i++)
            {
                var playerAvatar = _avatarElements[i];
                playerAvatar.UpdateVipStatusIcon();
            }
        }

        #endregion
    }
}
