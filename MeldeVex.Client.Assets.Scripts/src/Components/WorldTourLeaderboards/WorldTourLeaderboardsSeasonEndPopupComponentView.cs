/*
 * Builds the season-end reward body. Init takes the league name, badge sprite, optional global
 * rank and prize list, and writes them to labels through write-only properties. It then turns the
 * prizes into reward item views under a table. Prizes that share a commodity key are merged before
 * any items are created. Each created item is kept in RewardItems in creation order, so
 * ShootParticle can start a transfer particle from the icon of the item at the given reward index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;

using Collection = System.Collections.Generic.List<MeldeVex.Client.Assets.Scripts.Components.RewardMoments.GeneralRewardViewItem>;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsSeasonEndPopupComponentView : RewardView
    {
        #region Private Fields and Constants

        /// <summary>
        /// Only a threshold for the error log in SetPrizes; items beyond it are still created and
        /// shown.
        /// </summary>
        private const int MaxPrizesToShow = 3;

        [SerializeField] private UISprite _leagueIcon;
        [SerializeField] private UILabel _leagueNameLabel;
        [SerializeField] private UILabel _globalRankLabel;
        [SerializeField] private UILabel _rewardLabel;
        [SerializeField] private GeneralRewardViewItem _rewardItemPrefab;
        [SerializeField] private UITable _rewardItemTable;

        #endregion

        #region Properties

        private string LeagueName { set { _leagueNameLabel.SafeSetText(value); } }

        private string LeagueIconSpriteName { set { _leagueIcon.SafeSetSpriteOrDeactivate(value); } }

        /// <summary>
        /// A null rank writes an empty string, so an old rank never stays on the label.
        /// </summary>
        private int? GlobalRank { set { _globalRankLabel.SafeSetText(value != null ? value.ToString() : string.Empty); } }

        /// <summary>
        /// Filled by SetPrizes in the same order as the consolidated prize list. ShootParticle
        /// indexes into it, so Init must have run first.
        /// </summary>
        private Collection RewardItems { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        #endregion

        #region Methods

        internal void Init(string leagueName, string leagueIconSpriteName, int? globalRank, List<Prize> prizes)
        {
            // Recreated on every Init, so reward indexes start at zero for the new prize set.
            RewardItems = new Collection();

            LeagueName = leagueName;
            LeagueIconSpriteName = leagueIconSpriteName;
            GlobalRank = globalRank;

            SetPrizes(prizes);
        }

        private void SetPrizes(List<Prize> prizes)
        {
            // With no prizes, the reward heading is hidden and RewardItems stays empty, so no
            // index into it is valid.
            if (prizes.IsNullOrEmpty())
            {
                _rewardLabel.SafeSetActive(false);
                return;
            }

            prizes = ConsolidatePrizeList(prizes);

            if (prizes.Count > MaxPrizesToShow)
            {
                WoFDebug.LogError("There are too many prizes to safely show");
            }

            foreach (var prize in prizes)
            {
                var item = CreateRewardViewItem(prize);
                RewardItems.Add(item);
            }

            // Asks the table to lay out the newly parented items again.
            _rewardItemTable.repositionNow = true;
        }

        /// <summary>
        /// Merges prizes that share a commodity key. Example: three prizes keyed coins, gems and
        /// coins give two dictionary entries; 2 &lt; 3, so a new list with one prize per key is
        /// returned. When every key is distinct the counts match, and the original list is returned
        /// unchanged and in its original order.
        /// </summary>
        private List<Prize> ConsolidatePrizeList(List<Prize> prizes)
        {
            var prizeCounts = new Dictionary<string, int>();

            // Reduce all the commodity keys into a single prize
            foreach (var prize in prizes)
            {
                prizeCounts.Increase(prize.CommodityKey, prize.Quantity);
            }

            if (prizeCounts.Count < prizes.Count)
            {
                var newList = new List<Prize>();

                foreach (var commodity in prizeCounts)
                {
                    newList.Add(new Prize(commodity.Key, commodity.Value));
                }

                return newList;
            }

            return prizes;
        }

        private GeneralRewardViewItem CreateRewardViewItem(Prize prize)
        {
            // Each item is parented under the table and its local transform reset, so the table's
            // reposition decides where it sits.
            var rewardItem = _rewardItemPrefab.InstantiateWithParent(_rewardItemTable.transform);
            rewardItem.transform.ResetLocalTransform();

            rewardItem.SetPrize(prize);
            return rewardItem;
        }

        #endregion

        #region Overrides

        internal override void ShootParticle(WheelCommodity item, int rewardIndex, Vector3 target, Action onTransferParticleFinished)
        {
            // Replaces the particle origin with the matching item's icon position. rewardIndex
            // must be within RewardItems, which follows the consolidated prize order.
            ParticleStartPosition = RewardItems[rewardIndex].GetIconPosition();
            base.ShootParticle(item, rewardIndex, target, onTransferParticleFinished);
        }

        #endregion
    }
}
