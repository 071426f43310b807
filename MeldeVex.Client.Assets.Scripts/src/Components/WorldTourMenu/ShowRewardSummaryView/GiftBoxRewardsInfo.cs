/*
 * Pairs a gift box's commodity key with the prizes it grants. The constructor stores the list
 * reference as given, and both properties stay settable afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class GiftBoxRewardsInfo
    {
        public GiftBoxRewardsInfo(String boxCommodityKey, List<Prize> prizes)
        {
            BoxCommodityKey = boxCommodityKey;
            Prizes = prizes;
        }

        public String BoxCommodityKey { get; set; }

        public List<Prize> Prizes { get; set; }
    }
}
