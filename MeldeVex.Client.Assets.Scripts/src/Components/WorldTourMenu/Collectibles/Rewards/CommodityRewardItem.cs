/*
 * Reward item that shows a plain commodity as a sprite. The sprite name is looked up from the
 * commodity's key, and the tint is applied to the sprite color.
 */
using System.Timers;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
using MeldeVex.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CommodityRewardItem : RewardItem
    {
        [SerializeField]
        protected UISprite _itemSprite;

        /// <summary>
        /// Write-only: assigning a commodity replaces the sprite name and keeps no reference to the
        /// commodity.
        /// </summary>
        public override WheelCommodity InventoryItem
        {
            set
            {
                _itemSprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(value.Key);
            }
        }

        public override Color Tint
        {
            set
            {
                _itemSprite.color = value;
            }
        }
    }
}
