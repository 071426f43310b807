/*
 * Reward item for vanity commodities. It passes both the commodity and the tint to a
 * CommodityUITextureAsset, which does the rendering.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class VanityRewardItem : RewardItem
    {
        [SerializeField]
        private CommodityUITextureAsset _commodityUITextureAsset;

        public override WheelCommodity InventoryItem
        {
            set
            {
                _commodityUITextureAsset.Commodity = value;
            }
        }
    

        public override Color Tint
        {
            set
            {
                _commodityUITextureAsset.Color = value;
            }
        }
    }
}
