/*
 * Claims and hides reward entries shown in the inbox, where an entry is either a direct inbox
 * reward or a fast-play tournament entry. A claim first resolves the reward id, either straight
 * from the inbox entry or by asking InboxService for the reward stored under the fast-play entry's
 * room. It then sends the claim request. Only after the server succeeds does it remove the reward
 * from InboxService's local cache, build the prize list and track analytics. On a network error a
 * generic alert is shown and nothing else happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inbox
{
    public static class InboxHelper
    {
        /// <summary>
        /// The animated overload hands the prizes to GameManager's quick reward summary at
        /// rewardSpawnPosition, which receives onComplete. When the claim fails or no id is found,
        /// onComplete is not invoked here.
        /// </summary>
        public static void ClaimReward(RewardInboxEntryModel rewardInboxItem, FastPlayPlayerEntryDto fastPlayPlayerEntryDto, Vector3 rewardSpawnPosition, Action onComplete = null, bool reduceAnimationDelay = false)
        {
            string rewardId = GetRewardIdForClaim(rewardInboxItem, fastPlayPlayerEntryDto);
            // Null means neither argument yielded an id, for example a fast-play entry whose room
            // has no stored reward, so no request is sent.
            if (rewardId == null)
            {
                WoFDebug.LogError("Somehow couldn't figure out which reward to claim");
                return;
            }

            Singleton<InboxService>.Instance.ClaimReward(
                (error) =>
                {
                    if (error != null)
                    {
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                        return;
                    }

                    // Local state changes only after the server confirmed the claim, so a failed
                    // claim leaves the entry in the cached lists.
                    List<Prize> prizes = ClaimRewardCallback(rewardInboxItem, fastPlayPlayerEntryDto, rewardId);

                    GameManager.Instance.ShowQuickRewardSummary(prizes, rewardSpawnPosition, onComplete, false, reduceAnimationDelay);
                },
                rewardId);
        }

        /// <summary>
        /// This overload passes the prizes to the caller instead of showing a summary. The list can
        /// be null when a fast-play entry has no RewardsWon.
        /// </summary>
        public static void ClaimReward(RewardInboxEntryModel rewardInboxItem, FastPlayPlayerEntryDto fastPlayPlayerEntryDto, Action<List<Prize>> onComplete = null)
        {
            string rewardId = GetRewardIdForClaim(rewardInboxItem, fastPlayPlayerEntryDto);
            if (rewardId == null)
            {
                WoFDebug.LogError("Somehow couldn't figure out which reward to claim");
                return;
            }

            Singleton<InboxService>.Instance.ClaimReward(
                (error) =>
                {
                    if (error != null)
                    {
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                        return;
                    }

                    List<Prize> prizes = ClaimRewardCallback(rewardInboxItem, fastPlayPlayerEntryDto, rewardId);

                    onComplete.SafeCall(prizes);
                },
                rewardId);
        }

        /// <summary>
        /// A direct inbox item takes precedence over a fast-play entry even when both are passed. A
        /// fast-play entry is mapped through InboxService.RewardForFastPlayItem, which looks the
        /// reward up by the entry's RoomId.
        /// </summary>
        private static string GetRewardIdForClaim(RewardInboxEntryModel rewardInboxItem, FastPlayPlayerEntryDto fastPlayPlayerEntryDto)
        {
            string rewardId = null;

            if (rewardInboxItem != null)
            {
                rewardId = rewardInboxItem.RewardId;
            }
            else if (fastPlayPlayerEntryDto != null)
            {
                RewardInboxEntryModel fastPlayReward = Singleton<InboxService>.Instance.RewardForFastPlayItem(fastPlayPlayerEntryDto);

                if (fastPlayReward != null)
                {
                    rewardId = fastPlayReward.RewardId;
                }
            }

            return rewardId;
        }

        /// <summary>
        /// The reward is debited from InboxService's cached lists before the prizes are built, so
        /// ResultsCount drops as soon as the claim succeeds. For an inbox item, each RewardModel
        /// becomes one Prize of its commodity key and quantity. For a fast-play entry, its
        /// RewardsWon list is returned as it is.
        /// </summary>
        private static List<Prize> ClaimRewardCallback(RewardInboxEntryModel rewardInboxItem, FastPlayPlayerEntryDto fastPlayPlayerEntryDto, string rewardId)
        {
            Singleton<InboxService>.Instance.DebitInboxReward(rewardId);

            List<Prize> prizes = null;

            if (rewardInboxItem != null)
            {
                prizes = new List<Prize>();

                foreach (RewardModel reward in rewardInboxItem.Rewards)
                {
                    prizes.Add(new Prize(reward.CommodityKey, reward.Quantity));
                }

                Singleton<AnalyticsService>.Instance.TrackEventRewardClaim(rewardInboxItem);
            }
            else if (fastPlayPlayerEntryDto.RewardsWon != null)
            {
                prizes = fastPlayPlayerEntryDto.RewardsWon;

                Singleton<AnalyticsService>.Instance.TrackEventRewardClaim(Singleton<InboxService>.Instance.RewardForFastPlayItem(fastPlayPlayerEntryDto));
            }

            return prizes;
        }

        /// <summary>
        /// Hides an entry on the server instead of claiming it. Inbox items are hidden by RewardId
        /// through HideTournamentEntry, and fast-play entries by RoomId through HideFastPlayEntry.
        /// </summary>
        public static void MarkRewardAsSeen(RewardInboxEntryModel rewardInboxItem, FastPlayPlayerEntryDto fastPlayPlayerEntryDto, Action onComplete = null)
        {
            Action<Error> cb = (error) =>
            {
                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                }

                // This is raised even after an error, so views refresh and onComplete runs whether
                // or not the hide succeeded.
                DomainEvents.Raise(new InboxDataUpdatedEvent());

                onComplete.SafeCall();
            };

            if (rewardInboxItem != null)
            {
                string rewardId = rewardInboxItem.RewardId;
                Singleton<InboxService>.Instance.HideTournamentEntry(cb, rewardId);
            }
            else if (fastPlayPlayerEntryDto != null)
            {
                string rewardId = fastPlayPlayerEntryDto.RoomId;
                Singleton<InboxService>.Instance.HideFastPlayEntry(cb, rewardId);
            }
            else
            {
                // When neither argument is given, no request is sent, but onComplete is still
                // called so the caller is not left waiting.
                WoFDebug.LogError("Somehow couldn't figure out which reward to claim");
                onComplete.SafeCall();
            }
        }
    }
}
