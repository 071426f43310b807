/*
 * Turns a list of prizes into a reward sequence. Init stores and sorts the prizes. AnimateRewards
 * then runs a coroutine that splits them into vanity frames and other commodities, flies a
 * particle for each commodity and waits until all have landed. After that it shows one equip
 * screen per frame in turn and finally calls onComplete. Each landing callback updates inventory
 * and counts down CommodityParticlesLeftToAnimate, which the coroutine polls every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public abstract class RewardViewController : ViewController
    {
        protected RewardViewController()
        {
        }

        /// <summary>
        /// When false, commodities get neither particles nor an inventory change from this class;
        /// only frames are handled.
        /// </summary>
        public abstract bool ShowTransferParticles { get; set; }

        /// <summary>
        /// Set to the commodity count before particles start and decremented by each landing
        /// callback; the coroutine waits for it to reach zero.
        /// </summary>
        protected int CommodityParticlesLeftToAnimate { get; set; }

        protected List<Prize> Prizes { get; set; }

        protected bool SuppressAdjustInventoryLocally { get; set; }

        /// <summary>
        /// Keeps the caller's list, not a copy, so the sort below reorders it in place; a null list
        /// makes the sort throw.
        /// </summary>
        public void Init(List<Prize> prizes)
        {
            Prizes = prizes;
            SortPrizes();
        }

        protected virtual void SortPrizes()
        {
            Prizes.Sort(InventoryService.PrizeSortComparison);
        }

        public void AnimateRewards(Action onComplete, bool reduceDelay = false)
        {
            // The coroutine is started on CoEx.Instance rather than on this controller, and
            // AnimateRewards returns once it first yields.
            CoEx.Instance.StartCoroutine(Co_AnimateRewards(onComplete, reduceDelay));
        }

        protected IEnumerator Co_AnimateRewards(Action onComplete, bool  reduceDelay = false)
        {
            var view = GetView<RewardView>();
            var commodities = new List<Reward>();
            var frames = new List<Reward>();

            for (int i = 0, max = Prizes.Count; i < max; i++)
            {
                var prize = Prizes[i];
                // Passport prizes go into neither list and get no animation here.
                if (prize.IsPassport())
                {
                    continue;
                }
                var item = prize.ToReward();
                if (item == null)
                {
                    WoFDebug.LogError("InventoryItem not found: " + prize.CommodityKey, null);
                    continue;
                }
                if (item.Commodity is VanityFrame)
                {
                    frames.Add(item);
                }
                else
                {
                    commodities.Add(item);
                }

            }

            if (ShowTransferParticles)
            {
                CommodityParticlesLeftToAnimate = commodities.Count;
                for (int i = 0, max = commodities.Count; i < max; i++)
                {
                    var item = commodities[i];
                    // Index of the first prize with this key in the sorted list, so repeated keys
                    // share an index.
                    int itemIndex = Prizes.FindIndex((a) => a.CommodityKey == item.Commodity.Key);
                    ShootParticleReward(item, itemIndex);

                    if (view.DelayBetweenItemAnimations > 0)
                    {
                        float delayAmount = view.DelayBetweenItemAnimations;
                        if (reduceDelay)
                        {
                            // Example: delay 1.0, minimum 0.2, four commodities give waits of 1.0,
                            // 0.8, 0.6 and 0.4 seconds for i = 0 to 3.
                            delayAmount = view.MinimumDelayBetweenItemAnimations +
                                            ((view.DelayBetweenItemAnimations - view.MinimumDelayBetweenItemAnimations) * ((commodities.Count - i) / (float)commodities.Count)); //Shortening the delay between each box gradually for variance
                        }
                        // The wait also follows the last particle, before the coroutine starts
                        // polling for landings.
                        yield return new WaitForSeconds(delayAmount);
                    }
                }
                // Particles land asynchronously; this keeps frame rewards and onComplete from
                // starting before every landing callback has run.
                while (CommodityParticlesLeftToAnimate > 0)
                {
                    yield return 0;
                }
            }

            {
                for (int i = 0, max = frames.Count; i < max; i++)
                {
                    var item = frames[i];
                    var frame = (VanityFrame) frames[i].Commodity;
                    bool vanityFrameViewDismissed = false;
                    WoFDebug.Log(
                        string.Format("################# {0} {1}", frame.Key, item.Count), null
                    );
                    // Frames are added to local inventory directly, whatever
                    // SuppressAdjustInventoryLocally says, before their equip screen opens.
                    InventoryService.Instance.AdjustInventoryLocally(frame.Key, item.Count);

                    RewardMomentManager.Instance.ShowEquipVanityFrameView(frame, () =>
                    {
                        vanityFrameViewDismissed = true;
                    });


                    // Frames are shown one at a time: the next equip screen waits until this one's
                    // dismiss callback sets the flag.
                    while (!vanityFrameViewDismissed)
                    {
                        yield return 0;
                    }
                }
            }

            // The world tour map is refreshed only when at least one frame was granted.
            if (frames.Count > 0)
            {
                GameManager.Instance.RefreshLocalPlayerOnWorldTourMap();
            }
            WoFDebug.Log("Reward animations done", null);
            CoEx.SafeCall(onComplete);
        }

        protected Vector3 GetParticleTargetPosition(string commodityKey)
        {
            var orientationInfo = UIService.Instance.GetPlayerHeaderWidgetOrientationForCommodityKey(commodityKey, true);
            // With no header widget for the key, the particle flies to Vector3.zero.
            return orientationInfo == null ? Vector3.zero : orientationInfo.GlobalPosition;
        }
        protected void ShootParticleReward(Reward item, int itemIndex)
        {
            var view = GetView<RewardView>();
            var commodityKey = item.Commodity.Key;
            var quantity = item.Count;
            AudioManager.Instance.PlaySound(AudioClipName.Effects.ShowSummaryShootParticle);
            view.ShootParticle(item.Commodity, itemIndex, GetParticleTargetPosition(commodityKey), () =>
            {
                WoFDebug.Log(
                    string.Format("################# {0} {1}",
                                    commodityKey, quantity), null
                );
                if (!SuppressAdjustInventoryLocally)
                {
                    InventoryService.Instance.AdjustInventoryLocally(
                                    commodityKey, quantity);
                }
                else
                {
                    // With suppression on, the item's Count is replaced by the reward count rather
                    // than added to, and an InventoryItemUpdatedEvent reports the old and new
                    // values. A missing item gets a fresh zero-count record, so the event still
                    // has an item and an old value of 0.
                    var inventoryItem = InventoryService.Instance.FindInventoryItem(commodityKey) ??
                    new UserInventoryLineItemDto()
                    {
                        Count = 0,
                        Modified = DateTime.UtcNow,
                        RechargeDate = null
                    };
                    var oldValue = inventoryItem.Count;
                    inventoryItem.Count = item.Count;
                    DomainEvents.Raise(
                        new InventoryItemUpdatedEvent(commodityKey, inventoryItem, oldValue, false));
                }
                // The decrement runs on both branches and only after the particle finishes, which
                // releases the wait loop in Co_AnimateRewards.
                CommodityParticlesLeftToAnimate--;
            });

        }
    }
}
