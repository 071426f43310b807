/*
 * Immutable event payload for a claimed gift, holding the gift, the server's OpenGiftsResponse and
 * a world-space spawn point, all set once in the constructor because the setters are private.
 */
using System;
using UnityEngine;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.FastPlay;

using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class ClaimedGiftResponseEventArgs : EventArgs
    {
        #region Public_Methods

        public ClaimedGiftResponseEventArgs(
            SocialGiftDto gift,
            OpenGiftsResponse openGiftsResponse,
            Vector3 spawnPoint)
        {
            Gift = gift;
            OpenGiftsResponse = openGiftsResponse;
            GiftSpawnPoint = spawnPoint;
        }

        #endregion

        #region Public_Properties

        public SocialGiftDto Gift { get; private set; }

        public OpenGiftsResponse OpenGiftsResponse { get; private set; }

        /// <summary>
        /// InboxClaimGiftEntryViewController fills this with its claim button's world position at
        /// the moment the claim succeeds.
        /// </summary>
        public Vector3 GiftSpawnPoint { get; private set; }

        
        #endregion
    }
}
