/*
 * Presents commodity rewards in two passes. The regular reward commodities come first. Lifetime
 * dollar rewards follow only if there are any, and the collectibles screen is closed before them
 * when a WorldTourManager is set. Each pass either animates through RewardService or, under the
 * conditions in Co_GiveRewardCommodities, only adjusts inventory locally. Every nested coroutine
 * runs on the base CoroutineExecutor, so disposing the sequence stops the whole chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class ShowRewardCommodityAnimationSequence : ShowRewardBaseSequence
    {
        public ShowRewardCommodityAnimationSequence(ShowRewardConfig config) : base(config) {}

        public virtual IEnumerator Co_AnimateCommodities()
        {
            IEnumerator coGiveRewardCommodities = Co_GiveRewardCommodities(Config.RewardCommodities);
            // Waits for the first pass to finish completely, so the two passes never overlap.
            yield return CoroutineExecutor.StartCoroutine(coGiveRewardCommodities);

            if (Config.LifetimeDollarRewards.IsNullOrEmpty() == false)
            {
                // Close the collectibles screen before showing the lifetime rewards.
                if (Config.WorldTourManager != null)
                {
                    // Collapses the header and disables its buttons, then waits for the close
                    // callback before the lifetime pass starts.
                    Singleton<UIService>.Instance.ConfigureHeaderState(HeaderConfig.Collapsed().DisableAllButtons());
                    yield return CoEx.YieldForCallback(CoroutineExecutor, Singleton<RewardService>.Instance.CloseCollectiblesScreen);
                }
                // A special destination reward makes the lifetime pass use "RewardXPView";
                // otherwise no custom view name is passed.
                String customRewardView = Config.IsShowingSpecialDestinationReward ?
                    "RewardXPView" : null;

                coGiveRewardCommodities = Co_GiveRewardCommodities(Config.LifetimeDollarRewards, customRewardView);
                yield return CoroutineExecutor.StartCoroutine(coGiveRewardCommodities);
            }
        }

        /// <summary>
        /// If ShouldPresentAllCommodityRewards is set, everything is animated. Otherwise an empty
        /// or null list does nothing, and the checks below decide whether to animate or only call
        /// AdjustInventoryLocally.
        /// </summary>
        public virtual IEnumerator Co_GiveRewardCommodities(List<Reward> rewards, String customRewardViewName = null)
        {
            if (Config.ShouldPresentAllCommodityRewards)
            {
                IEnumerator coGiveRewardCommodities = Co_BaseGiveRewardCommodities(rewards, customRewardViewName);
                yield return CoroutineExecutor.StartCoroutine(coGiveRewardCommodities);
            }
            else
            {

                if (rewards.IsNullOrEmpty())
                {
                    yield break;
                }

                if (Config.IsShowingSpecialDestinationReward)
                {
                    // Animates only when every reward is Coins, a season is active and the level
                    // gate is passed. Example: [Coins, Diamonds] only adjusts inventory.
                    if ((rewards.Any((reward) => reward.Commodity.Key != "Coins")) ||
                        !Singleton<WorldTourLeaderboardsService>.Instance.InActiveSeason ||
                        !Singleton<WorldTourLeaderboardsService>.Instance.HasPassedLevelGate)
                    {
                        List<Prize> prizes = rewards.Select(reward => new Prize(reward.Commodity.Key, reward.Count)).ToList();
                        Singleton<InventoryService>.Instance.AdjustInventoryLocally(prizes);
                        yield break;
                    }
                }
                else if (rewards.Any((reward) => reward.Commodity.Key != "Stars") && !Config.LevelUpInfo.AtLevelCapWithoutPassport)
                {
                    // Outside a special destination, any reward other than Stars skips animation
                    // unless the player is at the level cap without a passport. Example: [Stars
                    // x10] animates, [Stars, Diamonds] below the cap only adjusts inventory.
                    List<Prize> prizes = rewards.Select(reward => new Prize(reward.Commodity.Key, reward.Count)).ToList();
                    Singleton<InventoryService>.Instance.AdjustInventoryLocally(prizes);
                    yield break;
                }


                IEnumerator coGiveRewardCommodities = Co_BaseGiveRewardCommodities(rewards, customRewardViewName);
                yield return CoroutineExecutor.StartCoroutine(coGiveRewardCommodities);
            }
        }

        /// <summary>
        /// A null or empty list finishes immediately with no sound.
        /// </summary>
        protected virtual IEnumerator Co_BaseGiveRewardCommodities(List<Reward> rewards, String customRewardViewName = null)
        {
            if (rewards.IsNullOrEmpty() == false)
            {
                // Only the first reward chooses the sound. Example: [Diamonds, Coins] plays the
                // gacha commodity clip, not the cash fly clip.
                PlayRewardSoundEffect(rewards[0], true);
                List<Prize> prizes = new List<Prize>(rewards.Select(reward => new Prize(reward.Commodity.Key, reward.Count)).ToList());
                yield return CoroutineExecutor.StartCoroutine(Singleton<RewardService>.Instance.Co_AnimateCommodities(prizes, Config.RewardViewController.RewardView.transform, Config.ShowTransferParticles, Config.RewardViewController.DelayAfterCommodityRewards, customRewardViewName));
            }
        }

        /// <summary>
        /// Keys other than the four listed, or allowSfx false, play nothing and return null.
        /// </summary>
        protected AudioReference PlayRewardSoundEffect(Reward reward, Boolean allowSfx = true)
        {
            AudioClipReference clipRef = null;
            switch (reward.Commodity.Key)
            {
                case "Stars":
                case "Coins":
                    clipRef = AudioClipName.Effects.ShowSummaryCashFly;
                    break;
                case "Diamonds":
                case "Energy":
                    clipRef = AudioClipName.Effects.GachaCommodity;
                    break;
            }

            if (allowSfx && clipRef != null)
                return Singleton<AudioManager>.Instance.PlaySound(clipRef);

            return null;
        }
    }
}
