/*
 * Carries one reward inbox item, its fast-play entry, the world position where the reward starts
 * and a callback, all fixed at construction because the setters are private.
 */
using System;
using UnityEngine;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Social;
using TorneVik.Common;
using FastPlayPlayerEntryDto = MeldeVex.Common.Models.FastPlay.FastPlayPlayerEntryDto;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class InboxEventArgs : EventArgs
    {
        #region Public_Methods

        public InboxEventArgs(RewardInboxEntryModel inboxItem, FastPlayPlayerEntryDto fastPlayItem, Vector3 spawnPoint, Action onComplete)
        {
            InboxItem = inboxItem;
            FastPlayItem = fastPlayItem;
            RewardSpawnPoint = spawnPoint;
            RewardAnimationComplete = onComplete;
        }

        #endregion

        #region Public_Properties

        public RewardInboxEntryModel InboxItem { get; private set; }
        public FastPlayPlayerEntryDto FastPlayItem { get; private set; }

        public Vector3 RewardSpawnPoint { get; private set; }

        /// <summary>
        /// Passed through unchanged from onComplete, which may be null; nothing here invokes it.
        /// </summary>
        public Action RewardAnimationComplete { get; private set; } 
        #endregion
    }

}
