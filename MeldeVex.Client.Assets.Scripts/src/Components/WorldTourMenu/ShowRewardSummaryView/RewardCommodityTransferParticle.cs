/*
 * Shows a wheel prize in a transfer particle and flies it between two positions. After the given
 * delay, the prize key is tested against several categories to choose which visual to turn on.
 * Then the base class's three-argument AnimateIcon runs the movement. The sprite and commodity
 * texture are hidden in Awake, but the buff icon is not hidden here.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class RewardCommodityTransferParticle : RewardTransferParticle
    {
        #region Serialized public fields

        [SerializeField]
        private CommodityUITextureAsset _prizeCommodityTexture;

        [SerializeField]
        private BuffUITextureAsset _buffIcon;

        [SerializeField]
        private UISprite _particleSprite;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            _particleSprite.SafeDeactivate();
            _prizeCommodityTexture.SafeDeactivate();
        }

        /// <summary>
        /// Every category check is a separate if, so one key can turn on more than one visual. The
        /// movement starts even when no visual was turned on.
        /// </summary>
        public void AnimateIcon(WheelCommodity prize, Vector3 fromPos, Vector3 toPos, Single delay = 0f, Action onComplete = null)
        {
            CoEx.WaitAndCallback(this, delay, () =>
            {
                // This exact key gets a commodity sprite even if the general commodity check below
                // does not match it.
                if (prize.Key == "EnergyCap_11")
                {
                    _particleSprite.SafeActivate();
                    _particleSprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.Key);
                }

                if (prize.Key.IsCommodityKeyCommodity())
                {
                    _particleSprite.SafeActivate();
                    _particleSprite.spriteName = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.Key);
                }

                if (prize.Key.IsCommodityKeyBuff())
                {
                    BuffCommodity buffCommodity = Singleton<BuffInventoryService>.Instance.FindBuffCommodity(prize.Key);
                    // If the buff commodity cannot be found, no buff icon is shown, but the
                    // particle still animates.
                    if (buffCommodity != null)
                    {
                        _buffIcon.SafeActivate();
                        _buffIcon.Buff = buffCommodity;
                    }
                }

                if (prize.Key.IsCommodityKeyVanityFrame() || prize.Key.IsCommodityKeyGacha() || prize.Key.IsCommodityKeyGiftBox())
                {
                    _prizeCommodityTexture.SafeActivate();
                    _prizeCommodityTexture.Commodity = prize;

                }
                AnimateIcon(fromPos, toPos, onComplete);
            });
        }
    }
}
